using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup of what was won: the lavastone, tech points and food gained, each shown only when
/// some was gained.
/// </summary>
public class RewardMenu : MenuBase
{
	[SerializeField]
	private Text m_lsAmount;

	[SerializeField]
	private Text m_tpAmount;

	[SerializeField]
	private Text m_fdAmount;

	[SerializeField]
	private Text m_source;

	/// <summary>
	/// Shows the reward; fromAd says it came from watching an ad. Without priority it waits behind
	/// the menus already asked for.
	/// </summary>
	public static void ShowReward(bool fromAd, int ls, int tp, int fd, bool priority = true)
	{
		MenuController.Show("RewardMenu", new object[] { fromAd, ls, tp, fd }, priority);
	}

	public override void Showing(object[] parameters)
	{
		base.Showing(parameters);
		m_source.text = (bool)parameters[0] ? "rewardAd" : "reward";
		SetAmount(m_lsAmount, (int)parameters[1]);
		SetAmount(m_tpAmount, (int)parameters[2]);
		SetAmount(m_fdAmount, (int)parameters[3]);
	}

	private void SetAmount(Text label, int amount)
	{
		label.gameObject.SetActive(amount > 0);
		label.text = amount.ToString();
	}
}
