// Stand-in for UnityEngine.Time (Unity engine): frame and fixed-step times, advanced by EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        private static float _timeScale = 1f;
        internal static float _deltaTime = EngineLoop.FrameTime;
        internal static double _time;
        internal static double _unscaledTime;
        internal static double _fixedTime;
        internal static bool _inFixedStep;
        internal static double _realtime;
        internal static readonly System.Diagnostics.Stopwatch _outsideFrames = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Scaled seconds of this frame (fixedDeltaTime inside a fixed step).</summary>
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }

        public static float unscaledDeltaTime { get { return EngineLoop.FrameTime; } }

        /// <summary>Unscaled seconds since the start.</summary>
        public static float unscaledTime { get { return (float)_unscaledTime; } }

        /// <summary>Scaled seconds since the start (the fixed step's time inside one).</summary>
        public static float time { get { return (float)(_inFixedStep ? _fixedTime : _time); } }

        /// <summary>Real seconds since the start: the frames' time plus the wall-clock time that passes
        /// outside them, so it goes on while the app is paused.</summary>
        public static float realtimeSinceStartup { get { return (float)(_realtime + _outsideFrames.Elapsed.TotalSeconds); } }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>Takes effect from the next frame's deltaTime.</summary>
        public static float timeScale
        {
            get { return _timeScale; }
            set { _timeScale = value; }
        }
    }
}
