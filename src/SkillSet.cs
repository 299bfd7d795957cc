/*
 * Holds six integer skill values plus a preferred skill, readable by enum or by exact lowercase
 * name. Static helpers map a raw value onto four tiers using the trainee, adept and master
 * thresholds from GameSettings. GetLevelRange does the reverse, turning a tier name into an
 * inclusive value range. MaxSkillValue and MaxSkillType skip breeding, while TotalSkillValue
 * counts it.
 */
using System;
using UnityEngine;

[Serializable]
public class SkillSet
{
	public SkillSet()
	{
	}

	/// <summary>
	/// Copies every field, including the preferred skill, so later edits to either instance leave
	/// the other unchanged.
	/// </summary>
	public SkillSet(SkillSet original)
	{
		construction = original.construction;
		breeding = original.breeding;
		healing = original.healing;
		farming = original.farming;
		research = original.research;
		crafting = original.crafting;
		preferedSkill = original.preferedSkill;
	}

	public int construction;

	public int breeding;

	public int healing;

	public int farming;

	public int research;

	public int crafting;

	public SkillType preferedSkill;

	public string Output()
	{
		// Omits the preferred skill and puts farming last.
		return "Con:" + construction + " Breed:" + breeding + " Heal:" + healing + " Res:" + research + " Craf:" + crafting + " Farm:" + farming;
	}

	public static string GetLevelName(int skill)
	{
		// Each check is strict less-than, so a value equal to a threshold already belongs to the
		// higher tier: if traineeSkillLevel were 10, skill 10 gives Trainee and 9 gives Untrained.
		if (skill < GameSettings.traineeSkillLevel)
		{
			return Utils.Localize("Level_Untrained");
		}
		if (skill < GameSettings.adeptSkillLevel)
		{
			return Utils.Localize("Level_Trainee");
		}
		if (skill < GameSettings.masterSkillLevel)
		{
			return Utils.Localize("Level_Adept");
		}
		return Utils.Localize("Level_Master");
	}

	public static int GetLevelNumber(int skill)
	{
		if (skill < GameSettings.traineeSkillLevel)
		{
			return 0;
		}
		if (skill < GameSettings.adeptSkillLevel)
		{
			return 1;
		}
		if (skill < GameSettings.masterSkillLevel)
		{
			return 2;
		}
		return 3;
	}

	public static void GetLevelRange(string skill, ref int min, ref int max)
	{
		// Matching is case-insensitive; any other name returns without touching min or max, so
		// callers keep what they passed in.
		string level = skill.ToLower();
		if (level != null)
		{
			if (level == "untrained")
			{
				min = 0;
				// Bounds are inclusive, so each max sits one below the next threshold and the
				// tiers never overlap.
				max = GameSettings.traineeSkillLevel - 1;
				return;
			}
			if (level == "trainee")
			{
				min = GameSettings.traineeSkillLevel;
				max = GameSettings.adeptSkillLevel - 1;
				return;
			}
			if (level == "adept")
			{
				min = GameSettings.adeptSkillLevel;
				max = GameSettings.masterSkillLevel - 1;
				return;
			}
			if (!(level == "master"))
			{
				return;
			}
			min = GameSettings.masterSkillLevel;
			// Master has no higher threshold, so its upper bound is fixed at 100.
			max = 100;
		}
	}

	public int PrefferedSkillValue()
	{
		return this[preferedSkill];
	}

	public int MaxSkillValue()
	{
		// Breeding is left out, so it never raises the result.
		return Mathf.Max(new int[]
		{
			construction,
			healing,
			farming,
			research,
			crafting
		});
	}

	public SkillType MaxSkillType()
	{
		// Starting from none and zero means only strictly positive values win; all five at zero
		// gives none. Strict greater-than keeps the earlier skill on ties, in the order
		// construction, healing, farming, research, crafting.
		SkillType result = SkillType.none;
		int maxValue = 0;
		if (construction > maxValue)
		{
			maxValue = construction;
			result = SkillType.construction;
		}
		if (healing > maxValue)
		{
			maxValue = healing;
			result = SkillType.healing;
		}
		if (farming > maxValue)
		{
			maxValue = farming;
			result = SkillType.farming;
		}
		if (research > maxValue)
		{
			maxValue = research;
			result = SkillType.research;
		}
		if (crafting > maxValue)
		{
			maxValue = crafting;
			result = SkillType.crafting;
		}
		return result;
	}

	public int TotalSkillValue()
	{
		return construction + breeding + healing + farming + research + crafting;
	}

	public int this[SkillType type]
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
			// Values without a field, such as none, read as 0, and writes to them are ignored.
			default:
				return 0;
			}
		}
		set
		{
			switch (type)
			{
			case SkillType.breeding:
				breeding = value;
				break;
			case SkillType.construction:
				construction = value;
				break;
			case SkillType.farming:
				farming = value;
				break;
			case SkillType.healing:
				healing = value;
				break;
			case SkillType.research:
				research = value;
				break;
			case SkillType.crafting:
				crafting = value;
				break;
			}
		}
	}

	public int this[string type]
	{
		get
		{
			// Names are compared case-sensitively, unlike GetLevelRange; an unmatched or null name
			// is logged and reads as 0.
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
			return 0;
		}
		set
		{
			if (type != null)
			{
				if (type == "breeding")
				{
					breeding = value;
					return;
				}
				if (type == "construction")
				{
					construction = value;
					return;
				}
				if (type == "farming")
				{
					farming = value;
					return;
				}
				if (type == "healing")
				{
					healing = value;
					return;
				}
				if (type == "research")
				{
					research = value;
					return;
				}
				if (type == "crafting")
				{
					crafting = value;
					return;
				}
			}
			// An unmatched or null name only logs and changes no field.
			DebugTool.Log("<color=red>\"" + type + "\" is not a valid skillset!", null);
		}
	}
}
