// Stand-in for the Unity engine: UI events. Listeners added by code are called after the
// persistent ones that a scene or prefab wires to a method of an object by name; Instantiate
// copies the persistent ones onto the copy's objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		class PersistentCall
		{
			public Object target;
			public string method;
			public object[] arguments;
		}

		List<PersistentCall> m_persistent = new List<PersistentCall>();

		/// <summary>
		/// Wires the event to a method of an object by name, as the scene does. With arguments the
		/// method is called with them; without, it gets the event's own arguments.
		/// </summary>
		public void AddPersistentListener(Object target, string method, params object[] arguments)
		{
			PersistentCall call = new PersistentCall();
			call.target = target;
			call.method = method;
			call.arguments = arguments != null && arguments.Length > 0 ? arguments : null;
			m_persistent.Add(call);
		}

		protected void InvokePersistent(object[] eventArguments)
		{
			foreach (PersistentCall call in m_persistent.ToArray())
			{
				if (!call.target)
				{
					continue;
				}
				object[] args = call.arguments ?? eventArguments;
				MethodInfo method = null;
				for (Type t = call.target.GetType(); t != null && method == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						if (m.Name == call.method && m.GetParameters().Length == args.Length)
						{
							method = m;
							break;
						}
					}
				}
				if (method == null)
				{
					Debug.LogError("Persistent call " + call.target.GetType().Name + "." + call.method + " not found.");
					continue;
				}
				try
				{
					method.Invoke(method.IsStatic ? null : call.target, args);
				}
				catch (TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
				}
			}
		}

		internal UnityEventBase CloneFor(Func<Object, Object> remap)
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			foreach (PersistentCall call in m_persistent)
			{
				PersistentCall c = new PersistentCall();
				c.target = remap(call.target);
				c.method = call.method;
				c.arguments = call.arguments;
				copy.m_persistent.Add(c);
			}
			return copy;
		}

		protected static void Call(Delegate listener, object[] args)
		{
			try
			{
				listener.DynamicInvoke(args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> m_listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			m_listeners.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			m_listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

		public void Invoke()
		{
			InvokePersistent(new object[0]);
			foreach (UnityAction listener in m_listeners.ToArray())
			{
				Call(listener, new object[0]);
			}
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		readonly List<UnityAction<T0>> m_listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			m_listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			m_listeners.Remove(call);
		}

		public void RemoveAllListeners()
		{
			m_listeners.Clear();
		}

		public void Invoke(T0 arg0)
		{
			InvokePersistent(new object[] { arg0 });
			foreach (UnityAction<T0> listener in m_listeners.ToArray())
			{
				Call(listener, new object[] { arg0 });
			}
		}
	}
}
