// Stand-in for UnityEngine.Rigidbody and ForceMode: gravity, forces and velocities integrate each physics step.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// The angular speed cap is fixed at this value in this stub, which has no
        /// maxAngularVelocity property, unlike Unity's Rigidbody, where that cap can be set for
        /// each body.
        /// </summary>
        const float MaxAngularVelocity = 7f;

        float bodyMass = 1f;
        [NonSerialized] Vector3 linear, angular;
        [NonSerialized] Vector3 addedAcceleration, addedVelocity, addedTorque, addedAngularAcceleration, addedAngularImpulse, addedAngularVelocity;
        [NonSerialized] Vector3? targetPosition;
        [NonSerialized] Quaternion? targetRotation;

        public Rigidbody() => Physics.Register(this);

        public Vector3 velocity { get => linear; set => linear = value; }
        public Vector3 angularVelocity { get => angular; set => angular = value; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get => bodyMass; set => bodyMass = Math.Max(value, 1e-7f); }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: addedAcceleration += force / bodyMass; break;
                case ForceMode.Acceleration: addedAcceleration += force; break;
                case ForceMode.Impulse: addedVelocity += force / bodyMass; break;
                case ForceMode.VelocityChange: addedVelocity += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: addedTorque += torque; break;
                case ForceMode.Acceleration: addedAngularAcceleration += torque; break;
                case ForceMode.Impulse: addedAngularImpulse += torque; break;
                case ForceMode.VelocityChange: addedAngularVelocity += torque; break;
            }
        }

        /// <summary>Moves the body to the position at the next physics step.</summary>
        public void MovePosition(Vector3 position) => targetPosition = position;
        public void MoveRotation(Quaternion rot) => targetRotation = rot;

        /// <summary>One physics step: the requested moves, then forces, gravity, drag and velocities.</summary>
        internal void Integrate(float dt, Vector3 gravity, Vector3 inertia)
        {
            var t = transform;
            if (targetRotation.HasValue) t.rotation = targetRotation.Value;
            if (targetPosition.HasValue) t.position = targetPosition.Value;
            targetPosition = null;
            targetRotation = null;
            if (isKinematic)
            {
                ClearForces();
                return;
            }

            linear += addedVelocity + (addedAcceleration + (useGravity ? gravity : Vector3.zero)) * dt;
            linear *= Math.Max(0f, 1f - drag * dt);
            var invI = new Vector3(1f / inertia.x, 1f / inertia.y, 1f / inertia.z);
            angular += Vector3.Scale(invI, addedAngularImpulse + addedTorque * dt) + addedAngularAcceleration * dt + addedAngularVelocity;
            angular *= Math.Max(0f, 1f - angularDrag * dt);
            if (angular.magnitude > MaxAngularVelocity) angular = angular.normalized * MaxAngularVelocity;
            ClearForces();

            t.position += linear * dt;
            float w = angular.magnitude;
            if (w > 1e-9f) t.rotation = Quaternion.Normalize(Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angular / w) * t.rotation);
        }

        internal bool TorquePending => addedTorque != Vector3.zero || addedAngularImpulse != Vector3.zero;

        void ClearForces()
            => addedAcceleration = addedVelocity = addedTorque = addedAngularAcceleration = addedAngularImpulse = addedAngularVelocity = Vector3.zero;
    }
}
