/*
 * Serializable daily-rewards pool: an identifier and its item entries, where the list starts empty
 * rather than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class DailyRewardsRewardPoolDefinition
{
    public string id;
    public List<DailyRewardsRewardPoolItemDefinition> items = new List<DailyRewardsRewardPoolItemDefinition>();
}
