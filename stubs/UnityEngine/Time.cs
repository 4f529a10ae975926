// Stand-in for UnityEngine.Time: a fixed step per frame (EngineLoop.FrameTime), not the wall clock.
// deltaTime = FrameTime * timeScale for the frame being run; time (scaled) and realtimeSinceStartup
// (unscaled) advance at the end of each frame.
namespace UnityEngine
{
    public static class Time
    {
        static double s_Time, s_Real;
        static float s_Delta = EngineLoop.FrameTime;
        static float s_Scale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_Delta; } }
        public static float realtimeSinceStartup { get { return (float)s_Real; } }
        public static float timeScale { get { return s_Scale; } set { s_Scale = value < 0f ? 0f : value; } }

        internal static void BeginFrame() { s_Delta = EngineLoop.FrameTime * s_Scale; }

        internal static void EndFrame()
        {
            s_Time += s_Delta;
            s_Real += EngineLoop.FrameTime;
        }

        internal static void Reset()
        {
            s_Time = s_Real = 0;
            s_Scale = 1f;
            s_Delta = EngineLoop.FrameTime;
        }
    }
}
