// Stand-in for the Unity engine: plain value types with real arithmetic.
using System;

namespace UnityEngine
{
	/// <summary>Single-precision math helpers.</summary>
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		/// <summary>Smallest positive float.</summary>
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Cos(float f) { return MathF.Cos(f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
		public static float Sqrt(float f) { return MathF.Sqrt(f); }
		public static float Pow(float f, float p) { return MathF.Pow(f, p); }

		public static float Abs(float f) { return Math.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }

		/// <summary>1 for zero and positive values, -1 for negative ones.</summary>
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }

		/// <summary>Smallest value; 0 when none are given.</summary>
		public static float Min(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < m)
				{
					m = values[i];
				}
			}
			return m;
		}

		/// <summary>Smallest value; 0 when none are given.</summary>
		public static int Min(params int[] values)
		{
			if (values.Length == 0)
			{
				return 0;
			}
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] < m)
				{
					m = values[i];
				}
			}
			return m;
		}

		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		/// <summary>Largest value; 0 when none are given.</summary>
		public static float Max(params float[] values)
		{
			if (values.Length == 0)
			{
				return 0f;
			}
			float m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

		/// <summary>Largest value; 0 when none are given.</summary>
		public static int Max(params int[] values)
		{
			if (values.Length == 0)
			{
				return 0;
			}
			int m = values[0];
			for (int i = 1; i < values.Length; i++)
			{
				if (values[i] > m)
				{
					m = values[i];
				}
			}
			return m;
		}

		/// <summary>Limits value to min..max (checked against min first, so min wins if min > max).</summary>
		public static float Clamp(float value, float min, float max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		/// <summary>Limits value to min..max (checked against min first, so min wins if min > max).</summary>
		public static int Clamp(int value, int min, int max)
		{
			if (value < min)
			{
				value = min;
			}
			else if (value > max)
			{
				value = max;
			}
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f)
			{
				return 0f;
			}
			return value > 1f ? 1f : value;
		}

		/// <summary>a + (b - a) * t with t clamped to 0..1.</summary>
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }

		/// <summary>Where value lies between a and b, clamped to 0..1; 0 when a equals b.</summary>
		public static float InverseLerp(float a, float b, float value)
		{
			if (a != b)
			{
				return Clamp01((value - a) / (b - a));
			}
			return 0f;
		}

		/// <summary>Wraps t into 0..length (e.g. Repeat(-1, 8) is 7).</summary>
		public static float Repeat(float t, float length)
		{
			return Clamp(t - MathF.Floor(t / length) * length, 0f, length);
		}

		// Rounding to int: Round goes to the nearest even integer at .5, as the engine does.
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }

		/// <summary>True when a and b differ by less than a millionth of the larger magnitude (or a few Epsilons near zero).</summary>
		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8f);
		}
	}
}
