// Stand-in for UnityEngine.Input and Screen: the host or a test sets the touch, mouse and keys for
// the coming frame; phases follow from one frame to the next as on a device.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum KeyCode { Escape = 27, Home = 278, F12 = 293 }

    public struct Touch
    {
        public Vector2 position { get; set; }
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
                touch = new Touch { position = pos, phase = phase };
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

        public static Vector3 mousePosition => pos;
        public static bool GetMouseButton(int button) => button == 0 && isDown;
        public static bool GetMouseButtonDown(int button) => button == 0 && isDown && !wasDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && !isDown && wasDown;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>1080×1920 unless the host says otherwise.</summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }
}
