using System;
using System.Collections.Generic;

/// <summary>
/// The daily rewards calendar, one item a day from day 0, with the check-in multipliers and the
/// reward pools that items and wheel slices draw from.
/// </summary>
[Serializable]
public class DailyRewardsDefinition
{
	public List<DailyRewardsItemDefinition> Items = new List<DailyRewardsItemDefinition>();

	public List<DailyRewardsMultiplierDefinition> Multipliers = new List<DailyRewardsMultiplierDefinition>();

	public List<DailyRewardsRewardPoolDefinition> RewardPools = new List<DailyRewardsRewardPoolDefinition>();

	public DailyRewardsRewardPoolDefinition GetRewardPool(string id)
	{
		return RewardPools.Find(x => x.id == id);
	}

	public int GetNumDays()
	{
		return Items.Count;
	}
}
