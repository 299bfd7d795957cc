/// <summary>
/// The tech points that raising a skill's research level costs, from the build's definitions.
/// </summary>
public static class TechHolder
{
	/// <summary>
	/// The cost of the next level of the skill, at its current research level.
	/// </summary>
	public static int GetTechCost(SkillType skill, int level)
	{
		return DataStorage.MainControl.TechCosts.GetRequiredTechForSkillLevel(skill, level);
	}
}
