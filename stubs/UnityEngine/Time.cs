// Stand-in for Unity's UnityEngine.Time: a fixed-step clock advanced only by Engine.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        internal static double scaledClock;
        internal static double unscaledClock;

        public static float deltaTime => Engine.Step * timeScale;
        public static float unscaledDeltaTime => Engine.Step;
        public static float time => (float)scaledClock;
        public static float unscaledTime => (float)unscaledClock;
        /// <summary>
        /// This follows the stepped clock here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledClock;
        public static int frameCount { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            scaledClock = unscaledClock = 0;
            frameCount = 0;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }
}
