using System;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;

/// <summary>
/// The plays of each ad campaign, checked against the campaign's rules and the ad control's caps
/// per session and day, and the campaign groups. Kept as one entry of the game save; the plays of
/// this session are not saved.
/// </summary>
public class AdCampaignsSave
{
	const string SaveKey = "adCampaigns";

	public class CampaignPlays
	{
		public string id;
		public DateTime day;
		public int today;
		public DateTime last;
	}

	public List<CampaignPlays> campaigns = new List<CampaignPlays>();
	public List<AdGroupSave> groups = new List<AdGroupSave>();

	Dictionary<string, SaveValue> m_data;
	Dictionary<string, int> m_session = new Dictionary<string, int>();
	DateTime m_sessionStart = GameSystem.GetRealServerDateTime();

	/// <summary>
	/// Reads the plays from the game save's entries, and later writes them back there.
	/// </summary>
	public void Load(Dictionary<string, SaveValue> data)
	{
		m_data = data;
		SaveValue value;
		if (data.TryGetValue(SaveKey, out value) && !string.IsNullOrEmpty(value.StringValue))
		{
			AdCampaignsSave saved = JsonConvert.DeserializeObject<AdCampaignsSave>(value.StringValue);
			campaigns = saved.campaigns;
			groups = saved.groups;
		}
	}

	void Store()
	{
		if (m_data == null)
		{
			return;
		}
		m_data[SaveKey] = new SaveValue(JsonConvert.SerializeObject(this), true, false);
	}

	CampaignPlays Plays(string id)
	{
		CampaignPlays plays = campaigns.Find(c => c.id == id);
		if (plays == null)
		{
			plays = new CampaignPlays();
			plays.id = id;
			campaigns.Add(plays);
		}
		return plays;
	}

	int Today(string id)
	{
		CampaignPlays plays = Plays(id);
		return plays.day == GameSystem.GetRealServerDateTime().Date ? plays.today : 0;
	}

	int Session(string id)
	{
		int count;
		return m_session.TryGetValue(id, out count) ? count : 0;
	}

	/// <summary>
	/// The plays of every campaign of this ad type, today or in this session.
	/// </summary>
	int OfType(string adType, Func<string, int> count)
	{
		int total = 0;
		foreach (AdCampaignDefinition def in VeltaliaAdSystem.AdCampaignDefinitions)
		{
			total += def.adType == adType ? count(def.id) : 0;
		}
		return total;
	}

	/// <summary>
	/// A cap of -1 is unset; 0 allows none.
	/// </summary>
	static bool Reached(int cap, int count)
	{
		return cap >= 0 && count >= cap;
	}

	public VeltaliaAdSystem.CanPlayResult CanPlay(string id)
	{
		AdCampaignDefinition def = VeltaliaAdSystem.GetAdCampaignDefinitionByID(id);
		if (def == null)
		{
			return VeltaliaAdSystem.CanPlayResult.No;
		}
		bool paying = GameSave.IAPs.Count > 0;
		DateTime now = GameSystem.GetRealServerDateTime();
		DateTime lastAny = campaigns.Count > 0 ? campaigns.ConvertAll(c => c.last).Max() : DateTime.MinValue;
		if ((paying && def.disableForPayingUsers) || (!paying && def.disableForNonpayingUsers)
			|| Reached(def.maxPerSession, Session(id)) || Reached(def.maxPerDay, Today(id))
			|| (now - Plays(id).last).TotalSeconds < def.minTimeBetweenPlays
			|| (now - lastAny).TotalSeconds < def.minTimeBetweenAnyPlays
			|| (now - m_sessionStart).TotalSeconds < def.minSecondsBeforePlay
			|| GameSave.TimeSinceInstall.TotalDays < def.minDaysBeforePlay)
		{
			return VeltaliaAdSystem.CanPlayResult.No;
		}
		AdControlDefinition control = VeltaliaAdSystem.AdControl;
		if (def.adType == "rewarded video")
		{
			if (Reached(control.maxVideoPerDay, OfType(def.adType, Today))) return VeltaliaAdSystem.CanPlayResult.MaxVideoPerDayReached;
			if (Reached(control.maxVideoPerSession, OfType(def.adType, Session))) return VeltaliaAdSystem.CanPlayResult.MaxVideoPerSessionReached;
		}
		else if (def.adType == "interstitial")
		{
			if (Reached(control.maxInterstitialPerDay, OfType(def.adType, Today))) return VeltaliaAdSystem.CanPlayResult.MaxInterstitialPerDayReached;
			if (Reached(control.maxInterstitialPerSession, OfType(def.adType, Session))) return VeltaliaAdSystem.CanPlayResult.MaxInterstitialPerSessionReached;
		}
		return VeltaliaAdSystem.CanPlayResult.Yes;
	}

	public void Play(string id, Action<bool> adPlayed)
	{
		AdPop.ShowAd(id, false, Counted(id, adPlayed));
	}

	public void PlayPassive(string id, Action<bool> adPlayed)
	{
		AdPop.ShowAd(id, true, Counted(id, adPlayed));
	}

	/// <summary>
	/// The play counts once the game server has taken it.
	/// </summary>
	Action<bool> Counted(string id, Action<bool> adPlayed)
	{
		return played =>
		{
			if (played)
			{
				CampaignPlays plays = Plays(id);
				DateTime now = GameSystem.GetRealServerDateTime();
				plays.today = Today(id) + 1;
				plays.day = now.Date;
				plays.last = now;
				m_session[id] = Session(id) + 1;
				Store();
			}
			if (adPlayed != null) adPlayed(played);
		};
	}

	/// <summary>
	/// The group's campaign, picked anew by weight once the picked one's group time (seconds) is
	/// out; null for a group no campaign names.
	/// </summary>
	AdGroupSave Group(string id)
	{
		List<AdCampaignDefinition> members = VeltaliaAdSystem.AdCampaignDefinitions.FindAll(c => c.groupId == id);
		if (members.Count == 0)
		{
			return null;
		}
		AdGroupSave group = groups.Find(g => g.id == id);
		if (group == null)
		{
			group = new AdGroupSave();
			group.id = id;
			groups.Add(group);
		}
		AdCampaignDefinition current = members.Find(c => c.id == group.campaign);
		DateTime now = GameSystem.GetRealServerDateTime();
		if (current == null || (now - group.time).TotalSeconds >= current.groupTime)
		{
			current = members.GetRandomWeighted(members.ConvertAll(c => c.groupWeight));
			group.campaign = current.id;
			group.time = now;
			Store();
			VeltaliaAdEvents.OnGroupCampaignUpdated(id, group.campaign);
		}
		return group;
	}

	public VeltaliaAdSystem.CanPlayResult CanPlayGroup(string id)
	{
		AdGroupSave group = Group(id);
		return group == null ? VeltaliaAdSystem.CanPlayResult.No : CanPlay(group.campaign);
	}

	public void PlayGroup(string id, Action<bool> adPlayed)
	{
		AdGroupSave group = Group(id);
		if (group != null)
		{
			Play(group.campaign, adPlayed);
		}
	}
}
