/*
 * Defines serializable data for tutorials: a definition with gating lists, trigger settings and
 * ordered step definitions, plus a per-tutorial save record. Save records order by id, against
 * another record or a bare id string, and hold their list position through SetIndex.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Tutorial
{
	[Serializable]
	public class TutorialStepDefinition
	{
		public string type = string.Empty;

		public string highlight = string.Empty;

		public List<string> target = new List<string>();

		public string action = string.Empty;

		public string speaker = string.Empty;

		public List<string> haltOnStates = new List<string>();

		public bool lockInput;

		public bool forceInput;

		public bool forceUI;

		public bool lockMap;

		public string cameraTarget = string.Empty;

		public float cameraZoomTarget = -1f;

		public string complete = string.Empty;

		public bool save;
	}

	[Serializable]
	public class TutorialDefinition
	{
		public string id = string.Empty;

		public bool forcedInteraction = true;

		public List<string> flagInclude = new List<string>();

		public List<string> flagExclude = new List<string>();

		public List<string> allowedStates = new List<string>();

		public List<string> haltOnStates = new List<string>();

		public List<string> tutorialRequired = new List<string>();

		public List<string> tutorialIgnored = new List<string>();

		public string triggerType = string.Empty;

		public string triggerFrom = string.Empty;

		public List<string> autoCompleteTrigger = new List<string>();

		public List<TutorialStepDefinition> steps = new List<TutorialStepDefinition>();
	}

	[Serializable]
	public class TutorialSave : IComparable<TutorialSave>, IComparable<string>, ISaveObjectListObject
	{
		public string id = string.Empty;

		public int step;

		public bool active;

		public bool done;

		/// <summary>
		/// Stays -1 until SetIndex assigns a position; this field, not index, is what gets
		/// serialized.
		/// </summary>
		public int listIndex = -1;

		/// <summary>
		/// JsonIgnore keeps the position from being written twice, since index only mirrors
		/// listIndex.
		/// </summary>
		[JsonIgnore]
		public int index => listIndex;

		public void SetIndex(int index)
		{
			listIndex = index;
		}

		public int CompareTo(TutorialSave other)
		{
			// A null other sorts before this record.
			if (other == null)
			{
				return 1;
			}
			// string.CompareTo is culture-sensitive, and throws if this record's id is null.
			return id.CompareTo(other.id);
		}

		public int CompareTo(string other)
		{
			// Uses the same id ordering as the record overload, so a record and a bare id compare
			// consistently.
			return id.CompareTo(other);
		}
	}
}
