/// <summary>
/// Fixed rules of the simulation: skill thresholds, game time against real time, pregnancy,
/// villager likes, the starting amounts of island objects and the village's size.
/// </summary>
public static class GameSettings
{
	public static readonly int traineeSkillLevel = 20;
	public static readonly int adeptSkillLevel = 50;
	public static readonly int masterSkillLevel = 80;

	public static readonly float gameYearToRealSeconds = 3600f;
	public static readonly float realSecondsToGameYear = 1f / gameYearToRealSeconds;
	public static readonly int ageSlices = 12;
	public static readonly float pregnancyYears = 0.75f;

	public static readonly int chanceOfFirstLike = 50;
	public static readonly int chanceOfSecondLike = 30;

	public static readonly int coconutStartingAmount = 3;

	/// <summary>
	/// The villagers a village holds at first, and the room each repaired hut adds.
	/// </summary>
	public static readonly int baseVillageSize = 4;
	public static readonly int hutVillageSize = 4;
}
