// Stand-in for the Unity engine: the keys the host presses, each down for the next frame only.
// There is no mouse or touch screen here: the host taps objects directly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		/// <summary>
		/// The host presses a key: it is held, and went down, in the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			s_keys.Add(key);
		}

		public static bool GetKey(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return s_keys.Contains(key);
		}

		public static bool GetMouseButtonDown(int button)
		{
			return false;
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static Touch GetTouch(int index)
		{
			throw new ArgumentOutOfRangeException("index", "There are no touches.");
		}

		internal static void EndFrame()
		{
			s_keys.Clear();
		}
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
		D = 100,
		L = 108,
		W = 119
	}
}
