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

		public int layer { get; set; }

		public string tag
		{
			get { return m_tag; }
			set { m_tag = value; }
		}

		public bool CompareTag(string tag)
		{
			return m_tag == tag;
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

		public Component GetComponent(string type)
		{
			for (int i = 0; i < m_components.Count; i++)
			{
				if (m_components[i].GetType().Name == type)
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

		public Component[] GetComponents(Type type)
		{
			List<Component> result = new List<Component>();
			Engine.Gather(this, type, false, true, false, result);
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

		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			List<T> result = new List<T>();
			Transform t = m_transform;
			while ((object)t != null)
			{
				if (includeInactive || t.gameObject.activeInHierarchy)
				{
					Engine.Gather(t.gameObject, typeof(T), false, true, false, result);
				}
				t = t.parent;
			}
			return result.ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (int i = 0; i < m_components.Count; i++)
			{
				MonoBehaviour mb = m_components[i] as MonoBehaviour;
				if ((object)mb != null && !mb.m_destroyed)
				{
					received |= Engine.CallMessage(mb, methodName, value);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		/// <summary>
		/// Finds an active object by name, or by a path from a root when the name holds '/'.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.activeInHierarchy && go.m_tag == tag)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
