using System;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the game's bridge to the Swrve remote-configuration service, which is not here:
/// every resource group keeps its default values, as when no remote values arrive.
/// </summary>
public class GameSwrveBridge : Service<GameSwrveBridge>
{
	/// <summary>
	/// How an ad pays towards research: the old style, or the research cost divided by the
	/// divisor of the research level.
	/// </summary>
	[Serializable]
	public class TechAdResources
	{
		public bool useOldStyle = true;
		public float level1 = 1f;
		public float level2 = 1f;
		public float level3 = 1f;
		public float level4 = 1f;
		public float level5 = 1f;
	}

	/// <summary>
	/// Remote values for one ad campaign; a negative number or a null collection means not set.
	/// </summary>
	[Serializable]
	public class CampaignResources
	{
		public int dailyFrequency = -1;
		public int sessionFrequency = -1;
		public float timeBefore = -1f;
		public float timeBetween = -1f;
		public float timeBetweenAny = -1f;
		public int disableForPayingUsers = -1;
		public int disableForNonpayingUsers = -1;
		public Dictionary<string, float> rewards;
		public Dictionary<string, int> events;
		public string groupId = string.Empty;
		public float groupTime = -1f;
		public float groupWeight = -1f;
	}

	/// <summary>
	/// Remote caps for rewarded videos and interstitials; a negative number means not set.
	/// </summary>
	[Serializable]
	public class AdControlResources
	{
		public int maxRewardedVideoDailyFrequency = -1;
		public int maxRewardedVideoSessionFrequency = -1;
		public int maxStaticInterstitialsDailyFrequency = -1;
		public int maxStaticInterstitialsSessionFrequency = -1;
	}

	public static TechAdResources techAdRes = new TechAdResources();
}
