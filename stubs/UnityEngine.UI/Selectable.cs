// Stand-in for the Unity engine: UI controls. Their values raise the events that scripts listen
// to, as the engine's controls do; the host taps, types and picks through them.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;

		/// <summary>
		/// Reads only the interactable flag; Unity also gives false when a parent CanvasGroup
		/// forbids interaction.
		/// </summary>
		public bool IsInteractable()
		{
			return interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

		/// <summary>
		/// Reacts to any pointer button in this stub; Unity's Button reacts only to the left one.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				onClick.Invoke();
			}
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool m_isOn;
		ToggleGroup m_group;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

		public ToggleGroup group
		{
			get { return m_group; }
			set
			{
				if ((object)m_group != null)
				{
					m_group.UnregisterToggle(this);
				}
				m_group = value;
				if ((object)m_group != null && IsActive())
				{
					m_group.RegisterToggle(this);
					if (m_isOn)
					{
						m_group.NotifyToggleOn(this);
					}
				}
			}
		}

		/// <summary>
		/// A change raises onValueChanged; in a group that allows no empty choice, the last toggle
		/// that is on stays on.
		/// </summary>
		public bool isOn
		{
			get { return m_isOn; }
			set { Set(value, true); }
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		void Set(bool value, bool sendCallback)
		{
			if (m_isOn == value)
			{
				return;
			}
			m_isOn = value;
			if ((object)m_group != null && IsActive())
			{
				if (m_isOn || (!m_group.AnyTogglesOn() && !m_group.allowSwitchOff))
				{
					m_isOn = true;
					m_group.NotifyToggleOn(this, sendCallback);
				}
			}
			if (sendCallback)
			{
				onValueChanged.Invoke(m_isOn);
			}
		}

		void OnEnable()
		{
			if ((object)m_group != null)
			{
				m_group.RegisterToggle(this);
				if (m_isOn)
				{
					m_group.NotifyToggleOn(this);
				}
			}
		}

		void OnDisable()
		{
			if ((object)m_group != null)
			{
				m_group.UnregisterToggle(this);
			}
		}

		/// <summary>
		/// Any pointer button flips the toggle here; Unity's Toggle reacts only to the left one.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (IsActive() && IsInteractable())
			{
				isOn = !isOn;
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		readonly List<Toggle> m_toggles = new List<Toggle>();

		public bool allowSwitchOff { get; set; }

		public void RegisterToggle(Toggle toggle)
		{
			if (!m_toggles.Contains(toggle))
			{
				m_toggles.Add(toggle);
			}
		}

		public void UnregisterToggle(Toggle toggle)
		{
			m_toggles.Remove(toggle);
		}

		/// <summary>
		/// No check that the toggle belongs to this group; Unity throws an ArgumentException when
		/// it does not.
		/// </summary>
		public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
		{
			foreach (Toggle other in m_toggles.ToArray())
			{
				if (other != toggle)
				{
					if (sendCallback)
					{
						other.isOn = false;
					}
					else
					{
						other.SetIsOnWithoutNotify(false);
					}
				}
			}
		}

		public bool AnyTogglesOn()
		{
			return m_toggles.Exists(t => t.isOn);
		}

	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_text = string.Empty;

		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public int characterLimit { get; set; }
		public Text textComponent { get; set; }
		public Graphic placeholder { get; set; }

		/// <summary>
		/// Setting the text shows it and raises onValueChanged when it changed.
		/// </summary>
		public string text
		{
			get { return m_text; }
			set { SetText(value); }
		}

		void SetText(string value)
		{
			value = value ?? string.Empty;
			if (characterLimit > 0 && value.Length > characterLimit)
			{
				value = value.Substring(0, characterLimit);
			}
			if (m_text == value)
			{
				return;
			}
			m_text = value;
			// The placeholder is left as it is; Unity hides it while the field holds text.
			if ((object)textComponent != null)
			{
				textComponent.text = value;
			}
			onValueChanged.Invoke(value);
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		int m_value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public Text captionText { get; set; }

		/// <summary>
		/// Setting the value shows that option and raises onValueChanged when it changed.
		/// </summary>
		public int value
		{
			get { return m_value; }
			set { Set(value); }
		}

		void Set(int input)
		{
			int clamped = options.Count == 0 ? 0 : Mathf.Clamp(input, 0, options.Count - 1);
			if (clamped == m_value)
			{
				return;
			}
			m_value = clamped;
			RefreshShownValue();
			onValueChanged.Invoke(m_value);
		}

		/// <summary>
		/// The caption shows the chosen option once the dropdown starts.
		/// </summary>
		void Start()
		{
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if ((object)captionText != null)
			{
				captionText.text = m_value < options.Count ? options[m_value].text : string.Empty;
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			m_value = 0;
			RefreshShownValue();
		}

		public void AddOptions(List<string> texts)
		{
			foreach (string text in texts)
			{
				options.Add(new OptionData(text));
			}
			RefreshShownValue();
		}

		public void AddOptions(List<OptionData> newOptions)
		{
			options.AddRange(newOptions);
			RefreshShownValue();
		}
	}

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		float m_value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }

		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers)
				{
					v = Mathf.RoundToInt(v);
				}
				if (v == m_value)
				{
					return;
				}
				m_value = v;
				onValueChanged.Invoke(v);
			}
		}

	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float>
		{
		}

		float m_value;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get; set; } = 0.2f;

		public float value
		{
			get { return m_value; }
			set
			{
				float v = Mathf.Clamp01(value);
				if (v == m_value)
				{
					return;
				}
				m_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
}
