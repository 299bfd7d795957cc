using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tutorial
{
	/// <summary>
	/// Marks an object as a target of the running tutorials, one entry per tutorial. A touch on it
	/// is handed to each tutorial whose step forces input on it. A proxy, the copy the controller
	/// lays over a locked target for the player to press, names the original as its source and
	/// passes its touches on to it.
	/// </summary>
	public class TutorialTarget : MonoBehaviour, IPointerClickHandler
	{
		private class Entry
		{
			public string tutorial;
			public string id;
			public bool forcedInput;
		}

		private readonly List<Entry> m_entries = new List<Entry>();
		private TutorialController m_controller;
		private GameObject m_source;
		private bool m_isProxy;

		/// <summary>
		/// The object the tutorial targets: the original for a proxy, else this object.
		/// </summary>
		public GameObject SourceObject
		{
			get { return m_isProxy ? m_source : gameObject; }
		}

		/// <summary>
		/// A tutorial targets this object again under a new step; its earlier entry is replaced.
		/// </summary>
		public void Setup(string tutorial, string id, string secondary, string highlight, bool forcedInput, TutorialController controller, GameObject source, bool forceUI, bool isProxy)
		{
			m_controller = controller;
			m_source = source;
			m_isProxy = isProxy;

			Entry entry = m_entries.Find(x => x.tutorial == tutorial);
			if (entry == null)
			{
				entry = new Entry();
				entry.tutorial = tutorial;
				m_entries.Add(entry);
			}
			entry.id = id;
			entry.forcedInput = forcedInput;
		}

		/// <summary>
		/// Once no tutorial targets it, the object is let go.
		/// </summary>
		public void ReleaseTutorial(string tutorial)
		{
			m_entries.RemoveAll(x => x.tutorial == tutorial);
			if (m_entries.Count == 0)
			{
				Destroy(this);
			}
		}

		/// <summary>
		/// A proxy hands its touch to its original.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			TutorialTarget touched = m_isProxy && m_source != null ? m_source.GetComponent<TutorialTarget>() : this;
			if (touched != null)
			{
				touched.HandleTouch();
			}
		}

		private void HandleTouch()
		{
			foreach (Entry entry in m_entries.ToArray())
			{
				if (!entry.forcedInput)
				{
					continue;
				}
				TutorialInstance tutorial = TutorialController.GetTutorialInstance(entry.tutorial);
				if (tutorial != null)
				{
					tutorial.HandleTargetTouched(entry.id);
				}
			}
		}

		private void OnDestroy()
		{
			if (m_controller != null)
			{
				m_controller.RemoveTarget(this);
			}
		}
	}
}
