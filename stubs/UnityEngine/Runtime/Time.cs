// Plain stand-in for the Unity engine written for this project: game time, advanced only by EngineLoop.Tick.
namespace UnityEngine
{
    public static class Time
    {
        static float s_deltaTime;
        static float s_smoothDeltaTime;
        internal static bool s_inFixedStep;

        /// <summary>
        /// Unlike Unity, where time inside FixedUpdate gives the fixed-step time, this stays at the
        /// frame's.
        /// </summary>
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1.0f;

        public static float deltaTime
        {
            get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; }
        }

        public static float smoothDeltaTime
        {
            get { return s_smoothDeltaTime; }
        }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            s_deltaTime = dt * timeScale;
            s_smoothDeltaTime = frameCount == 1 ? s_deltaTime : s_smoothDeltaTime + (s_deltaTime - s_smoothDeltaTime) * 0.2f;
            time += s_deltaTime;
        }
    }
}
