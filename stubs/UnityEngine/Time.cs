// Stand-in for UnityEngine.Time: each EngineLoop frame is 1/30 s of unscaled time, scaled by timeScale for game time.
namespace UnityEngine
{
    public static class Time
    {
        internal const float frameSeconds = 1f / 30f;
        internal static double timeD, unscaledTimeD, fixedTimeD;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static int frameCount;
        public static float deltaTime => frameSeconds * timeScale;
        public static float unscaledDeltaTime => frameSeconds;

        internal static void Reset()
        {
            timeD = unscaledTimeD = fixedTimeD = 0;
            timeScale = 1; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }
}
