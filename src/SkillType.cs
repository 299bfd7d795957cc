/// <summary>
/// The villager skills; none marks no skill.
/// </summary>
public enum SkillType
{
	none,
	construction,
	breeding,
	healing,
	farming,
	research,
	crafting
}
