// Stand-in for Unity's Time (UnityEngine is not here): simulated time that the host's frame loop advances.
namespace UnityEngine
{
    /// <summary>
    /// realtimeSinceStartup and frameCount are internal here, unlike Unity, where scripts read
    /// them.
    /// </summary>
    public static class Time
    {
        internal static double now, unscaledNow;
        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static float realtimeSinceStartup { get; private set; }
        internal static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            now += dt * (double)timeScale;
            unscaledNow += dt;
            realtimeSinceStartup += dt;
        }
    }
}
