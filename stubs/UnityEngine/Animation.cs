// Stand-in for the Unity engine: animators and particle systems hold their parameters and state;
// no animation or particle is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An animator controller asset: named states, each played for a given length, and the
	/// transitions between them. The first state added is the one an animator starts in. The host
	/// describes the controllers that scenes and prefabs carry.
	/// </summary>
	public class RuntimeAnimatorController : Object
	{
		internal class Transition
		{
			public string from;
			public string to;
			public string parameter;
			public bool value;
		}

		internal readonly List<string> m_states = new List<string>();
		internal readonly Dictionary<string, float> m_lengths = new Dictionary<string, float>();
		internal readonly List<Transition> m_transitions = new List<Transition>();

		public void AddState(string name, float length)
		{
			m_states.Add(name);
			m_lengths[name] = length;
		}

		/// <summary>
		/// Taken when the bool or trigger parameter has the given value; a trigger is used up.
		/// </summary>
		public void AddTransition(string from, string to, string parameter, bool value)
		{
			Transition transition = new Transition();
			transition.from = from;
			transition.to = to;
			transition.parameter = parameter;
			transition.value = value;
			m_transitions.Add(transition);
		}

		/// <summary>
		/// Taken once the state has played its length.
		/// </summary>
		public void AddTransition(string from, string to)
		{
			AddTransition(from, to, null, false);
		}
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				return m_overrides.TryGetValue(name, out clip) ? clip : null;
			}
			set { m_overrides[name] = value; }
		}
	}

	public struct AnimatorStateInfo
	{
		internal string m_name;

		public bool IsName(string name)
		{
			return m_name == name;
		}
	}

	/// <summary>
	/// Holds the parameters that scripts set. Without a controller it plays no states, so its
	/// current state has no name; with one it moves through the controller's states each frame.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();
		readonly HashSet<string> m_triggers = new HashSet<string>();
		string m_state;
		float m_stateTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;

		public void SetBool(string name, bool value)
		{
			m_parameters[name] = value;
		}

		public bool GetBool(string name)
		{
			object value;
			return m_parameters.TryGetValue(name, out value) && value is bool && (bool)value;
		}

		public void SetInteger(string name, int value)
		{
			m_parameters[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			m_parameters[name] = value;
		}

		public float GetFloat(string name)
		{
			object value;
			return m_parameters.TryGetValue(name, out value) && value is float ? (float)value : 0f;
		}

		public void SetTrigger(string name)
		{
			m_parameters[name] = true;
			m_triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			m_parameters[name] = false;
			m_triggers.Remove(name);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorStateInfo info = new AnimatorStateInfo();
			info.m_name = m_state;
			return info;
		}

		/// <summary>
		/// Plays the current state for the frame, then takes the first of its transitions whose
		/// condition holds.
		/// </summary>
		void Update()
		{
			RuntimeAnimatorController controller = runtimeAnimatorController;
			if ((object)controller == null || controller.m_states.Count == 0)
			{
				return;
			}
			if (m_state == null)
			{
				m_state = controller.m_states[0];
				m_stateTime = 0f;
			}
			m_stateTime += Time.deltaTime * speed;
			foreach (RuntimeAnimatorController.Transition transition in controller.m_transitions)
			{
				if (transition.from != m_state)
				{
					continue;
				}
				bool ready = transition.parameter == null ? m_stateTime >= controller.m_lengths[m_state] : GetBool(transition.parameter) == transition.value;
				if (!ready)
				{
					continue;
				}
				if (transition.parameter != null && m_triggers.Contains(transition.parameter))
				{
					ResetTrigger(transition.parameter);
				}
				m_state = transition.to;
				m_stateTime = 0f;
				return;
			}
		}
	}

	public class ParticleSystem : Component
	{
		bool m_emitting = true;
		float m_rateMin;
		float m_rateMax = 10f;

		public bool isPlaying { get; private set; }

		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;
		}

		public struct Particle
		{
		}

		/// <summary>
		/// A handle into its system: setting a value on a copy changes the system.
		/// </summary>
		public struct EmissionModule
		{
			internal ParticleSystem m_system;

			public bool enabled
			{
				get { return m_system.m_emitting; }
				set { m_system.m_emitting = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get
				{
					MinMaxCurve curve = new MinMaxCurve();
					curve.constantMin = m_system.m_rateMin;
					curve.constantMax = m_system.m_rateMax;
					return curve;
				}
				set
				{
					m_system.m_rateMin = value.constantMin;
					m_system.m_rateMax = value.constantMax;
				}
			}
		}

		public EmissionModule emission
		{
			get
			{
				EmissionModule module = new EmissionModule();
				module.m_system = this;
				return module;
			}
		}

		public void Play()
		{
			Play(true);
		}

		public void Play(bool withChildren)
		{
			isPlaying = true;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				{
					child.isPlaying = true;
				}
			}
		}

		public void Stop()
		{
			Stop(true);
		}

		public void Stop(bool withChildren)
		{
			isPlaying = false;
			if (withChildren)
			{
				foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>(true))
				{
					child.isPlaying = false;
				}
			}
		}
	}

	/// <summary>
	/// A canvas, the root of a UI; rootCanvas is the outermost canvas above it.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public int sortingOrder { get; set; }
		public float scaleFactor { get; set; } = 1f;

		public Canvas rootCanvas
		{
			get
			{
				Canvas root = this;
				for (Transform t = transform.parent; (object)t != null; t = t.parent)
				{
					Canvas c = t.GetComponent<Canvas>();
					if ((object)c != null)
					{
						root = c;
					}
				}
				return root;
			}
		}

		public static void ForceUpdateCanvases()
		{
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
