/*
 * Camera effect that jitters the object's position by a random offset whose size falls linearly to
 * zero over a set duration.
 */
using System;
using UnityEngine;

namespace Dralavel
{
    public class Shake : CameraFunction
    {
        Vector3 prevShake;

        float shakeSize;
        bool isShaking = false;
        float shakeFinishTime;
        float shakeDuration;

        protected override void Awake()
        {
            base.Awake();
            functionType = CameraFunctionType.SHAKE;
        }

        void Update()
        {
            PlayShake();
        }

        void PlayShake()
        {

            if (isShaking && shakeFinishTime < Time.time)
            {
                isShaking = false;
            }

            // The last offset is removed before the new one is added, so the base position never
            // drifts and the jitter ends cleanly once GetShake returns zero.
            transform.position -= prevShake;

            prevShake = GetShake();

            transform.position += prevShake;
        }

        Vector3 GetShake()
        {
            if (isShaking)
            {
                // With a 0.5 s duration and 0.25 s left, progress is 0.5 and the offset length is
                // half of shakeSize.
                var progress = 1f - Mathf.Clamp01((shakeFinishTime - Time.time) / shakeDuration);

                return shakeSize * UnityEngine.Random.onUnitSphere * (1f - progress);
            }

            return Vector3.zero;
        }

        public override void PlayAction(params float[] conditions)
        {
            // Expects exactly two values: the shake size, then the duration in seconds.
            if (conditions.Length != 2)
            {
                Debug.Log("error. wrong the amount of this parameter");
                return;
            }

            isShaking = true;
            shakeSize = conditions[0];
            shakeDuration = conditions[1];
            shakeFinishTime = Time.time + shakeDuration;
        }
    }
}
