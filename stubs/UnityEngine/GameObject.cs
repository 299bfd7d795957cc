// Stand-in for the Unity engine: a game object with its transform, components, activity and tag.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform m_transform;
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool m_isPrefab;
		internal bool m_dontDestroyOnLoad;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			m_transform.Attach(this);
			m_components.Add(m_transform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			for (int i = 0; i < components.Length; i++)
			{
				AddComponent(components[i]);
			}
		}

		public Transform transform
		{
			get { return m_transform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		/// <summary>
		/// Any int is stored here, with no range check; Unity accepts only layers 0 to 31 and logs
		/// an error for any other value.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return m_tag; }
			// Any string is stored, including a tag that is not defined; Unity throws when a tag
			// that is not defined in the project is assigned.
			set { m_tag = value; }
		}

		public bool activeSelf
		{
			get { return m_activeSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (m_destroyed || !m_activeSelf)
				{
					return false;
				}
				Transform parent = m_transform.parent;
				return (object)parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		/// <summary>
		/// True when the object belongs to the running scene rather than to a prefab asset.
		/// </summary>
		internal bool InScene
		{
			get
			{
				Transform t = m_transform;
				while ((object)t.parent != null)
				{
					t = t.parent;
				}
				return !t.gameObject.m_isPrefab && !m_destroyed;
			}
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed)
			{
				return;
			}
			bool wasActive = activeInHierarchy;
			if (!value)
			{
				List<Behaviour> live = Engine.CollectLive(this);
				m_activeSelf = false;
				if (wasActive)
				{
					Engine.Deactivated(this, live);
				}
			}
			else
			{
				m_activeSelf = true;
				if (!wasActive && activeInHierarchy)
				{
					Engine.Activated(this);
				}
			}
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType, true);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				if (type.IsInstanceOfType(m_components[i]) && !m_components[i].m_destroyed)
				{
					return m_components[i];
				}
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			Engine.Gather(this, typeof(T), false, true, false, result);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Engine.Gather(this, typeof(T), true, includeInactive, true, result);
			return result.Count > 0 ? result[0] : default(T);
		}

		public Component GetComponentInChildren(Type type)
		{
			List<Component> result = new List<Component>();
			Engine.Gather(this, type, true, false, true, result);
			return result.Count > 0 ? result[0] : null;
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Engine.Gather(this, typeof(T), true, includeInactive, false, result);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			Transform t = m_transform;
			while ((object)t != null)
			{
				if (t.gameObject.activeInHierarchy)
				{
					Component c = t.gameObject.GetComponent(typeof(T));
					if ((object)c != null)
					{
						return (T)(object)c;
					}
				}
				t = t.parent;
			}
			return default(T);
		}

		/// <summary>
		/// Finds an active object by name, or by a path from a root when the name holds '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

	}

}
