// Stand-in of the Unity runtime: UnityEngine.Random, a seedable xorshift128 generator (InitState fixes it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		private static uint s0, s1, s2, s3;

		static Random() { InitState(Environment.TickCount); }

		/// <summary>Seeds the generator, so the numbers that follow repeat for the same seed.</summary>
		public static void InitState(int seed)
		{
			s0 = (uint)seed;
			s1 = s0 * 1812433253u + 1u;
			s2 = s1 * 1812433253u + 1u;
			s3 = s2 * 1812433253u + 1u;
		}

		private static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>A number in [0, 1], both ends included.</summary>
		public static float value => (Next() & 0x7FFFFFu) / 8388607f;

		/// <summary>A number in [minInclusive, maxInclusive].</summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

		/// <summary>An integer in [minInclusive, maxExclusive); minInclusive when the range is empty.</summary>
		public static int Range(int minInclusive, int maxExclusive)
		{
			if (minInclusive == maxExclusive)
				return minInclusive;
			if (minInclusive < maxExclusive)
				return (int)(minInclusive + Next() % ((long)maxExclusive - minInclusive));
			return (int)(minInclusive - Next() % ((long)minInclusive - maxExclusive));
		}
	}
}
