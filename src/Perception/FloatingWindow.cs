using UnityEngine;
using UnityEngine.UI;

namespace Perception
{
	/// <summary>
	/// A debug window floating over the game. It starts hidden and opens and closes by showing and
	/// hiding its object; it carries a title, can be pinned, centred, brought to the front, and made
	/// to hold the player's attention with a blocker behind it.
	/// </summary>
	public class FloatingWindow : MonoBehaviour
	{
		[SerializeField] Text m_title;
		[SerializeField] GameObject m_blocker;

		bool m_pinned = false;

		void Awake()
		{
			OnAwake();
			Hide();
		}

		/// <summary>
		/// Runs once when the window wakes, before it hides.
		/// </summary>
		protected virtual void OnAwake()
		{
		}

		/// <summary>
		/// Runs each time the window opens.
		/// </summary>
		protected virtual void HandleOpening()
		{
		}

		/// <summary>
		/// Asked before the window closes; false keeps it open.
		/// </summary>
		protected virtual bool HandleClose()
		{
			return true;
		}

		/// <summary>
		/// Runs once the window has closed.
		/// </summary>
		protected virtual void HandleCloseEnd()
		{
		}

		/// <summary>
		/// Setting true opens the window, setting false closes it unless HandleClose refuses.
		/// </summary>
		public bool Showing
		{
			get { return gameObject.activeSelf; }
			set
			{
				if (value == Showing)
					return;

				if (value)
				{
					gameObject.SetActive(true);
					HandleOpening();
				}
				else if (HandleClose())
				{
					Hide();
					HandleCloseEnd();
				}
			}
		}

		/// <summary>
		/// The close button's handler.
		/// </summary>
		public void ToggleClose()
		{
			Showing = false;
		}

		public string Title
		{
			set { m_title.text = value; }
		}

		/// <summary>
		/// Whether the window is pinned; the pin toggle sets it.
		/// </summary>
		public bool Pinned
		{
			get { return m_pinned; }
		}

		public void TogglePinned(bool pinned)
		{
			m_pinned = pinned;
		}

		/// <summary>
		/// Places the window in the middle of its parent.
		/// </summary>
		public void CenterWindow()
		{
			RectTransform window = (RectTransform)transform;
			RectTransform parent = window.parent as RectTransform;
			Vector2 center = parent != null ? (parent.rect.min + parent.rect.max) * 0.5f : Vector2.zero;
			Vector2 offset = (window.rect.min + window.rect.max) * 0.5f;
			window.localPosition = new Vector3(center.x - offset.x, center.y - offset.y, window.localPosition.z);
		}

		/// <summary>
		/// Puts the window in front of the other windows.
		/// </summary>
		public void BringToFocus()
		{
			transform.SetAsLastSibling();
		}

		/// <summary>
		/// With true the blocker behind the window covers everything else until it closes.
		/// </summary>
		public void ForceAttention(bool force)
		{
			m_blocker.SetActive(force);
		}

		void Hide()
		{
			ForceAttention(false);
			gameObject.SetActive(false);
		}
	}
}
