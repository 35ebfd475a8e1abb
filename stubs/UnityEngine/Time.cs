// Stand-in for the Unity engine: Time, a simulated clock advanced by Engine.Step in fixed 1/60 s frames.
namespace UnityEngine
{
    public partial class Time
    {
        internal static double s_Time;
        static double s_UnscaledTime;
        static float s_DeltaTime;
        static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }

        // 0 freezes scaled time: deltaTime, Time.time, WaitForSeconds and Invoke.
        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Advance(float frame)
        {
            s_FrameCount++;
            s_DeltaTime = frame * s_TimeScale;
            s_UnscaledTime += frame;
            s_Time += s_DeltaTime;
        }

        internal static void Clear()
        {
            s_Time = 0;
            s_UnscaledTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }
}
