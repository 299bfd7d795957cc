// Stand-in for the Unity engine: script behaviours with coroutines and delayed invokes. The
// engine's messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) are called
// by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
		internal readonly List<Engine.PendingInvoke> m_invokes = new List<Engine.PendingInvoke>();

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			return Engine.StartCoroutine(this, routine, null);
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
			{
				routine.Stop();
			}
		}

		public void StopCoroutine(IEnumerator routine)
		{
			for (int i = m_coroutines.Count - 1; i >= 0; i--)
			{
				if (m_coroutines[i].m_root == routine)
				{
					m_coroutines[i].Stop();
				}
			}
		}

		public void StopCoroutine(string methodName)
		{
			for (int i = m_coroutines.Count - 1; i >= 0; i--)
			{
				if (m_coroutines[i].m_methodName == methodName)
				{
					m_coroutines[i].Stop();
				}
			}
		}

		public void StopAllCoroutines()
		{
			for (int i = m_coroutines.Count - 1; i >= 0; i--)
			{
				m_coroutines[i].Stop();
			}
		}

		public void Invoke(string methodName, float time)
		{
			Engine.AddInvoke(this, methodName, time, -1f);
		}

	}

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_seconds;

		public WaitForSeconds(float seconds)
		{
			m_seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>
	/// A running coroutine: a stack of enumerators (nested routines run inside their parent) and
	/// what the top one waits for.
	/// </summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_root;
		internal string m_methodName;
		internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		internal object m_waitFor;
		internal int m_waitFrame;
		internal float m_waitUntil;
		internal bool m_done;

		internal void Stop()
		{
			m_done = true;
			m_stack.Clear();
			if ((object)m_owner != null)
			{
				m_owner.m_coroutines.Remove(this);
			}
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }

		public float progress
		{
			// Only 0 before completion and 1 after; Unity also reports values in between while
			// loading.
			get { return isDone ? 1f : 0f; }
		}

	}
}
