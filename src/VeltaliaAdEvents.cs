/*
 * Relays ad lifecycle messages between the ad system and the rest of the game through static
 * events. Each OnX method first logs its arguments when VeltaliaAdSystem.DebugLogs is on, then
 * raises the matching event only if it has subscribers. The request events (CanShowAdRequest,
 * PlayAdRequest) are handled by VeltaliaAdSystem, which answers through the response events. Every
 * method that carries an extra dictionary writes the id into it under "campaign_id" before
 * raising.
 */
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;

public class VeltaliaAdEvents : MonoBehaviour
{
	/// <summary>
	/// Each delegate name spells out its parameter types in order; for example
	/// StringStringObjectDictionaryDelegate takes a string id and a Dictionary&lt;string,
	/// object&gt;, and several events share it.
	/// </summary>
	public delegate void BoolListStringDelegate(bool initialized, List<string> activated_networks);
	public delegate void VoidDelegate();
	public delegate void StringListStringDelegate(string network, List<string> ids);
	public delegate void StringDelegate(string network);
	public delegate void StringBoolStringObjectDictionaryDelegate(string id, bool ad_available, Dictionary<string, object> extra);
	public delegate void StringStringObjectDictionaryDelegate(string id, Dictionary<string, object> extra);
	public delegate void StringBoolStringFloatDictionaryStringObjectDictionaryDelegate(string id, bool played_successfully, Dictionary<string, float> rewards, Dictionary<string, object> extra);
	public delegate void StringStringStringObjectDictionaryDelegate(string id, string response, Dictionary<string, object> extra);
	public delegate void StringStringDelegate(string group, string campaign);

	/// <summary>
	/// The events are static, so subscribers need no instance, and C# only lets this class raise
	/// them, which it does through the OnX methods.
	/// </summary>
	public static event BoolListStringDelegate Initialized;
	public static event VoidDelegate Terminated;
	public static event StringListStringDelegate ManualNetworkInitialize;
	public static event StringDelegate NetworkInitialized;
	public static event StringBoolStringObjectDictionaryDelegate CanShowAdResponse;
	/// <summary>
	/// VeltaliaAdSystem subscribes its canShowAdRequest and playAdRequest handlers to these two in
	/// OnEnable and removes them in OnDisable.
	/// </summary>
	public static event StringStringObjectDictionaryDelegate CanShowAdRequest;
	public static event StringStringObjectDictionaryDelegate PlayAdRequest;
	public static event StringBoolStringFloatDictionaryStringObjectDictionaryDelegate AdPlayedResponse;
	public static event StringStringObjectDictionaryDelegate AdDismissed;
	public static event StringStringStringObjectDictionaryDelegate AdFailedResponse;
	public static event StringStringDelegate GroupCampaignUpdated;

	public static void OnInitialize(bool initialized, List<string> activated_networks)
	{
		// The network list is joined for the log only when logging is on.
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnInitialize(activated_networks:\"{0}\")", string.Join(", ", activated_networks.ToArray()))); 
		// Raising an event that has no subscribers would throw, hence the null check; every method
		// below repeats it.
		if(Initialized != null) Initialized(initialized, activated_networks);
	}

	public static void OnTerminated()
	{
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log("<color=#C4F400>GAS</color>:OnTerminated()");
		if(Terminated != null) Terminated();
	}

	public static void OnManualNetworkInitialize(string network, List<string> campaigns)
	{
		// Campaigns are written to the log as a JSON array.
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnManualNetworkInitialize(network:\"{0}\", campaigns: \"{1}\")", network, JsonConvert.SerializeObject(campaigns))); 
		if(ManualNetworkInitialize != null) ManualNetworkInitialize(network, campaigns);
	}
	public static void OnNetworkInitialized(string network)
	{
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnNetworkInitialized(network:\"{0}\")", network)); 
		if(NetworkInitialized != null) NetworkInitialized(network);
	}


	public static void OnCanShowAdResponse(string id, bool ad_available, Dictionary<string, object> extra)
	{
		// The extras are logged before campaign_id is stamped, so the log shows the dictionary as
		// the caller passed it.
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnCanShowAdResponse(id:\"{0}\", ad_available:{1}, ...)\nextras:\n{2}", id, ad_available, JsonConvert.SerializeObject(extra, Formatting.Indented))); 
		if(CanShowAdResponse != null)
		{
			// This writes into the caller's own dictionary, replacing any earlier value; for
			// example {"campaign_id":"old"} with id "c1" becomes {"campaign_id":"c1"}. It happens
			// only when there are subscribers, and extra must then be non-null.
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);

			CanShowAdResponse(id, ad_available, extra);
		}
	}
	
	public static void OnCanShowAdRequest(string id, Dictionary<string, object> extra)
	{
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnCanShowAdRequest(id:\"{0}\", ...)\nextras:\n{1}", id, JsonConvert.SerializeObject(extra, Formatting.Indented))); 
		if(CanShowAdRequest != null)
		{
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);

			CanShowAdRequest(id, extra);
		}

	}

	public static void OnPlayAdRequest(string id, Dictionary<string, object> extra)
	{
		// Same pattern as OnCanShowAdRequest: log, then stamp campaign_id and raise only when
		// subscribed.
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnPlayAdRequest(id:\"{0}\", ...)\nextras:\n{1}", id, JsonConvert.SerializeObject(extra, Formatting.Indented)));
		if(PlayAdRequest != null)
		{
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);

			PlayAdRequest(id, extra);
		}
	}

	public static void OnAdPlayedResponse(string id, bool played_successfully, Dictionary<string, float> rewards, Dictionary<string, object> extra)
	{
		// Rewards are logged as a single-line JSON object, and extras are logged indented.
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnAdPlayedResponse(id:\"{0}\", played_successfully:{1}, rewards:\"{2}\", ...)\nextras:\n{3}", id, played_successfully, JsonConvert.SerializeObject(rewards), JsonConvert.SerializeObject(extra, Formatting.Indented)));
		if(AdPlayedResponse != null) 
		{
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);

			AdPlayedResponse(id, played_successfully, rewards, extra);
		}
	}
		
	public static void OnAdDismissed(string id, Dictionary<string, object> extra)
	{
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnAdDismissed(id:\"{0}\", ...)\nextras:\n{1}", id, JsonConvert.SerializeObject(extra, Formatting.Indented)));
		if(AdDismissed != null) 
		{
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);

			AdDismissed(id, extra);
		}
	}

	public static void OnAdFailedResponse(string id, string response, Dictionary<string, object> extra)
	{
		// The failure text travels both as the response argument and, from VeltaliaAdSystem,
		// inside extra under "error".
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnAdFailedResponse(id:\"{0}\", response:\"{1}\", ...)\nextras:\n{2}", id, response, JsonConvert.SerializeObject(extra, Formatting.Indented)));
		if(AdFailedResponse != null)
		{
			if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = id;
			else extra.Add("campaign_id", id);
			AdFailedResponse(id, response, extra);
		}
	}


	/// <summary>
	/// Unlike the other relays, this one has no extras to stamp.
	/// </summary>
	public static void OnGroupCampaignUpdated(string group, string campaign)
	{
		if(VeltaliaAdSystem.DebugLogs) DebugTool.Log(string.Format("<color=#C4F400>GAS</color>:OnGroupCampaignUpdated(group:\"{0}\", campaign:\"{1}\")", group, campaign));
		if(GroupCampaignUpdated != null)
		{
			GroupCampaignUpdated(group, campaign);
		}
	}
}
