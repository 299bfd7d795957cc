// Stand-in for the Unity engine: plain value types with real arithmetic.
using System;

namespace UnityEngine
{
	/// <summary>Edge offsets of a rectangle, in whole units (a class in the engine).</summary>
	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset()
		{
		}

		public RectOffset(int left, int right, int top, int bottom)
		{
			this.left = left;
			this.right = right;
			this.top = top;
			this.bottom = bottom;
		}

		/// <summary>left + right.</summary>
		public int horizontal { get { return left + right; } }

		/// <summary>top + bottom.</summary>
		public int vertical { get { return top + bottom; } }

		public override string ToString()
		{
			return "RectOffset (l:" + left + " r:" + right + " t:" + top + " b:" + bottom + ")";
		}
	}
}
