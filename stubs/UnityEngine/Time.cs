// Stand-in for UnityEngine (the Unity engine): Time, the game clock advanced by Engine.Step. Not the real engine.
namespace UnityEngine {
	public static class Time {
		static float s_DeltaTime;
		static float s_Time;
		static float s_UnscaledTime;
		static float s_TimeScale = 1f;
		static int s_FrameCount;
		internal static float s_FixedAccum;

		// Seconds of game time the last frame took: the frame's real time times timeScale.
		public static float deltaTime { get { return s_DeltaTime; } }

		// Game time since the start (scaled).
		public static float time { get { return s_Time; } }

		// Time since the start, not scaled (the stand-in counts the frames' time, not the wall clock).
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }

		public static float timeScale {
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		// The step of FixedUpdate.
		internal static float fixedDeltaTime { get; set; }

		public static int frameCount { get { return s_FrameCount; } }

		static Time() {
			fixedDeltaTime = 0.02f;
		}

		internal static void BeginFrame(float dt) {
			s_FrameCount++;
			s_UnscaledTime += dt;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void ResetClock() {
			s_DeltaTime = 0f;
			s_Time = 0f;
			s_UnscaledTime = 0f;
			s_TimeScale = 1f;
			s_FrameCount = 0;
			s_FixedAccum = 0f;
			fixedDeltaTime = 0.02f;
		}
	}
}
