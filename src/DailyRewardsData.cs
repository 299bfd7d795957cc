/*
 * Saved daily-rewards progress: calendar day, last collection time, check-in count and both
 * special rewards' states.
 */
using System;

public class DailyRewardsData
{
	public enum SpecialDayState
	{
		Display,
		Acquired,
		Hide
	}

	public int Day;

	public DateTime TimeLastCollected;

	public int NumCheckIns;

	public DailyRewardsData.SpecialDayState NecklaceState;

	public DailyRewardsData.SpecialDayState TotemState;
}
