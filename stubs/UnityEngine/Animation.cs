// Stand-in for the Unity engine: animators and particle systems hold their parameters and state;
// no animation or particle is played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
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
	/// current state has no name.
	/// </summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_parameters = new Dictionary<string, object>();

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

		public int GetInteger(string name)
		{
			object value;
			return m_parameters.TryGetValue(name, out value) && value is int ? (int)value : 0;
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
		}

		public void ResetTrigger(string name)
		{
			m_parameters[name] = false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo();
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
			public Vector3 position;
			public float remainingLifetime;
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
	/// A canvas's rectangle covers the screen, in units scaled by its scale factor.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		float m_scaleFactor = 1f;

		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }

		public float scaleFactor
		{
			get { return m_scaleFactor; }
			set { m_scaleFactor = value; }
		}

		public bool isRootCanvas
		{
			get
			{
				Transform parent = transform.parent;
				return (object)parent == null || (object)parent.GetComponentInParent<Canvas>() == null;
			}
		}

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

	public enum RenderMode
	{
		ScreenSpaceOverlay = 0,
		ScreenSpaceCamera = 1,
		WorldSpace = 2
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
