/*
 * Singleton front end for the Camera and CameraAction on the same GameObject. It converts between
 * viewport, screen and world coordinates, reports the world-space edges of the view, and forwards
 * effect requests by CameraFunctionType to CameraAction. It also holds the current TargetTracker.
 * Awake must run before any method here, because every call goes through the components it caches.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(CameraAction))]
    [RequireComponent(typeof(Camera))]
    public class CameraProvider : SingletonMonoBehaviour<CameraProvider>
    {
        private CameraAction action;

        private Camera mainCamera;
        public TargetTracker Tracker { get; private set; }

        protected override void Awake()
        {
            base.Awake();
            action = GetComponent<CameraAction>();
            mainCamera = GetComponent<Camera>();
        }

        public Vector2 GetWorldPos(Vector2 viewPoint)
        {
            return mainCamera.ViewportToWorldPoint(viewPoint);
        }

        public Vector3 GetScreenPos(Vector3 worldPos)
        {
            return mainCamera.WorldToScreenPoint(worldPos);
        }

        public Vector3 GetViewportPos(Vector3 worldPos)
        {
            return mainCamera.WorldToViewportPoint(worldPos);
        }

        public float GetBottomFramePos()
        {
            // Viewport (0,0) is the lower-left corner, so its world y is the bottom edge and its
            // world x the left edge.
            return mainCamera.ViewportToWorldPoint(Vector2.zero).y;
        }

        public float GetLeftFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.zero).x;
        }

        public float GetRightFramePos()
        {
            // Viewport (1,1) is the upper-right corner, giving the right edge here and the top
            // edge below.
            return mainCamera.ViewportToWorldPoint(Vector2.one).x;
        }

        public float GetTopFramePos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.one).y;
        }

        public Vector2 GetCenterPos()
        {
            return mainCamera.ViewportToWorldPoint(Vector2.one * 0.5f);
        }

        public bool CheckUpFrameOut(float y, float margin)
        {
            var framePos = GetTopFramePos();
            // True when y lies more than margin above the top edge. With the top edge at 5 and
            // margin 1, y = 6.5 counts as out, while y = 6 does not.
            return framePos + margin < y;
        }

        public void PlayAction(CameraFunctionType functionType)
        {
            action.PlayAction(functionType);
        }

        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            action.PlayAction(functionType, conditions);
        }

        public void StopAction(CameraFunctionType functionType)
        {
            action.StopAction(functionType);
        }

        public void UpdateIsTracking(bool isTrack)
        {
            // Needs a tracker set through UpdateTracker first, because Tracker is null until then.
            Tracker.UpdateIsTrack(isTrack);
        }

        public void UpdateTracker(TargetTracker newTracker)
        {
            Tracker = newTracker;
        }
    }
}
