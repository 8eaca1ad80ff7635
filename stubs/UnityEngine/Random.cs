// Stand-in for the engine's API: a seeded xorshift128 generator. The same seed gives the same
// sequence; the state can be read and put back.
using System;

namespace UnityEngine
{
	public static class Random
	{
		[Serializable]
		public struct State
		{
			internal uint s0, s1, s2, s3;
		}

		static State current = Seed(Environment.TickCount);

		static State Seed(int seed)
		{
			var s = new State();
			s.s0 = (uint)seed;
			s.s1 = s.s0 * 1812433253u + 1;
			s.s2 = s.s1 * 1812433253u + 1;
			s.s3 = s.s2 * 1812433253u + 1;
			return s;
		}

		public static void InitState(int seed) { current = Seed(seed); }

		public static State state
		{
			get { return current; }
			set { current = value; }
		}

		static uint Next()
		{
			uint t = current.s0 ^ (current.s0 << 11);
			current.s0 = current.s1;
			current.s1 = current.s2;
			current.s2 = current.s3;
			current.s3 = current.s3 ^ (current.s3 >> 19) ^ t ^ (t >> 8);
			return current.s3;
		}

		/// <summary>Between 0 and 1, both included.</summary>
		public static float value { get { return (Next() & 0x7FFFFF) / (float)0x7FFFFF; } }

		/// <summary>The upper bound is excluded; an empty range gives min.</summary>
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return min + (int)(Next() % (uint)(max - min));
		}

		/// <summary>Both bounds included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
