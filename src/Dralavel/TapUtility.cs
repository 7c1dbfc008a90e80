/*
 * Reads the first touch, or the left mouse button in the editor, and reports its phase and its
 * position in screen, world or viewport space. The world and viewport helpers build on
 * GetTouchPosition, which in the editor asks GetTouchInfo whether anything is pressed. All members
 * are static.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel {
	public static class TapUtility {
        static Vector2 TouchPos = Vector2.zero;

        /// <summary>
        /// タッチ状態を取得する
        /// </summary>
        public static TouchInfo GetTouchInfo()
        {
            if (Application.isEditor)
            {
                // Order matters: GetMouseButton is also true on the press frame, so Began must be
                // tested first. On the release frame only GetMouseButtonUp is true.
                if (Input.GetMouseButtonDown(0))
                {
                    return TouchInfo.Began;
                }

                if (Input.GetMouseButton(0))
                {
                    return TouchInfo.Moved;
                }

                if (Input.GetMouseButtonUp(0))
                { 
                    return TouchInfo.Ended;
                }
            }
            else if (Input.touchCount > 0)
            {
                // The cast relies on TouchInfo's values lining up with Unity's TouchPhase values.
                return (TouchInfo)Input.GetTouch(0).phase;
            }

            return TouchInfo.None;
        }

        /// <summary>
        /// スマホにタッチした位置を取得
        /// </summary>
        public static Vector2 GetTouchPosition()
        {
            if (Application.isEditor)
            { 
                if(GetTouchInfo() != TouchInfo.None)
                { 
                    return Input.mousePosition;
                }
            }
            else if (Input.touchCount > 0)
            {
                TouchPos = Input.GetTouch(0).position;
                return TouchPos;
            }

            return Vector2.zero;
        }

        /// <summary>
        /// スマホにタッチしたワールド上での位置を取得
        /// </summary>
        public static Vector2 GetTouchWorldPosition(Camera targetCamera)
        {
            // The Vector2 widens to a Vector3 with z 0, so the point is unprojected at zero depth
            // from the camera.
            return targetCamera.ScreenToWorldPoint(GetTouchPosition());
        }

        /// <summary>
        /// スマホにタッチしたViewportでの位置を取得
        /// </summary>
        public static Vector2 GetTouchViewportPosition(Camera targetCamera)
        {
            Vector2 worldPos = GetTouchWorldPosition(targetCamera);
            return targetCamera.WorldToViewportPoint(worldPos);
        }

        /// <summary>
        /// 指定位置からの距離を取得
        /// </summary>
        public static Vector2 GetDistance(Vector2 basePos, Vector2 currentPos)
        { 
            // Returns the offset vector, not a length: base (100,200) and current (130,150) give
            // (30,-50).
            return currentPos - basePos;
        }
    }
}
