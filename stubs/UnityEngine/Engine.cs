// Stand-in for the Unity engine: the part of the engine that runs scripts. It keeps the scene's
// objects, calls the scripts' messages in the engine's order, runs coroutines and invokes,
// destroys objects at the end of the frame, loads scenes that the host describes, and stands in
// for scene and prefab data by giving each unset serialized field of an engine type an object of
// its own. Nothing is drawn. A host program drives it one frame at a time through Step.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal class PendingInvoke
		{
			public string method;
			public float due;
			public float rate;
		}

		class PendingDestroy
		{
			public Object target;
			public float due;
		}

		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> s_destroyQueue = new List<PendingDestroy>();
		static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static string s_pendingScene;
		static string s_activeScene = string.Empty;

		const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		#region Host entry

		/// <summary>
		/// Runs one frame of the given length: Start for new scripts, Update, invokes, coroutines,
		/// LateUpdate, end-of-frame coroutines, then the destroys and the scene load that the frame
		/// asked for.
		/// </summary>
		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			RunStarts();
			// FixedUpdate runs exactly once per Step, whatever its length. Unity runs it zero or
			// more times per frame, once for each fixed timestep that has passed.
			Broadcast("FixedUpdate");
			Broadcast("Update");
			RunInvokes();
			RunCoroutines(false);
			Broadcast("LateUpdate");
			RunCoroutines(true);
			ProcessDestroys();
			ProcessSceneLoad();
			Input.EndFrame();
		}

		/// <summary>
		/// Quits as the player does: scripts get OnApplicationQuit and the stored settings are
		/// written.
		/// </summary>
		public static void Quit()
		{
			// Only OnApplicationQuit is sent here. The Unity player then also tears the scene
			// down, sending OnDisable and OnDestroy. In this stub those come only through Reset.
			Broadcast("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>
		/// Tells the engine how to build a scene that the code loads by name.
		/// </summary>
		public static void RegisterScene(string name, Action build)
		{
			s_scenes[name] = build;
		}

		/// <summary>
		/// Builds the first scene at once, as the engine does when the player starts.
		/// </summary>
		public static void LoadFirstScene(string name)
		{
			s_pendingScene = name;
			ProcessSceneLoad();
		}

		public static string ActiveSceneName
		{
			get { return s_activeScene; }
		}

		/// <summary>
		/// A game object that is an asset rather than a part of the scene: its scripts do not run
		/// until Instantiate copies it into the scene.
		/// </summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_isPrefab = true;
			return go;
		}

		/// <summary>
		/// Ends the running game at once, as quitting the player does: every object is destroyed
		/// and the engine's clocks, input and stored settings start afresh.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in new List<GameObject>(s_objects))
			{
				if (!go.m_destroyed && (object)go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			s_objects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_scenes.Clear();
			s_pendingScene = null;
			s_activeScene = string.Empty;
			Time.ResetClock();
			Input.EndFrame();
			PlayerPrefs.Unload();
			Resources.Clear();
		}

		#endregion

		#region Registry and queries

		internal static void Register(GameObject go)
		{
			s_objects.Add(go);
		}

		/// <summary>
		/// Scene objects in hierarchy order: each root in creation order, then its children.
		/// </summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			List<GameObject> roots = new List<GameObject>();
			for (int i = 0; i < s_objects.Count; i++)
			{
				GameObject go = s_objects[i];
				if (!go.m_destroyed && (object)go.transform.parent == null && !go.m_isPrefab)
				{
					roots.Add(go);
				}
			}
			List<GameObject> result = new List<GameObject>();
			for (int i = 0; i < roots.Count; i++)
			{
				AddSubtree(roots[i], result);
			}
			return result;
		}

		static void AddSubtree(GameObject go, List<GameObject> result)
		{
			result.Add(go);
			Transform t = go.transform;
			for (int i = 0; i < t.m_children.Count; i++)
			{
				AddSubtree(t.m_children[i].gameObject, result);
			}
		}

		internal static List<Object> FindObjects(Type type, bool firstOnly)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in SceneObjects())
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsAssignableFrom(typeof(GameObject)))
				{
					result.Add(go);
				}
				else
				{
					for (int i = 0; i < go.m_components.Count; i++)
					{
						Component c = go.m_components[i];
						if (!c.m_destroyed && type.IsInstanceOfType(c))
						{
							result.Add(c);
						}
					}
				}
				if (firstOnly && result.Count > 0)
				{
					break;
				}
			}
			return result;
		}

		internal static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] names = name.TrimStart('/').Split('/');
				foreach (GameObject go in SceneObjects())
				{
					Transform found = (object)go.transform.parent == null ? FindActive(go.transform, names, 0) : null;
					if ((object)found != null)
					{
						return found.gameObject;
					}
				}
				return null;
			}
			foreach (GameObject go in SceneObjects())
			{
				if (go.name == name && go.activeInHierarchy)
				{
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// The first active object down the path of names from this one, among all so named.
		/// </summary>
		static Transform FindActive(Transform t, string[] names, int index)
		{
			if (t.name != names[index] || !t.gameObject.activeInHierarchy)
			{
				return null;
			}
			if (index == names.Length - 1)
			{
				return t;
			}
			for (int i = 0; i < t.childCount; i++)
			{
				Transform found = FindActive(t.GetChild(i), names, index + 1);
				if ((object)found != null)
				{
					return found;
				}
			}
			return null;
		}

		internal static void Gather<T>(GameObject go, Type type, bool children, bool includeInactive, bool firstOnly, List<T> result)
		{
			if (children && !includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			for (int i = 0; i < go.m_components.Count; i++)
			{
				Component c = go.m_components[i];
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					result.Add((T)(object)c);
					if (firstOnly)
					{
						return;
					}
				}
			}
			if (!children)
			{
				return;
			}
			Transform t = go.transform;
			for (int i = 0; i < t.m_children.Count; i++)
			{
				Gather(t.m_children[i].gameObject, type, true, includeInactive, firstOnly, result);
				if (firstOnly && result.Count > 0)
				{
					return;
				}
			}
		}

		#endregion

		#region Components and activity

		internal static Component AddComponent(GameObject go, Type type, bool fillFields)
		{
			if (type == typeof(Transform))
			{
				return go.transform;
			}
			if (type == typeof(RectTransform))
			{
				return MakeRectTransform(go);
			}
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("AddComponent: '" + type.Name + "' can't be added to " + go.name);
				return null;
			}
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type required in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
				{
					if (required != null && (object)go.GetComponent(required) == null)
					{
						AddComponent(go, required, fillFields);
					}
				}
			}

			Component component = (Component)Activator.CreateInstance(type, true);
			component.Attach(go);
			go.m_components.Add(component);
			if (fillFields && type.Assembly != typeof(Engine).Assembly)
			{
				FillSerializedFields(component);
			}

			Behaviour behaviour = component as Behaviour;
			if ((object)behaviour != null)
			{
				s_behaviours.Add(behaviour);
				if (go.InScene && go.activeInHierarchy)
				{
					Awake(behaviour);
					if (behaviour.enabled && !behaviour.m_live && !behaviour.m_destroyed && go.activeInHierarchy)
					{
						Enable(behaviour);
					}
				}
			}
			return component;
		}

		static RectTransform MakeRectTransform(GameObject go)
		{
			Transform old = go.m_transform;
			RectTransform rt = old as RectTransform;
			if ((object)rt != null)
			{
				return rt;
			}
			rt = new RectTransform();
			rt.Attach(go);
			old.CopyPlacementTo(rt);
			rt.m_parent = old.m_parent;
			if ((object)old.m_parent != null)
			{
				int index = old.m_parent.m_children.IndexOf(old);
				old.m_parent.m_children[index] = rt;
			}
			for (int i = 0; i < old.m_children.Count; i++)
			{
				rt.m_children.Add(old.m_children[i]);
				old.m_children[i].m_parent = rt;
			}
			go.m_transform = rt;
			go.m_components[0] = rt;
			return rt;
		}

		internal static List<Behaviour> CollectLive(GameObject root)
		{
			List<Behaviour> live = new List<Behaviour>();
			List<GameObject> all = new List<GameObject>();
			AddSubtree(root, all);
			for (int g = 0; g < all.Count; g++)
			{
				List<Component> components = all[g].m_components;
				for (int i = 0; i < components.Count; i++)
				{
					Behaviour b = components[i] as Behaviour;
					if ((object)b != null && b.m_live)
					{
						live.Add(b);
					}
				}
			}
			return live;
		}

		internal static void Deactivated(GameObject root, List<Behaviour> live)
		{
			for (int i = 0; i < live.Count; i++)
			{
				if (live[i].m_live && !live[i].m_destroyed)
				{
					Disable(live[i]);
				}
			}
			List<GameObject> all = new List<GameObject>();
			AddSubtree(root, all);
			for (int g = 0; g < all.Count; g++)
			{
				foreach (Component c in all[g].m_components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
					{
						mb.StopAllCoroutines();
					}
				}
			}
		}

		internal static void Activated(GameObject go)
		{
			if (!go.InScene || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.m_components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if ((object)b == null || b.m_destroyed || !go.activeInHierarchy)
				{
					continue;
				}
				if (!b.m_awakened)
				{
					Awake(b);
				}
				if (b.enabled && !b.m_live && !b.m_destroyed && go.activeInHierarchy)
				{
					Enable(b);
				}
			}
			foreach (Transform child in go.transform.m_children.ToArray())
			{
				if (ReferenceEquals(child.m_parent, go.transform))
				{
					Activated(child.gameObject);
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			GameObject go = b.gameObject;
			if (b.m_destroyed || !go.InScene || !go.activeInHierarchy)
			{
				return;
			}
			if (b.enabled && !b.m_live)
			{
				if (!b.m_awakened)
				{
					Awake(b);
				}
				Enable(b);
			}
			else if (!b.enabled && b.m_live)
			{
				Disable(b);
			}
		}

		static void Awake(Behaviour b)
		{
			b.m_awakened = true;
			CallMessage(b, "Awake");
		}

		static void Enable(Behaviour b)
		{
			b.m_live = true;
			CallMessage(b, "OnEnable");
		}

		static void Disable(Behaviour b)
		{
			b.m_live = false;
			CallMessage(b, "OnDisable");
		}

		#endregion

		#region Serialized fields

		/// <summary>
		/// Stands in for the scene and prefab data: an unset serialized field of an engine
		/// component type, GameObject or Sprite gets a child object named after the field carrying
		/// that component (a blank sprite for a Sprite); lists, arrays, strings and serializable
		/// classes start empty, as the engine deserializes them.
		/// </summary>
		static void FillSerializedFields(Component component)
		{
			GameObject go = component.gameObject;
			for (Type t = component.GetType(); t != null && t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(DeclaredInstance))
				{
					if (!IsSerialized(field) || field.GetValue(component) != null)
					{
						continue;
					}
					object value = DefaultSerializedValue(field, go);
					if (value != null)
					{
						field.SetValue(component, value);
					}
				}
			}
		}

		internal static bool IsSerialized(FieldInfo field)
		{
			if (field.IsStatic || field.IsInitOnly || field.IsLiteral || field.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return field.IsPublic || field.IsDefined(typeof(SerializeField), true);
		}

		static object DefaultSerializedValue(FieldInfo field, GameObject owner)
		{
			Type ft = field.FieldType;
			if (ft == typeof(string))
			{
				return string.Empty;
			}
			if (ft.IsArray)
			{
				return Array.CreateInstance(ft.GetElementType(), 0);
			}
			if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
			{
				return Activator.CreateInstance(ft);
			}
			if (ft == typeof(Sprite))
			{
				Sprite sprite = new Sprite();
				sprite.name = field.Name;
				return sprite;
			}
			// Unity never builds objects for unassigned GameObject, Sprite or component fields,
			// and such a field stays null there. Here it gets a new child object or a blank
			// sprite.
			if (ft == typeof(GameObject))
			{
				return NewChild(owner, field.Name);
			}
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft.Assembly != typeof(Engine).Assembly || ft.IsAbstract)
				{
					return null;
				}
				GameObject child = NewChild(owner, field.Name);
				return AddComponent(child, ft, true);
			}
			if (typeof(Object).IsAssignableFrom(ft) || typeof(Delegate).IsAssignableFrom(ft))
			{
				return null;
			}
			return IsSerializableClass(ft) ? Activator.CreateInstance(ft) : null;
		}

		/// <summary>
		/// A plain class of the game's that the engine serializes field by field.
		/// </summary>
		static bool IsSerializableClass(Type type)
		{
			return type.IsClass && !type.IsAbstract && type.IsDefined(typeof(SerializableAttribute), false)
				&& (type.Namespace == null || !type.Namespace.StartsWith("System")) && type.GetConstructor(Type.EmptyTypes) != null;
		}

		static GameObject NewChild(GameObject owner, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(owner.transform, false);
			return child;
		}

		#endregion

		#region Instantiate

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if ((object)original == null || original.m_destroyed)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject source = original as GameObject;
			Component sourceComponent = original as Component;
			if ((object)source == null && (object)sourceComponent != null)
			{
				source = sourceComponent.gameObject;
			}
			if ((object)source == null)
			{
				// Every field is copied by reference, so lists, arrays and other objects are
				// shared between the original and the copy. Unity copies such an asset through its
				// serializer, so the copy gets its own lists and arrays.
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.m_destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}

			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CloneObjects(source, map);
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component)
				{
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
				}
			}
			clone.name = source.name + "(Clone)";

			if ((object)parent != null)
			{
				clone.transform.m_parent = parent;
				parent.m_children.Add(clone.transform);
				if (worldPositionStays && !position.HasValue)
				{
					clone.transform.position = source.transform.position;
					clone.transform.rotation = source.transform.rotation;
				}
			}
			if (position.HasValue)
			{
				clone.transform.position = position.Value;
				clone.transform.rotation = rotation.Value;
			}
			Activated(clone);
			return (object)sourceComponent != null ? (Object)map[sourceComponent] : clone;
		}

		static GameObject CloneObjects(GameObject source, Dictionary<object, object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.m_activeSelf = source.m_activeSelf;
			clone.layer = source.layer;
			clone.tag = source.tag;
			map[source] = clone;
			if (source.transform is RectTransform)
			{
				MakeRectTransform(clone);
			}
			map[source.transform] = clone.transform;
			for (int i = 1; i < source.m_components.Count; i++)
			{
				Component c = source.m_components[i];
				if (c.m_destroyed)
				{
					continue;
				}
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(clone);
				clone.m_components.Add(copy);
				map[c] = copy;
				if (copy is Behaviour)
				{
					s_behaviours.Add((Behaviour)copy);
				}
			}
			foreach (Transform child in source.transform.m_children)
			{
				GameObject childClone = CloneObjects(child.gameObject, map);
				childClone.transform.m_parent = clone.transform;
				clone.transform.m_children.Add(childClone.transform);
			}
			return clone;
		}

		static readonly HashSet<string> s_bookkeeping = new HashSet<string>
		{
			"m_gameObject", "m_destroyed", "m_awakened", "m_started", "m_live", "m_coroutines", "m_invokes",
			"m_parent", "m_children", "m_instanceId"
		};

		/// <summary>
		/// The engine's own components copy all their state; a script copies its serialized fields
		/// only, and its other fields keep their initial values.
		/// </summary>
		static void CopyFields(Component source, Component target, Dictionary<object, object> map)
		{
			for (Type t = source.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo field in t.GetFields(DeclaredInstance))
				{
					if (field.IsStatic || s_bookkeeping.Contains(field.Name))
					{
						continue;
					}
					if (!engineType && !IsSerialized(field))
					{
						continue;
					}
					field.SetValue(target, CopyValue(field.GetValue(source), map));
				}
			}
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null)
			{
				return null;
			}
			Object obj = value as Object;
			if ((object)obj != null)
			{
				object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			if (value is Events.UnityEventBase)
			{
				return ((Events.UnityEventBase)value).CloneFor(o => (Object)CopyValue(o, map));
			}
			Type type = value.GetType();
			if (type.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++)
				{
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList source = (IList)value;
				IList copy = (IList)Activator.CreateInstance(type);
				for (int i = 0; i < source.Count; i++)
				{
					copy.Add(CopyValue(source[i], map));
				}
				return copy;
			}
			if (IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					foreach (FieldInfo field in t.GetFields(DeclaredInstance))
					{
						if (!field.IsStatic && !field.IsLiteral)
						{
							field.SetValue(copy, CopyValue(field.GetValue(value), map));
						}
					}
				}
				return copy;
			}
			return value;
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy(Object obj, float t)
		{
			PendingDestroy pending = new PendingDestroy();
			pending.target = obj;
			pending.due = Time.time + Mathf.Max(0f, t);
			s_destroyQueue.Add(pending);
		}

		static void ProcessDestroys()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<PendingDestroy> due = s_destroyQueue.FindAll(p => p.due <= Time.time);
				if (due.Count == 0)
				{
					return;
				}
				s_destroyQueue.RemoveAll(p => p.due <= Time.time);
				for (int i = 0; i < due.Count; i++)
				{
					DestroyNow(due[i].target);
				}
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if ((object)go != null)
			{
				DestroyGameObject(go);
				return;
			}
			if (obj is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			Component component = obj as Component;
			if ((object)component != null)
			{
				DestroyComponent(component);
				return;
			}
			obj.m_destroyed = true;
		}

		static void DestroyGameObject(GameObject go)
		{
			foreach (Behaviour b in CollectLive(go))
			{
				if (b.m_live && !b.m_destroyed)
				{
					Disable(b);
				}
			}
			List<GameObject> all = new List<GameObject>();
			AddSubtree(go, all);
			for (int g = 0; g < all.Count; g++)
			{
				foreach (Component c in all[g].m_components.ToArray())
				{
					Behaviour b = c as Behaviour;
					if ((object)b != null && b.m_awakened && !b.m_destroyed)
					{
						CallMessage(b, "OnDestroy");
					}
				}
			}
			all.Clear();
			AddSubtree(go, all);
			for (int g = 0; g < all.Count; g++)
			{
				foreach (Component c in all[g].m_components)
				{
					MarkDestroyed(c);
				}
				all[g].m_destroyed = true;
				s_objects.Remove(all[g]);
			}
			Transform parent = go.transform.m_parent;
			if ((object)parent != null)
			{
				parent.m_children.Remove(go.transform);
			}
		}

		/// <summary>
		/// No check is made for other components that require this one's type through
		/// RequireComponent. Unity refuses to destroy a component that another on the same object
		/// requires, and logs an error.
		/// </summary>
		static void DestroyComponent(Component component)
		{
			Behaviour b = component as Behaviour;
			if ((object)b != null)
			{
				if (b.m_live)
				{
					Disable(b);
				}
				if (b.m_awakened)
				{
					CallMessage(b, "OnDestroy");
				}
			}
			MarkDestroyed(component);
			component.gameObject.m_components.Remove(component);
		}

		static void MarkDestroyed(Component c)
		{
			c.m_destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
			{
				foreach (Coroutine routine in mb.m_coroutines.ToArray())
				{
					routine.Stop();
				}
				mb.m_invokes.Clear();
			}
			Behaviour b = c as Behaviour;
			if ((object)b != null)
			{
				b.m_live = false;
				s_behaviours.Remove(b);
			}
		}

		#endregion

		#region Frame

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				List<Behaviour> toStart = s_behaviours.FindAll(b => b.m_live && !b.m_started && !b.m_destroyed);
				if (toStart.Count == 0)
				{
					return;
				}
				for (int i = 0; i < toStart.Count; i++)
				{
					Behaviour b = toStart[i];
					if (!b.m_live || b.m_started || b.m_destroyed)
					{
						continue;
					}
					b.m_started = true;
					IEnumerator routine = CallMessageResult(b, "Start") as IEnumerator;
					MonoBehaviour mb = b as MonoBehaviour;
					if (routine != null && (object)mb != null && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
					{
						StartCoroutine(mb, routine, "Start");
					}
				}
			}
		}

		static void Broadcast(string message)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_live && b.m_started && !b.m_destroyed && FindMethod(b.GetType(), message) != null)
				{
					CallMessage(b, message);
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
		{
			PendingInvoke pending = new PendingInvoke();
			pending.method = method;
			pending.due = Time.time + time;
			pending.rate = rate;
			owner.m_invokes.Add(pending);
		}

		static void RunInvokes()
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				MonoBehaviour mb = b as MonoBehaviour;
				if ((object)mb == null || mb.m_invokes.Count == 0 || mb.m_destroyed || !mb.gameObject.activeInHierarchy)
				{
					continue;
				}
				foreach (PendingInvoke pending in mb.m_invokes.ToArray())
				{
					if (pending.due > Time.time || !mb.m_invokes.Contains(pending))
					{
						continue;
					}
					if (pending.rate > 0f)
					{
						pending.due += pending.rate;
					}
					else
					{
						mb.m_invokes.Remove(pending);
					}
					if (!CallMessage(mb, pending.method))
					{
						Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + pending.method + " couldn't be called.");
					}
					if (mb.m_destroyed)
					{
						break;
					}
				}
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine c = new Coroutine();
			c.m_owner = owner;
			c.m_root = routine;
			c.m_methodName = methodName;
			c.m_stack.Push(routine);
			owner.m_coroutines.Add(c);
			s_coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				if (c.m_stack.Count == 0)
				{
					c.Stop();
					return;
				}
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.Stop();
					return;
				}
				if (!moved)
				{
					c.m_stack.Pop();
					continue;
				}
				object current = top.Current;
				IEnumerator nested = current as IEnumerator;
				if (nested != null)
				{
					c.m_stack.Push(nested);
					continue;
				}
				c.m_waitFor = current;
				c.m_waitFrame = Time.frameCount;
				WaitForSeconds wait = current as WaitForSeconds;
				if (wait != null)
				{
					c.m_waitUntil = Time.time + wait.m_seconds;
				}
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object wait = c.m_waitFor;
			if (wait is WaitForEndOfFrame)
			{
				return endOfFrame;
			}
			if (endOfFrame)
			{
				return false;
			}
			if (wait is Coroutine)
			{
				return ((Coroutine)wait).m_done;
			}
			if (wait is AsyncOperation)
			{
				return ((AsyncOperation)wait).isDone;
			}
			if (c.m_waitFrame >= Time.frameCount)
			{
				return false;
			}
			if (wait is WaitForSeconds)
			{
				return Time.time >= c.m_waitUntil;
			}
			return true;
		}

		static void RunCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done)
				{
					continue;
				}
				MonoBehaviour owner = c.m_owner;
				if (owner.m_destroyed || !owner.gameObject.activeInHierarchy)
				{
					c.Stop();
					continue;
				}
				if (Ready(c, endOfFrame))
				{
					Advance(c);
				}
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		static void ProcessSceneLoad()
		{
			if (s_pendingScene == null)
			{
				return;
			}
			string name = s_pendingScene;
			s_pendingScene = null;
			foreach (GameObject go in new List<GameObject>(s_objects))
			{
				if (!go.m_destroyed && !go.m_isPrefab && !go.m_dontDestroyOnLoad && (object)go.transform.parent == null)
				{
					DestroyNow(go);
				}
			}
			// Pending timed destroys are dropped here, including those for objects kept with
			// DontDestroyOnLoad. Unity still destroys such an object once its delay ends.
			s_destroyQueue.Clear();
			s_activeScene = name;
			Action build;
			if (s_scenes.TryGetValue(name, out build))
			{
				build();
			}
			else
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
			}
		}

		internal static void RequestScene(string name)
		{
			s_pendingScene = name;
		}

		#endregion

		#region Messages

		/// <summary>
		/// The message method without parameters that the most derived class declares.
		/// </summary>
		static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(DeclaredInstance))
				{
					if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
					{
						found = m;
						break;
					}
				}
				if (found != null)
				{
					break;
				}
			}
			s_methods[key] = found;
			return found;
		}

		internal static bool CallMessage(Behaviour target, string name)
		{
			bool found;
			Call(target, name, out found);
			return found;
		}

		internal static object CallMessageResult(Behaviour target, string name)
		{
			bool found;
			return Call(target, name, out found);
		}

		static object Call(Behaviour target, string name, out bool found)
		{
			MethodInfo method = FindMethod(target.GetType(), name);
			found = method != null;
			if (method == null)
			{
				return null;
			}
			try
			{
				return method.Invoke(target, null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			return null;
		}

		#endregion
	}
}
