// Part of the stand-in for the Unity engine: Random, Unity's global generator (xorshift128, seeded as Unity seeds it).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint x, y, z, w;

		static Random()
		{
			seed = Environment.TickCount;
		}

		public static int seed
		{
			get
			{
				return (int)x;
			}
			set
			{
				x = (uint)value;
				y = x * 1812433253u + 1u;
				z = y * 1812433253u + 1u;
				w = z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = x ^ (x << 11);
			x = y;
			y = z;
			z = w;
			return w = w ^ (w >> 19) ^ t ^ (t >> 8);
		}

		public static float value
		{
			get
			{
				return (Next() & 0x7FFFFFu) * (1f / 8388607f);
			}
		}

		public static float Range(float min, float max)
		{
			float t = value;
			return min * t + (1f - t) * max;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
			{
				return min + (int)(Next() % (uint)(max - min));
			}
			if (min > max)
			{
				return min - (int)(Next() % (uint)(min - max));
			}
			return min;
		}
	}
}
