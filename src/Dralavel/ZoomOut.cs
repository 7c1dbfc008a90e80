/*
 * Camera effect that animates field of view from its current value to conditions[1]. conditions[0]
 * is passed to the base Play coroutine as the duration, and Play feeds UpdateSize a rate.
 */
using UnityEngine;

namespace Dralavel {
    /// <summary>
    /// カメラ演出の縮小演出
    /// </summary>
    public class ZoomOut : CameraAnimationFunction {
        float startSize;
        float endSize;

        protected override void Awake()
        {
            base.Awake();
            // PlayAction overwrites this value before UpdateSize can ever use it.
            endSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_OUT;
        }

        public override void PlayAction(params float[] conditions)
        { 
            startSize = targetCamera.fieldOfView;
            endSize = conditions[1];

            if (startSize == endSize)
            {
                return;
            }

            StopAction();
            cor = StartCoroutine(Play(conditions[0], UpdateSize));
        }

        void UpdateSize(float rate)
        {
            targetCamera.fieldOfView = Mathf.Lerp(startSize, endSize, rate);
        }
    }
}
