// Stand-in for Unity: UnityEngine.Random, a seeded xorshift128 generator (the same seed gives the same values).
using System;

namespace UnityEngine {
	public static class Random {
		static uint s0, s1, s2, s3;
		static int currentSeed;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed) {
			currentSeed = seed;
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1;
			s2 = s1 * 1812433253u + 1;
			s3 = s2 * 1812433253u + 1;
		}

		public static int seed {
			get { return currentSeed; }
			set { InitState(value); }
		}

		static uint Next() {
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0 to 1, both inclusive.
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		// min to max, both inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min inclusive, max exclusive; min when the range is empty.
		public static int Range(int min, int max) {
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}
	}
}
