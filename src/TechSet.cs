/*
 * Holds one list of integer tech requirements per skill, indexed by skill level.
 * GetRequiredTechForSkillLevel picks the list for a skill and clamps the level into its bounds.
 * The indexers return the stored lists themselves, so changes made through them alter this set.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class TechSet
{
	public int GetRequiredTechForSkillLevel(SkillType skill, int level)
	{
		switch (skill)
		{
		case SkillType.research:
			// Out-of-range levels use the nearest end: with research [0, 5, 12], level 7 reads
			// index 2, giving 12, and level -1 reads index 0. Each list needs at least one entry.
			return research[Mathf.Clamp(level, 0, research.Count - 1)];
		case SkillType.breeding:
			return breeding[Mathf.Clamp(level, 0, breeding.Count - 1)];
		case SkillType.farming:
			return farming[Mathf.Clamp(level, 0, farming.Count - 1)];
		case SkillType.healing:
			return healing[Mathf.Clamp(level, 0, healing.Count - 1)];
		case SkillType.construction:
			return construction[Mathf.Clamp(level, 0, construction.Count - 1)];
		case SkillType.crafting:
			return crafting[Mathf.Clamp(level, 0, crafting.Count - 1)];
		default:
			return 0;
		}
	}

	public List<int> this[SkillType type]
	{
		get
		{
			switch (type)
			{
			case SkillType.breeding:
				return breeding;
			case SkillType.construction:
				return construction;
			case SkillType.farming:
				return farming;
			case SkillType.healing:
				return healing;
			case SkillType.research:
				return research;
			case SkillType.crafting:
				return crafting;
			default:
				// This is a fresh empty list, so anything added to it is discarded.
				return new List<int>();
			}
		}
	}

	public List<int> this[string type]
	{
		get
		{
			if (type != null)
			{
				if (type == "breeding")
				{
					return breeding;
				}
				if (type == "construction")
				{
					return construction;
				}
				if (type == "farming")
				{
					return farming;
				}
				if (type == "healing")
				{
					return healing;
				}
				if (type == "research")
				{
					return research;
				}
				if (type == "crafting")
				{
					return crafting;
				}
			}
			DebugTool.Log("<color=red>\"" + type + "\" is not a valid skillset!", null);
			return new List<int>();
		}
	}

	/// <summary>
	/// Capacity 1 only preallocates; each list starts with no entries.
	/// </summary>
	public List<int> research = new List<int>(1);

	public List<int> breeding = new List<int>(1);

	public List<int> farming = new List<int>(1);

	public List<int> healing = new List<int>(1);

	public List<int> construction = new List<int>(1);

	public List<int> crafting = new List<int>(1);
}
