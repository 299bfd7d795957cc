/// <summary>
/// Serializable record of one day's reward: its day number, a reward type, a free-form string
/// parameter and a sprite name. Static and instance helpers turn the configuration string into the
/// RewardType enum and read the parameter back as an integer.
/// </summary>
[System.Serializable]
public class DailyRewardsItemDefinition
{
    public int day;
    public RewardType rewardType;
    public string parameter;
    public string sprite;

    /// <summary>
    /// Unknown strings are logged and fall back to Food. Special has no string here, so this method
    /// never returns it.
    /// </summary>
    public static RewardType RewardTypeFromString(string s)
    {
        switch (s)
        {
            case "techPoints":
                return RewardType.TechPoints;
            case "food":
                return RewardType.Food;
            case "craftItem":
                return RewardType.CraftItem;
            case "wheelSpin":
                return RewardType.WheelSpin;
            case "lavaStone":
                return RewardType.LavaStone;
            default:
                DebugTool.LogError("Unknown daily rewards type: " + s);
                return RewardType.Food;
        }
    }

    public enum RewardType
    {
        TechPoints,
        Food,
        CraftItem,
        WheelSpin,
        LavaStone,
        Special
    }

    /// <summary>
    /// Returns defaultValue when parameter is null or not an integer, e.g. "abc" gives -1. The
    /// explicit fallback is needed because a failed TryParse overwrites param with 0.
    /// </summary>
    public int GetParameterAsInt(int defaultValue = -1)
    {
        int param = defaultValue;
        if (int.TryParse(parameter, out param))
        {
            return param;
        }
        return defaultValue;
    }
}
