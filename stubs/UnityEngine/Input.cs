// Stand-in for the Unity engine: keys, mouse buttons and touches as the host gives them. A key or
// button pressed by the host is down for the next frame only.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
		static readonly HashSet<int> s_buttons = new HashSet<int>();
		static readonly List<Touch> s_touches = new List<Touch>();

		public static Vector3 mousePosition { get; set; }

		/// <summary>
		/// The host presses a key: it is held and went down in the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			s_keys.Add(key);
		}

		public static void PressMouseButton(int button)
		{
			s_buttons.Add(button);
		}

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetMouseButton(int button)
		{
			return s_buttons.Contains(button);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return s_buttons.Contains(button);
		}

		public static int touchCount
		{
			get { return s_touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_touches[index];
		}

		internal static void EndFrame()
		{
			s_keys.Clear();
			s_buttons.Clear();
			s_touches.Clear();
		}

		internal static void ResetState()
		{
			EndFrame();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		LeftShift = 304,
		LeftControl = 306
	}
}
