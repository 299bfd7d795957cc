/// <summary>
/// Holds the per-session and per-day caps for rewarded videos and static interstitials, plus a
/// disable-all flag. SetResources copies each cap from the resource only when its value is 0 or
/// more, so a resource value of 0 takes effect and a negative one keeps the earlier value.
/// </summary>
public class AdControlDefinition {

	// Session iterators
	// -1 means not set.
	// 0 means disable completely.
	// >0 sets maximum session number.
	public bool	disableAll;

	public int	maxVideoPerSession = -1;
	public int	maxVideoPerDay = -1;
	public int	maxInterstitialPerSession = -1;
	public int	maxInterstitialPerDay = -1;


	public AdControlDefinition() { }


	public void SetResources(GameSwrveBridge.AdControlResources resource) {

		if (resource.maxRewardedVideoDailyFrequency >= 0) 				{ this.maxVideoPerDay = resource.maxRewardedVideoDailyFrequency; }
		if (resource.maxRewardedVideoSessionFrequency >= 0) 			{ this.maxVideoPerSession = resource.maxRewardedVideoSessionFrequency; }
		if (resource.maxStaticInterstitialsDailyFrequency >= 0) 		{ this.maxInterstitialPerDay = resource.maxStaticInterstitialsDailyFrequency; }
		if (resource.maxStaticInterstitialsSessionFrequency >= 0) 		{ this.maxInterstitialPerSession = resource.maxStaticInterstitialsSessionFrequency; }

	}

}
