// Stand-in for UnityEngine.Time: a fixed frame step (1/60 s) scaled by timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        static float scaledDelta, unscaledDelta;

        /// <summary>The length of one frame the host runs, in unscaled seconds.</summary>
        public static float frameStep { get; set; } = 1f / 60f;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime => inFixedStep ? fixedDeltaTime : scaledDelta;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            unscaledDelta = frameStep;
            scaledDelta = frameStep * timeScale;
            time += scaledDelta;
            unscaledTime += unscaledDelta;
            // realtimeSinceStartup grows by the fixed frame step in this stub, unlike Unity, where
            // it follows the wall clock.
            realtimeSinceStartup += unscaledDelta;
        }

        internal static void Reset()
        {
            frameCount = 0; time = unscaledTime = fixedTime = realtimeSinceStartup = 0f;
            scaledDelta = unscaledDelta = 0f; timeScale = 1f; inFixedStep = false;
        }
    }
}
