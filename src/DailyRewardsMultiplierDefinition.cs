/// <summary>
/// Serializable pairing of a day number with a float reward multiplier.
/// </summary>
[System.Serializable]
public class DailyRewardsMultiplierDefinition
{
    public int day;
    public float multiplier;
}
