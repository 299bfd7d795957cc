/// <summary>
/// Fixed rules of the simulation: skill thresholds, game time against real time, villager likes
/// and the starting amounts of island objects.
/// </summary>
public static class GameSettings
{
	public static readonly int traineeSkillLevel = 20;
	public static readonly int adeptSkillLevel = 50;
	public static readonly int masterSkillLevel = 80;

	public static readonly float gameYearToRealSeconds = 3600f;
	public static readonly float realSecondsToGameYear = 1f / gameYearToRealSeconds;
	public static readonly int ageSlices = 12;

	public static readonly int chanceOfFirstLike = 50;
	public static readonly int chanceOfSecondLike = 30;

	public static readonly int coconutStartingAmount = 3;
}
