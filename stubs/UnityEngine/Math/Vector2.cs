// Stand-in for the Unity engine: plain value types with real arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2 : IEquatable<Vector2>
	{
		// Tolerance used by normalization, as in the engine.
		private const float kEpsilon = 1e-5f;
		// Squared tolerance used by == and !=.
		private const float kEpsilonSq = 1e-5f * 1e-5f;

		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt((double)x * x + (double)y * y); } }

		/// <summary>Unit-length copy; zero when the length is below 1e-5.</summary>
		public Vector2 normalized
		{
			get
			{
				float mag = magnitude;
				return mag > kEpsilon ? new Vector2(x / mag, y / mag) : zero;
			}
		}

		/// <summary>Linear interpolation with t clamped to 0..1.</summary>
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		/// <summary>Component-wise product.</summary>
		public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }

		/// <summary>Approximate: true when the squared distance is below 1e-10.</summary>
		public static bool operator ==(Vector2 a, Vector2 b)
		{
			float dx = a.x - b.x;
			float dy = a.y - b.y;
			return dx * dx + dy * dy < kEpsilonSq;
		}

		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		/// <summary>Exact component comparison (unlike ==).</summary>
		public bool Equals(Vector2 other) { return x.Equals(other.x) && y.Equals(other.y); }
		public override bool Equals(object other) { return other is Vector2 v && Equals(v); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString() { return ToString("F2"); }

		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ")";
		}
	}
}
