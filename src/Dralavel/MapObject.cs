/*
 * Base behaviour for objects placed in a map, giving them timed transform animations and an
 * activation lifecycle. Position, scale and rotation each have a stored start and end value and
 * one coroutine handle, and starting a new animation of a kind stops the one already running.
 * World and local movement share movementCor and startPos/endPos, and world and local rotation
 * likewise share theirs, so one cancels the other. DoCoroutine advances a 0..1 rate by frame time
 * and calls a step method that evaluates the curve and lerps. Activate and Deactivate switch the
 * GameObject around overridable hooks, and collision callbacks are reduced to a Transform for
 * subclasses.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Dralavel
{
    public class MapObject : MonoBehaviour
    {
        [SerializeField]
        private MapObjType mapObjType;
        public MapObjType MyMapObjType
        {
            get
            {
                return mapObjType;
            }
        }

        /// <summary>
        /// Set in code through the setter or through Activate(SpawnerType).
        /// </summary>
        [SerializeField, ReadOnly]
        protected SpawnerType mySpawnerType;
        public SpawnerType MySpawnerType
        {
            get
            {
                return mySpawnerType;
            }
            set
            {
                mySpawnerType = value;
            }
        }

        /// <summary>
        /// Assigned in Awake; members that go through it need Awake to have run first.
        /// </summary>
        public Transform MyTrans { get; private set; }
        public Vector3 Forward
        {
            get
            {
                return MyTrans.forward;
            }
        }

        /// <summary>
        /// Default curve for the MoveWorldPos and MoveLocalPos overloads that take no curve.
        /// </summary>
        [SerializeField]
        protected AnimationCurve movementCurve;
        /// <summary>
        /// Shared by world and local movement, so their meaning depends on which kind started last.
        /// </summary>
        Vector3 startPos;
        Vector3 endPos;
        Coroutine movementCor;

        /// <summary>
        /// Curve used by the ChangeScale overloads that don't take one.
        /// </summary>
        [SerializeField]
        protected AnimationCurve scaleCurve;
        Vector3 startScale;
        Vector3 endScale;
        Coroutine scaleCor;

        /// <summary>
        /// Curve used by the rotation overloads that take a start rotation but no curve.
        /// </summary>
        [SerializeField]
        protected AnimationCurve rotationCurve;
        Vector3 startRotation;
        Vector3 endRotation;
        Coroutine rotationCor;

        [SerializeField]
        protected bool hideOnAwake = false;

        protected virtual void Awake()
        {
            MyTrans = transform;

            // Hide is empty here, so this only has an effect in subclasses that override it.
            if (hideOnAwake)
            {
                Hide();
            }
        }

        public Vector3 MyWorldPos
        {
            get
            {
                return MyTrans.position;
            }

            protected set
            {
                MyTrans.position = value;
            }
        }

        /// <summary>
        /// Step called each frame by DoCoroutine; the curve maps the time rate to the lerp weight,
        /// the same pattern the scale and rotation steps follow.
        /// </summary>
        private void MoveWorldPos(AnimationCurve animationCurve, float currentRate)
        {
            var curveRate = animationCurve.Evaluate(currentRate);
            MyWorldPos = Vector3.Lerp(startPos, endPos, curveRate);
        }

        public void MoveWorldPos(Vector3 idealPos)
        {
            MyWorldPos = idealPos;
        }

        public void MoveWorldPos(Vector3 idealPos, float duration, Action onFinish = null)
        {
            MoveWorldPos(MyWorldPos, idealPos, duration, onFinish);
        }

        /// <summary>
        /// Snaps to the given start first so the animation captures it as startPos.
        /// </summary>
        public void MoveWorldPos(Vector3 startPos, Vector3 idealPos, float duration, Action onFinish = null)
        {
            MoveWorldPos(startPos);
            MoveWorldPos(movementCurve, idealPos, duration, onFinish);
        }

        public void MoveWorldPos(AnimationCurve animationCurve, Vector3 idealPos, float duration, Action onFinish = null)
        {
            startPos = MyWorldPos;
            endPos = idealPos;

            // Zero or negative durations become 0.001 seconds, so in any frame longer than a
            // millisecond the rate reaches 1 on the first step and the move finishes at once.
            if (duration <= 0)
            {
                duration = 0.001f;
            }

            // Stops any movement, world or local, because both write the shared startPos and
            // endPos.
            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveWorldPos, onFinish));
        }

        public void Rotate(Vector3 angle, Space space)
        {
            MyTrans.Rotate(angle, space);
        }

        public Vector3 MyLocalPos
        {
            get
            {
                return MyTrans.localPosition;
            }

            protected set
            {
                MyTrans.localPosition = value;
            }
        }

        private void MoveLocalPos(AnimationCurve animationCurve, float currentRate)
        {
            var curveRate = animationCurve.Evaluate(currentRate);
            MyLocalPos = Vector3.Lerp(startPos, endPos, curveRate);
        }

        public void MoveLocalPos(Vector3 idealPos)
        {
            MyLocalPos = idealPos;
        }

        public void MoveLocalPos(Vector3 startPos, Vector3 idealPos, float duration, Action onFinish = null)
        {
            MoveLocalPos(startPos);
            MoveLocalPos(movementCurve, idealPos, duration, onFinish);
        }

        public void MoveLocalPos(AnimationCurve animationCurve, Vector3 idealPos, float duration, Action onFinish = null)
        {
            startPos = MyLocalPos;
            endPos = idealPos;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            // Also cancels a world-space move, since both use movementCor.
            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MoveLocalPos, onFinish));
        }

        public Vector3 MyScale
        {
            get
            {
                return MyTrans.localScale;
            }

            protected set
            {
                MyTrans.localScale = value;
            }
        }

        private void ChangeScale(AnimationCurve animationCurve, float currentRate)
        {
            var curveRate = animationCurve.Evaluate(currentRate);
            MyScale = Vector3.Lerp(startScale, endScale, curveRate);
        }

        public void ChangeScale(Vector3 idealScale)
        {
            MyScale = idealScale;
        }

        public void ChangeScale(Vector3 idealScale, float duration, Action onFinish = null)
        {
            ChangeScale(scaleCurve, idealScale, duration, onFinish);
        }

        public void ChangeScale(Vector3 startScale, Vector3 idealScale, float duration, Action onFinish = null)
        {
            ChangeScale(startScale);
            ChangeScale(scaleCurve, idealScale, duration, onFinish);
        }

        public void ChangeScale(AnimationCurve animationCurve, Vector3 idealScale, float duration, Action onFinish = null)
        {
            startScale = MyScale;
            endScale = idealScale;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (scaleCor != null)
            {
                StopCoroutine(scaleCor);
            }

            scaleCor = StartCoroutine(DoCoroutine(duration, animationCurve, ChangeScale, onFinish));
        }

        public Vector3 MyWorldRotation
        {
            get
            {
                return MyTrans.eulerAngles;
            }

            // Euler angles read back through the getter come out in 0..360, which is why the
            // rotation animations correct the start pitch.
            protected set
            {
                MyTrans.rotation = Quaternion.Euler(value);
            }
        }

        private void UpdateWorldRotation(AnimationCurve animationCurve, float currentRate)
        {
            var curveRate = animationCurve.Evaluate(currentRate);
            // Each Euler component is lerped on its own, not along the shortest arc.
            MyWorldRotation = Vector3.Lerp(startRotation, endRotation, curveRate);
        }

        public void UpdateWorldRotation(Vector3 idealRotation)
        {
            MyWorldRotation = idealRotation;
        }

        public void UpdateWorldRotation(Vector3 startRotation, Vector3 idealRotation, float duration, Action onFinish = null)
        {
            UpdateWorldRotation(startRotation);
            UpdateWorldRotation(rotationCurve, idealRotation, duration, onFinish);
        }

        public void UpdateWorldRotation(AnimationCurve animationCurve, Vector3 idealRotation, float duration, Action onFinish = null)
        {
            startRotation = MyWorldRotation;

            // A negative pitch reads near 360; it is turned back below zero as in UpdateLocalRotation.
            if (180 < startRotation.x)
            {
                startRotation.x = (startRotation.x % 360) - 360;
            }

            endRotation = idealRotation;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            // World and local rotations share rotationCor and the start and end fields, so either
            // one stops the other.
            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateWorldRotation, onFinish));
        }

        public Vector3 MyLocalRotation
        {
            get
            {
                return MyTrans.localEulerAngles;
            }

            protected set
            {
                MyTrans.localRotation = Quaternion.Euler(value);
            }
        }

        private void UpdateLocalRotation(AnimationCurve animationCurve, float currentRate)
        {
            var curveRate = animationCurve.Evaluate(currentRate);
            MyLocalRotation = Vector3.Lerp(startRotation, endRotation, curveRate);
        }

        public void UpdateLocalRotation(Vector3 idealRotation)
        {
            MyLocalRotation = idealRotation;
        }

        public void UpdateLocalRotation(Vector3 startRotation, Vector3 idealRotation, float duration, Action onFinish = null)
        {
            UpdateLocalRotation(startRotation);
            UpdateLocalRotation(rotationCurve, idealRotation, duration, onFinish);
        }

        public void UpdateLocalRotation(AnimationCurve animationCurve, Vector3 idealRotation, float duration, Action onFinish = null)
        {
            startRotation = MyLocalRotation;

            // 각도가 -360보다 크게 회전되는 경우 이동 값에 오류가 발생함.
            // 방지하기 위해 이와 같은 조건 추가
            if (180 < startRotation.x)
            {
                // E.g. a reading of 350 becomes -10, so lerping to 10 turns through 20 degrees
                // rather than 340; only x is treated, and y and z keep their 0..360 reading.
                startRotation.x = (startRotation.x % 360) - 360;
            }

            endRotation = idealRotation;

            if (duration <= 0)
            {
                duration = 0.001f;
            }

            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateLocalRotation, onFinish));
        }

        /// <summary>
        /// Uses transform directly, so it works even before Awake has set MyTrans.
        /// </summary>
        public void Look(Vector3 vec)
        {
            transform.forward = vec;
        }

        public void Look(Transform target)
        {
            transform.LookAt(target);
        }

        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }

        public void Activate()
        {
            if (!CanActivate())
            {
                return;
            }

            // SetActive(true) runs Awake first if the object had never been active, so MyTrans is
            // already set when OnActivate runs.
            gameObject.SetActive(true);
            OnActivate();
        }

        public void Activate(SpawnerType type)
        {
            if (!CanActivate())
            {
                return;
            }

            // Recorded before activation so OnActivate can read the spawner type.
            MySpawnerType = type;
            gameObject.SetActive(true);
            OnActivate();
        }

        protected virtual bool CanActivate()
        {
            return true;
        }

        protected virtual void OnActivate()
        {

        }

        public virtual void Deactivate()
        {
            // The hook runs while the object is still active; SetActive(false) then stops this
            // object's coroutines, so a running animation ends without calling its onFinish.
            OnDeactivate();
            gameObject.SetActive(false);
        }

        protected virtual void OnDeactivate()
        {

        }

        /// <summary>
        /// These public entry points reduce 3D and 2D collisions to the other object's Transform
        /// and pass it to the overridable hook.
        /// </summary>
        public void OnCollidedEnter(Collision coll)
        {
            OnCollidedEnter(coll.transform);
        }

        public void OnCollidedEnter(Collision2D coll)
        {
            OnCollidedEnter(coll.transform);
        }

        protected virtual void OnCollidedEnter(Transform coll)
        {
        }

        /// <summary>
        /// The same reduction for Collider and Collider2D hits.
        /// </summary>
        public void OnHittedEnter(Collider coll)
        {
            OnHittedEnter(coll.transform);
        }

        public void OnHittedEnter(Collider2D coll)
        {
            OnHittedEnter(coll.transform);
        }

        protected virtual void OnHittedEnter(Transform coll)
        {
        }

        /// <summary>
        /// Drives every animation in this class: each frame it adds Time.deltaTime to the timer,
        /// clamps timer/duration to 0..1, calls the step and yields. E.g. a duration of 0.5 with
        /// 0.1-second frames gives rates 0.2, 0.4, 0.6, 0.8 and 1.0; the loop then ends at the next
        /// check, and onFinish runs one frame after the final step.
        /// </summary>
        protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, Action<AnimationCurve, float> action, Action onFinish)
        {
            var timer = 0f;
            var rate = 0f;

            while (rate < 1)
            {
                // The timer grows before the first step, so the first rate already includes one
                // frame's time rather than starting at 0.
                timer += Time.deltaTime;
                rate = Mathf.Clamp01(timer / duration);
                action(animationCurve, rate);
                yield return null;
            }

            if(onFinish != null)
            {
                onFinish();
            }
        }

        public virtual void Lanch()
        {

        }

        /// <summary>
        /// True when this object's z lies between 3 units below and 50 units above the player's z,
        /// both limits excluded; e.g. with the player at z 100, an object at 130 gives -30 and
        /// counts, while one at 96 gives 4 and doesn't.
        /// </summary>
        protected bool IsNearPlayer()
        {
            // Assumes GameManager.Instance is a ThisGameManager; otherwise the cast throws.
            var distance = ((ThisGameManager)GameManager.Instance).Player.transform.position.z - transform.position.z;

            return -50f < distance && distance < 3f;
        }
    }
}
