using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The base of the ad networks that the ad system sorts, caches through and plays through. A
/// network that has no ad for a request leaves itself out ("network_failure") and hands the
/// request on, so the next network in order gets it; the ad system reports the failure once every
/// network is used up.
/// </summary>
public class VeltaliaBaseAdNetwork : MonoBehaviour
{
	public string myId;
	public string myName;
	public bool manualInit;
	public bool canCacheFromPlay;

	protected AdNetworkDefinition definition;

	Dictionary<string, Dictionary<string, object>> cached = new Dictionary<string, Dictionary<string, object>>();
	List<Dictionary<string, object>> played = new List<Dictionary<string, object>>();

	public void LoadFromDef(AdNetworkDefinition def, AdNetworkSecretsDefinition secrets)
	{
		definition = def;
		myId = def.id;
		myName = def.name;
		manualInit = def.manualInit;
		canCacheFromPlay = def.canCacheFromPlay;
	}

	/// <summary>
	/// Whether the network gets an ad of this type from its service.
	/// </summary>
	protected virtual bool AdAvailable(string adType)
	{
		return false;
	}

	public bool Can(string adType)
	{
		return definition.validAdTypes != null && definition.validAdTypes.Contains(adType);
	}

	/// <summary>
	/// Safe while the network's plays in the last hour and day are under its caps (0 is no cap).
	/// </summary>
	public bool SafeToCache()
	{
		return PlayedSince(1) < Cap(definition.maxPerHour) && PlayedSince(24) < Cap(definition.maxPerDay);
	}

	static int Cap(int max)
	{
		return max > 0 ? max : int.MaxValue;
	}

	int PlayedSince(int hours)
	{
		DateTime since = DateTime.UtcNow.AddHours(-hours);
		return played.FindAll(p => DateTime.FromBinary(long.Parse((string)p["played_timestamp"])) > since).Count;
	}

	public bool AdCached(string campaign, Dictionary<string, object> extra)
	{
		return cached.ContainsKey(campaign);
	}

	/// <summary>
	/// The extra of the latest play whose entries hold every entry of match, or null.
	/// </summary>
	public Dictionary<string, object> GetLatestPlayedExtra(Dictionary<string, object> match)
	{
		for (int i = played.Count - 1; i >= 0; i--)
		{
			bool all = true;
			foreach (KeyValuePair<string, object> pair in match)
			{
				all &= played[i].ContainsKey(pair.Key) && Equals(played[i][pair.Key], pair.Value);
			}
			if (all)
			{
				return played[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Fetches an ad for the campaign of extra; with then "play" it plays once fetched.
	/// </summary>
	public void Cache(string adType, Dictionary<string, object> extra, string then = null)
	{
		if (then == "play")
		{
			Play(adType, extra);
			return;
		}
		string campaign = extra["campaign_id"] as string;
		Dictionary<string, object> ad = Tag(adType, extra);
		if (!AdAvailable(adType))
		{
			HandOn(campaign, ad, false);
		}
		else
		{
			cached[campaign] = ad;
			VeltaliaAdEvents.OnCanShowAdResponse(campaign, true, ad);
		}
	}

	/// <summary>
	/// Plays the ad of the campaign of extra, cached or not, then reports it played and closed.
	/// </summary>
	public void Play(string adType, Dictionary<string, object> extra)
	{
		string campaign = extra["campaign_id"] as string;
		Dictionary<string, object> ad = Tag(adType, extra);
		bool wasCached = cached.Remove(campaign);
		if (!wasCached && !AdAvailable(adType))
		{
			HandOn(campaign, ad, true);
			return;
		}
		ad["played_timestamp"] = DateTime.UtcNow.ToBinary().ToString();
		played.Add(ad);
		Dictionary<string, float> rewards = JsonConvert.DeserializeObject<Dictionary<string, float>>(ad["rewards"] as string);
		VeltaliaAdEvents.OnAdPlayedResponse(campaign, true, rewards, ad);
		VeltaliaAdEvents.OnAdDismissed(campaign, ad);
	}

	Dictionary<string, object> Tag(string adType, Dictionary<string, object> extra)
	{
		Dictionary<string, object> ad = new Dictionary<string, object>(extra);
		ad["network"] = myName;
		ad["type"] = adType;
		return ad;
	}

	void HandOn(string campaign, Dictionary<string, object> ad, bool play)
	{
		List<string> failed = ad.ContainsKey("network_failure") ? new List<string>((List<string>)ad["network_failure"]) : new List<string>();
		failed.Add(myName);
		ad["network_failure"] = failed;
		if (play)
		{
			VeltaliaAdEvents.OnPlayAdRequest(campaign, ad);
		}
		else
		{
			VeltaliaAdEvents.OnCanShowAdRequest(campaign, ad);
		}
	}
}
