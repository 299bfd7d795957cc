using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The village's research: each skill's research level and the tech points its next level costs.
/// Raising a level spends them.
/// </summary>
public class TechMenu : MenuBase
{
	/// <summary>
	/// One level text and one cost text per skill, in SkillType order from construction.
	/// </summary>
	[SerializeField]
	private Text[] levelTexts;
	[SerializeField]
	private Text[] costTexts;

	public override void Showing(object[] parameters)
	{
		UpdateTexts();
	}

	private void UpdateTexts()
	{
		for (int a = 0; a < levelTexts.Length; a++)
		{
			SkillType skill = (SkillType)(a + 1);
			int level = GameSave.GetResearchState(skill);
			levelTexts[a].text = level.ToString();
			costTexts[a].text = TechHolder.GetTechCost(skill, level).ToString();
		}
	}

	/// <summary>
	/// Raises the research level of the skill (a SkillType value) if its tech points can be spent.
	/// </summary>
	public void RaiseLevel(int skillType)
	{
		SkillType skill = (SkillType)skillType;
		int level = GameSave.GetResearchState(skill);
		if (GameSave.UseCurrency("TP", TechHolder.GetTechCost(skill, level), "tech_" + skill, gameObject))
		{
			GameSave.SetResearchState(skill, level + 1);
			EventManager.Game.OnTechLevelUpgraded(skill);
			UpdateTexts();
		}
	}
}
