// Stand-in for UnityEngine (the Unity engine): Random, a seedable source of random numbers. Not the real engine.
namespace UnityEngine {
	public static class Random {
		static int s_Seed = System.Environment.TickCount;
		static System.Random s_Random = new System.Random(s_Seed);

		public static int seed {
			get { return s_Seed; }
			set {
				s_Seed = value;
				// A given seed gives other numbers here than in Unity, whose generator is not
				// System.Random.
				s_Random = new System.Random(value);
			}
		}

		// A float in [0, 1].
		public static float value {
			get { return (float)(s_Random.Next(0, 16777217) / 16777216.0); }
		}

		// min inclusive, max inclusive.
		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}

		// min inclusive, max exclusive (min when max <= min).
		public static int Range(int min, int max) {
			if (max <= min)
				return min;
			return s_Random.Next(min, max);
		}
	}
}
