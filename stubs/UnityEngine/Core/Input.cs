// Stand-in for UnityEngine.Input and Screen: the host or a test sets the touch, mouse and keys for
// the coming frame; phases follow from one frame to the next as on a device.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, A = 97, D = 100, R = 114, S = 115, W = 119, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Home = 278, F1 = 282, F12 = 293, Mouse0 = 323, Menu = 319 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool wantDown, isDown, wasDown;
        static Vector2 wantPos, pos, lastPos;
        static readonly HashSet<KeyCode> wantKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        static Touch? touch;

        /// <summary>Puts a finger on the screen (or lifts it) from the coming frame on.</summary>
        public static void SetTouch(bool down, Vector2 position) { wantDown = down; wantPos = position; }
        /// <summary>Holds a key down in the coming frame only.</summary>
        public static void PressKey(KeyCode key) => wantKeys.Add(key);

        internal static void BeginFrame()
        {
            wasDown = isDown; lastPos = pos;
            isDown = wantDown; pos = wantPos;
            lastKeys.Clear(); lastKeys.UnionWith(keys);
            keys.Clear(); keys.UnionWith(wantKeys); wantKeys.Clear();
            if (isDown || wasDown)
            {
                var phase = isDown && !wasDown ? TouchPhase.Began : !isDown ? TouchPhase.Ended : pos != lastPos ? TouchPhase.Moved : TouchPhase.Stationary;
                touch = new Touch { position = pos, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : pos - lastPos, deltaTime = Time.unscaledDeltaTime, tapCount = 1, phase = phase };
            }
            else touch = null;
        }

        internal static void Reset()
        {
            wantDown = isDown = wasDown = false; touch = null;
            wantKeys.Clear(); keys.Clear(); lastKeys.Clear();
        }

        public static int touchCount => touch.HasValue ? 1 : 0;
        public static Touch GetTouch(int index) => touch.Value;
        public static Touch[] touches => touch.HasValue ? new[] { touch.Value } : new Touch[0];
        public static bool touchSupported => true;
        public static bool multiTouchEnabled { get; set; }

        public static Vector3 mousePosition => pos;
        public static bool GetMouseButton(int button) => button == 0 && isDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && isDown && !wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !isDown && wasDown;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool anyKey => keys.Count > 0 || isDown;
        public static bool anyKeyDown => keys.Except(lastKeys).Any() || (isDown && !wasDown);
        public static float GetAxis(string axisName) => 0f;
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5 }

    public static class Screen
    {
        /// <summary>1080×1920 unless the host says otherwise.</summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static float dpi { get; set; } = 420f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static int sleepTimeout { get; set; }
        public static Rect safeArea => new Rect(0, 0, width, height);
        public static bool fullScreen { get; set; } = true;
    }

    public static class SleepTimeout { public const int NeverSleep = -1, SystemSetting = -2; }
}
