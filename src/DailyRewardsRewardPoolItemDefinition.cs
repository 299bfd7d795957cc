/// <summary>
/// One daily-rewards pool entry: an item identifier with an integer amount.
/// </summary>
[System.Serializable]
public class DailyRewardsRewardPoolItemDefinition
{
    public string id;
    public int amount;
}
