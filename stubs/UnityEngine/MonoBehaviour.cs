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

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine(methodName, null);
		}

		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = Engine.CallMessageResult(this, methodName, value) as IEnumerator;
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			if (!gameObject.activeInHierarchy)
			{
				return null;
			}
			return Engine.StartCoroutine(this, routine, methodName);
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

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.AddInvoke(this, methodName, time, repeatRate);
		}

		public void CancelInvoke()
		{
			m_invokes.Clear();
		}

		public void CancelInvoke(string methodName)
		{
			m_invokes.RemoveAll(p => p.method == methodName);
		}

		public bool IsInvoking()
		{
			return m_invokes.Count > 0;
		}

		public bool IsInvoking(string methodName)
		{
			return m_invokes.Exists(p => p.method == methodName);
		}

		public static void print(object message)
		{
			Debug.Log(message);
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

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }

		public object Current
		{
			get { return null; }
		}

		public bool MoveNext()
		{
			return keepWaiting;
		}

		public virtual void Reset()
		{
		}
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float m_until;

		public WaitForSecondsRealtime(float time)
		{
			m_until = Time.realtimeSinceStartup + time;
		}

		public override bool keepWaiting
		{
			get { return Time.realtimeSinceStartup < m_until; }
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;

		public WaitUntil(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return !m_predicate(); }
		}
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> m_predicate;

		public WaitWhile(Func<bool> predicate)
		{
			m_predicate = predicate;
		}

		public override bool keepWaiting
		{
			get { return m_predicate(); }
		}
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
			get { return isDone ? 1f : 0f; }
		}

		public bool allowSceneActivation { get; set; } = true;
	}
}
