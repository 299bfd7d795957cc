// Stand-in for the Unity engine: the base of every engine object, with the engine's null rule
// (a destroyed object compares equal to null), Destroy at the end of the frame, Instantiate and
// the object queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Only None is defined here; Unity's HideFlags also has combinable flags such as
	/// HideInHierarchy and DontSave.
	/// </summary>
	public enum HideFlags
	{
		None = 0
	}

	public class Object
	{
		static int s_nextId = 1;

		readonly int m_instanceId;
		string m_name = string.Empty;
		internal bool m_destroyed;

		public Object()
		{
			m_instanceId = s_nextId++;
		}

		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object o)
		{
			return (object)o == null || o.m_destroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public override bool Equals(object other)
		{
			if (other == null)
			{
				return m_destroyed;
			}
			Object o = other as Object;
			return (object)o != null && this == o;
		}

		public override int GetHashCode()
		{
			return m_instanceId;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>
		/// The object goes at the end of the frame (or once t seconds have passed); until then it is
		/// still usable.
		/// </summary>
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
			{
				return;
			}
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
			{
				return;
			}
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if ((object)go == null && target is Component)
			{
				go = ((Component)target).gameObject;
			}
			if (IsNull(go))
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_dontDestroyOnLoad = true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent, false);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)Instantiate((Object)original, parent, worldPositionStays);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, position, rotation, parent);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Clone(original, null, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Engine.Clone(original, parent, false, null, null);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Engine.Clone(original, parent, worldPositionStays, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, null, true, position, rotation);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
		{
			return Engine.Clone(original, parent, true, position, rotation);
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			List<Object> found = Engine.FindObjects(type, true);
			return found.Count > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> found = Engine.FindObjects(typeof(T), false);
			T[] result = new T[found.Count];
			for (int i = 0; i < found.Count; i++)
			{
				result[i] = (T)found[i];
			}
			return result;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.FindObjects(type, false).ToArray();
		}
	}
}
