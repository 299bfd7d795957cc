/*
 * Owns the ad networks and campaign definitions and turns request events into calls on network
 * components. The first Initialize after load or destroy stores the definitions and runs
 * ForceStart. ForceStart builds a child object with a network component for each active definition
 * that matches the platform, hands it its secrets, and raises the Initialized event. Requests
 * arrive as VeltaliaAdEvents.CanShowAdRequest or PlayAdRequest and pass through the same steps:
 * campaign lookup, merging of the campaign's arguments into the extras, a cool-down check, network
 * filtering, and priority sorting. The static play and limit API is forwarded to the campaign save
 * object.
 */
using System;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;



/// <summary>
/// Single ad system object, found or created by Initialize on a GameObject named
/// "GasImplementation" (GlobalCreator makes it from its prefab). The definitions and settings are
/// static, and OnDestroy resets them.
/// </summary>
public class VeltaliaAdSystem : MonoBehaviour
{
	/// <summary>
	/// CanPlay and CanPlayGroup return this; PlayAd, PlayAdPassive and PlayGroup go on only on Yes
	/// unless forced, and No is also returned when there is no instance.
	/// </summary>
	public enum CanPlayResult
	{
		MaxInterstitialPerDayReached,
		MaxInterstitialPerSessionReached,
		MaxVideoPerDayReached,
		MaxVideoPerSessionReached,
		No,
		Yes
	}
	/// <summary>
	/// The lists are replaced whole by the first Initialize, searched linearly by id, and reset to
	/// empty by OnDestroy.
	/// </summary>
	static List<AdNetworkDefinition> def_networks = new List<AdNetworkDefinition>();
	static List<AdCampaignDefinition> def_campaigns = new List<AdCampaignDefinition>();

	static VeltaliaAdSystem _instance = null;
	/// <summary>
	/// Set on every Initialize; ForceStart pairs entries with network definitions by id and then
	/// clears the list.
	/// </summary>
	static List<AdNetworkSecretsDefinition> secrets_holder = null;
	/// <summary>
	/// _started is set once in ForceStart and gates both request handlers; _enabled follows
	/// OnEnable and OnDisable and is polled by cacheOnStart.
	/// </summary>
	bool _started = false;
	bool _enabled = false;
	/// <summary>
	/// Only the Initialize call that finds this false takes definitions and starts the system;
	/// later calls just update the settings, the secrets and the instance.
	/// </summary>
	static bool def_loaded = false;
	static bool _debug_log = false;
	static bool _amazon = false;
	static string _version = string.Empty;
	static string _userid = string.Empty;

	List<VeltaliaBaseAdNetwork> active_networks = new List<VeltaliaBaseAdNetwork>();

	AdCampaignsSave campaignSave = new AdCampaignsSave();
	AdControlDefinition adControl = new AdControlDefinition();

	public static List<VeltaliaBaseAdNetwork> ActiveNetworks
	{
		// Reads through _instance directly, so it is only usable after Initialize has set the
		// instance.
		get{return _instance.active_networks;}
	}

	public static List<AdNetworkDefinition> AdNetworkDefinitions
	{
		get{return def_networks;}
	}

	/// <summary>
	/// Returns the first definition whose id matches, or null; AdNetworkSorter relies on this to
	/// find priorities.
	/// </summary>
	public static AdNetworkDefinition GetAdNetworkDefinitionByID(string id)
	{
		for(int i = 0; i < def_networks.Count; i++)
		{
			if(def_networks[i].id == id)
			{
				return def_networks[i];
			}
		}
		return null;
	}

	public static List<AdCampaignDefinition> AdCampaignDefinitions
	{
		get{return def_campaigns;}
	}
	/// <summary>
	/// The request handlers treat a null result as an unknown campaign and answer with an error.
	/// </summary>
	public static AdCampaignDefinition GetAdCampaignDefinitionByID(string id)
	{
		for(int i = 0; i < def_campaigns.Count; i++)
		{
			if(def_campaigns[i].id == id)
			{
				return def_campaigns[i];
			}
		}
		return null;
	}


	public static bool DebugLogs
	{
		get {return _debug_log;}
	}

	public static bool isAmazon
	{
		get {return _amazon;}
	}

	public static string GameVersion
	{
		get {return _version;}
	}

	public static string UserID
	{
		get {return _userid;}
	}

	public static void Initialize(List<AdNetworkDefinition> networks, List<AdCampaignDefinition> campaigns, List<AdNetworkSecretsDefinition> secrets, string Version, string userID,  bool enable_debug_logs = false,  bool amazon = false)
	{
		// These settings are overwritten on every call, including the defaults passed by
		// HandleDefinitionLoaded.
		_amazon = amazon;
		_version = Version;
		_userid = userID;

		_debug_log = enable_debug_logs;

		VeltaliaAdSystem instance;
		// An existing object named "GasImplementation" and its component are reused, so repeated
		// calls do not create duplicates.
		GameObject go = GameObject.Find("GasImplementation");
		if(go ==  null)
		{
			go = new GameObject("GasImplementation");
		}
		instance  = go.GetComponent<VeltaliaAdSystem>();
		if(instance == null)
		{
			instance  = go.AddComponent<VeltaliaAdSystem>();
		}
		_instance = instance;

		// Stored before ForceStart, which reads the list and then empties it.
		secrets_holder = secrets;

		if(!def_loaded)
		{
			def_networks = networks;
			def_campaigns = campaigns;
			def_loaded = true;

			instance.ForceStart();
		}
	}
	public static void LoadSave(Dictionary<string, SaveValue> data)
	{
		// Does nothing without an instance. Otherwise, once the save is loaded, it fires
		// "ads_ready" with no parameters.
		if(_instance == null) return;

		_instance.campaignSave.Load(data);
		EventManager.System.OnEventTriggered ("ads_ready", new Dictionary<string, string> ());
	}

	/// <summary>
	/// Without an instance the getter hands back a fresh default object, so changes made to it are
	/// not kept, and the setter is ignored.
	/// </summary>
	public static AdControlDefinition AdControl
	{
		get
		{
			if(_instance == null)
			{
				return new AdControlDefinition();
			}
			return _instance.adControl;
		}
		set
		{
			if(_instance == null) return;
			_instance.adControl = value;
		}
	}

	/// <summary>
	/// A true return means the play was handed to campaignSave.Play, which then owns the callback.
	/// The callback gets false right away when there is no instance or CanPlay is not Yes; forced
	/// skips the limit check.
	/// </summary>
	public static bool PlayAd(string id, Action<bool> adPlayed = null, bool forced = false)
	{
		if(_instance == null)
		{
			if(adPlayed != null) adPlayed(false);
			return false;
		}
		if(forced || _instance.campaignSave.CanPlay(id) == CanPlayResult.Yes)
		{
			_instance.campaignSave.Play(id, adPlayed);
			return true;
		}
		if(adPlayed != null) adPlayed(false);
		return false;
	}

	/// <summary>
	/// Same gating as PlayAd, but the allowed case goes to campaignSave.PlayPassive.
	/// </summary>
	public static bool PlayAdPassive(string id, Action<bool> adPlayed = null, bool forced = false)
	{
		if(_instance == null)
		{
			if(adPlayed != null) adPlayed(false);
			return false;
		}
		if(forced || _instance.campaignSave.CanPlay(id) == CanPlayResult.Yes)
		{
			_instance.campaignSave.PlayPassive(id, adPlayed);
			return true;
		}
		if(adPlayed != null) adPlayed(false);
		return false;
	}

	public static CanPlayResult CanPlay(string id)
	{
		if(_instance == null) return CanPlayResult.No;
		return _instance.campaignSave.CanPlay(id);
	}

	/// <summary>
	/// Unlike PlayAd, a refused group play neither calls adPlayed nor reports anything.
	/// </summary>
	public static void PlayGroup(string id, Action<bool> adPlayed = null, bool forced = false)
	{
		if(_instance == null) return;

		if(forced || _instance.campaignSave.CanPlayGroup(id) == CanPlayResult.Yes)
		{
			_instance.campaignSave.PlayGroup(id, adPlayed);
		}
	}

	public static CanPlayResult CanPlayGroup(string id)
	{
		if(_instance == null) return CanPlayResult.No;
		return _instance.campaignSave.CanPlayGroup(id);
	}

	/// <summary>
	/// Linear search of the saved groups by id, giving null with no instance or no match.
	/// </summary>
	public static AdGroupSave GetGroup(string id)
	{
		if(_instance == null) return null;
		for(int i = 0; i < _instance.campaignSave.groups.Count; i++)
		{
			if(_instance.campaignSave.groups[i].id == id)
			{
				return _instance.campaignSave.groups[i];
			}
		}
		return null;
	}

	void Start()
	{
		DontDestroyOnLoad(this.gameObject);
	}

	/// <summary>
	/// Resetting the statics lets the next Initialize load definitions and start a new instance
	/// from scratch, and Terminated is raised last.
	/// </summary>
	void OnDestroy()
	{
		_instance = null;
		def_networks = new List<AdNetworkDefinition>();
		def_campaigns = new List<AdCampaignDefinition>();
		secrets_holder = null;
		def_loaded = false;
		_debug_log = false;
		_amazon = false;
		_version = string.Empty;
		_userid = string.Empty;
		VeltaliaAdEvents.OnTerminated();
	}

	public static bool Initialized
	{
		// This only checks that the named object exists, so it can be true before ForceStart has
		// run.
		get{return GameObject.Find("GasImplementation") != null;}
	}

	/// <summary>
	/// Runs once per instance. It needs def_loaded and a non-null secrets_holder, which Initialize
	/// sets just before calling it.
	/// </summary>
	void ForceStart()
	{
		if(_started) return;
		if(!def_loaded)
		{
			Debug.LogError("Trying to initialize ad system before any definition files have been loaded!");
			return;
		}
		_started = true;
		DontDestroyOnLoad(this.gameObject);

		for(int i = 0; i < def_networks.Count; i++)
		{
			AdNetworkDefinition def = def_networks[i];
			AdNetworkSecretsDefinition secrets = null;
			// The secrets search runs before the active check; if several entries share an id, the
			// last one wins.
			for(int j = 0; j < secrets_holder.Count; j++)
			{
				if(secrets_holder[j].id == def.id)
				{
					secrets = secrets_holder[j];
				}
			}
			if(!def.active) continue;

			// Example: a definition with platforms ["google play"] is kept when amazon is false
			// and skipped when it is true.
			if(!isAmazon && !def.platforms.Contains("google play")) continue;
			if(isAmazon && !def.platforms.Contains("amazon")) continue;
			
			// A child object is made for every definition that passes the filters, even when its
			// name matches no case, and it is parented under this object at the end.
			GameObject go = new GameObject(def.name);
			VeltaliaBaseAdNetwork network = null;
			// Only "TestAdNetwork" and "supersonic" attach a component; every other name leaves
			// network null, so the object stays empty and is not added to active_networks.
			switch (def.name)
			{
			case "TestAdNetwork":
				network = go.AddComponent<TestAdNetwork>();
				break;
			case "AdColonyAdNetwork":
				break;
			case "AdMobAdNetwork":
				break;
			case "ChartboostAdNetwork":
				break;
			case "MopubAdNetwork":
				break;
			case "NativeXAdnetwork":
				break;
			case "RadiumOneAdNetwork":
				break;
			case "FGLAdNetwork":
				break;
			case "supersonic":
                        network = go.AddComponent<SuperSonicAdNetwork>();
                    break;
			case "AutomaticSuccessNetwork":
				break;
			case "FakeNetwork":
				break;
			case "applixir":
				break;
			}
			if(network != null) 
			{
				active_networks.Add(network);
				network.LoadFromDef(def, secrets);
			}
			go.transform.parent = transform;
		}
		// This empties the very list passed to Initialize, since secrets_holder refers to it.
		secrets_holder.Clear();
		List<string> initialized_networks = new List<string>();

		// Networks flagged manualInit are left out of the reported list, but the bool is true
		// whenever any network was added, even if all of them are manual.
		for(int i = 0; i < active_networks.Count; i++)
		{
			if(!active_networks[i].manualInit)
			{
				initialized_networks.Add(active_networks[i].myId);
			}
		}
		VeltaliaAdEvents.OnInitialize(active_networks.Count > 0, initialized_networks);

		StartCoroutine(cacheOnStart());

	}
	bool _attemptedCacheOnLoad = false;
	/// <summary>
	/// Runs once per instance. It polls every 0.1 s until the object is both enabled and started,
	/// waits 5 s more, then requests a cache for each campaign flagged attemptCacheOnStart, with
	/// empty extras, through the normal request event.
	/// </summary>
	IEnumerator cacheOnStart()
	{
		if(_attemptedCacheOnLoad)
		{
			yield break;
		}

		_attemptedCacheOnLoad = true;

		while(!_enabled || !_started) 
		{
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(5);
		for(int i = 0; i < def_campaigns.Count; i++)
		{
			if(!def_campaigns[i].attemptCacheOnStart) continue;

			VeltaliaAdEvents.OnCanShowAdRequest(def_campaigns[i].id, new Dictionary<string, object>());
		}
	}
	/// <summary>
	/// Subscribing here means a disabled instance receives no ad requests, definition loads or save
	/// loads.
	/// </summary>
	void OnEnable()
	{
		VeltaliaAdEvents.CanShowAdRequest +=  canShowAdRequest;
		VeltaliaAdEvents.PlayAdRequest += playAdRequest;
		EventManager.Load.DefinitionLoaded += HandleDefinitionLoaded;
		EventManager.Save.GameSaveLoaded += LoadSave;
		_enabled = true;
	}

	void OnDisable()
	{
		_enabled = false;
		VeltaliaAdEvents.CanShowAdRequest -=  canShowAdRequest;
		VeltaliaAdEvents.PlayAdRequest -= playAdRequest;
		EventManager.Load.DefinitionLoaded -= HandleDefinitionLoaded;
		EventManager.Save.GameSaveLoaded -= LoadSave;
	}

	void HandleDefinitionLoaded()
	{
		// Uses empty secrets, version and user id and default flags, overwriting any values set
		// earlier; the definitions are only taken if none are loaded yet.
		Initialize(DataStorage.AdNetworks, DataStorage.AdCampaigns, new List<AdNetworkSecretsDefinition>(), string.Empty, string.Empty);
	}

	/// <summary>
	/// Mutates and returns the same dictionary. Campaign arguments override the caller's values, so
	/// {"placement":"y"} with argument placement "x" ends as "x". It also sets campaign_id to the
	/// definition id and rewards to a JSON string, and adds the force flag only when it is set.
	/// </summary>
	Dictionary<string, object> AddCampaignIntoExtra(AdCampaignDefinition def, Dictionary<string, object> extra)
	{
		// The keys are copied into a list first so the loop indexes a fixed snapshot.
		List<string> keys = new List<string>(def.arguments.Keys);
		for(int i = 0; i < keys.Count; i++)
		{
			string key = keys[i];
			if(extra.ContainsKey(key))
			{
				extra[key] = def.arguments[key];
			}
			else
			{
				extra.Add(key, def.arguments[key]);
			}
		}
		if(extra.ContainsKey("campaign_id")) extra["campaign_id"] = def.id;
		else extra.Add("campaign_id", def.id);

		if(extra.ContainsKey("rewards")) extra["rewards"] = JsonConvert.SerializeObject(def.rewards);
		else extra.Add("rewards", JsonConvert.SerializeObject(def.rewards));

		if(def.forceCampaignReward)
		{
			if(extra.ContainsKey("force_campaign_reward")) extra["force_campaign_reward"] = "true";
			else extra.Add("force_campaign_reward", "true");
		}
		return extra;
	}

	/// <summary>
	/// Returns the same dictionary. The flag is added when the campaign's forceCampaignReward is
	/// set or its arguments hold the string "true" under force_campaign_reward. A campaign_id that
	/// is not a string looks up as null and counts as unknown.
	/// </summary>
	public static Dictionary<string, object> InsertCampaignForceReward(Dictionary<string, object> extra)
	{


		if(!extra.ContainsKey("campaign_id"))
		{
			if(DebugLogs) UnityEngine.Debug.LogError("Couldn't insert campaign extras since extra has no campaign_id");
			return extra;
		}
		AdCampaignDefinition def = GetAdCampaignDefinitionByID(extra["campaign_id"] as string);
		if(def == null)
		{
			if(DebugLogs) UnityEngine.Debug.LogError("Couldn't insert campaign extras since defined campaign does not exist! " + extra["campaign_id"] as string);
			return extra;
		}

		if(def.forceCampaignReward || (def.arguments.ContainsKey("force_campaign_reward") && def.arguments["force_campaign_reward"] as string == "true"))
		{
			if(extra.ContainsKey("force_campaign_reward")) extra["force_campaign_reward"] = "true";
			else extra.Add("force_campaign_reward", "true");
		}
		return extra;
	}

	void canShowAdRequest (string id, Dictionary<string, object> extra)
	{

		AdCampaignDefinition campaignDef = GetAdCampaignDefinitionByID(id);
		// Before start a "not initialized" response is sent, and the request ends there.
		if(!_started)
		{
			// Errors go on a copy, so the caller's dictionary never receives the error key.
			Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);;
			if(extra.ContainsKey("error")) err_extra["error"] = "GAS has not been initialized.";
			else err_extra.Add("error", "GAS has not been initialized.");

			VeltaliaAdEvents.OnCanShowAdResponse(campaignDef == null ? id : campaignDef.id, false, err_extra);
			return;
		}


		if(campaignDef == null)
		{
			Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);;
			if(extra.ContainsKey("error")) err_extra["error"] = "Need a campaign id to be able to track.";
			else err_extra.Add("error", "Need a campaign id to be able to track.");
			VeltaliaAdEvents.OnCanShowAdResponse(id, false, err_extra);
			return;
		}

		// From here on, extra is the caller's dictionary with the campaign data merged in.
		extra = AddCampaignIntoExtra(campaignDef, extra);

		// lets make sure the campaign isn't invalidated by another network within last campaignDef.invalidateForSeconds
		Dictionary<string, object> find_extra = new Dictionary<string, object>();
		find_extra.Add("campaign_id", id);
		Dictionary<string, object> last_play = null;
		// Play times are read as strings and parsed; one that fails to parse counts as 0, and the
		// newest time across all networks wins.
		long last_played_timestamp = long.MinValue, timestamp = 0L;
		for(int i = 0; i < active_networks.Count; i++)
		{
			Dictionary<string, object> ext = active_networks[i].GetLatestPlayedExtra(find_extra);
			if(ext != null)
			{
				long.TryParse(ext["played_timestamp"] as string, out timestamp);
				if(timestamp > last_played_timestamp)
				{
					last_played_timestamp = timestamp;
					last_play = ext;
				}
			}
		}
		if(last_play != null)
		{
			// The timestamp is a DateTime.ToBinary value read as UTC. Example: with
			// invalidateForSeconds 60 and a last play 45 s ago, 45 < 60 and the request is
			// refused; a value of 0 never blocks.
			DateTime time = DateTime.SpecifyKind(DateTime.FromBinary(last_played_timestamp), DateTimeKind.Utc);
			int seconds = (int)(DateTime.UtcNow.Subtract(time).TotalSeconds);

			if(seconds < campaignDef.invalidateForSeconds)
			{
				Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);;
				if(extra.ContainsKey("error")) err_extra["error"] = "Cannot request ad. Campaign invalidated temporarily. " + campaignDef.id;
				else err_extra.Add("error", "Cannot request ad. Campaign invalidated temporarily. " + campaignDef.id);
				VeltaliaAdEvents.OnCanShowAdResponse(campaignDef.id, false, err_extra);
				return;
			}
		}



		AdNetworkSorter ns = new AdNetworkSorter();
		List<VeltaliaBaseAdNetwork> use_networks = new List<VeltaliaBaseAdNetwork>();
		for(int i = 0; i < active_networks.Count; i++)
		{
			// An empty useNetworks allows every network. network_failure must hold a List<string>
			// of network names to skip.
			if(campaignDef.useNetworks.Count == 0 || campaignDef.useNetworks.Contains(active_networks[i].myName))
			{
				if(extra.ContainsKey("network_failure"))
				{
					List<string> fs = (List<string>)extra["network_failure"];
					if(fs.Contains(active_networks[i].myName)) continue;
				}
				use_networks.Add(active_networks[i]);
			}
		}
		// AdNetworkSorter puts the highest priority first.
		use_networks.Sort(ns);

		// Each network that already has this campaign cached sends its own positive response, with
		// type, network and campaign_id on a copy, so one request can produce several.
		for(int i = 0; i < use_networks.Count; i++)
		{
			if(use_networks[i].AdCached(campaignDef.id, extra))
			{
				Dictionary<string, object> r_extra = new Dictionary<string, object>( extra);
				if(r_extra.ContainsKey("type")) r_extra["type"] = campaignDef.adType;
				else r_extra.Add("type", campaignDef.adType);

				if(r_extra.ContainsKey("network")) r_extra["network"] = use_networks[i].myName;
				else r_extra.Add("network", use_networks[i].myName);

				if(r_extra.ContainsKey("campaign_id")) r_extra["campaign_id"] = campaignDef.id;
				else r_extra.Add("campaign_id", campaignDef.id);

				VeltaliaAdEvents.OnCanShowAdResponse(campaignDef.id, true, r_extra);
			}
		}
		// Caching is then tried on the first network that is safe to cache and supports the ad
		// type, and the method returns without a further response. A failure response follows only
		// when no network qualifies, even after positive responses: a network that has a cached ad
		// but is not safe to cache yields both.
		for(int i = 0; i < use_networks.Count; i++)
		{
			if(use_networks[i].SafeToCache() && use_networks[i].Can(campaignDef.adType))
			{
				use_networks[i].Cache(campaignDef.adType, extra);
				return;
			}
		}

		Dictionary<string, object> extra_err = new Dictionary<string, object>( extra);;
		if(extra.ContainsKey("error")) extra_err["error"] = "Unable to cache an ad on any networks. " + campaignDef.id;
		else extra_err.Add("error", "Unable to cache an ad on any networks. " + campaignDef.id);
		VeltaliaAdEvents.OnCanShowAdResponse(campaignDef.id, false, extra_err);
	}

	void playAdRequest (string id, Dictionary<string, object> extra)
	{
		AdCampaignDefinition campaignDef = GetAdCampaignDefinitionByID(id);


		// As in canShowAdRequest, before start a failure is reported and the request ends there.
		if(!_started)
		{
			Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);
			if(extra.ContainsKey("error")) err_extra["error"] = "GAS has not been initialized.";
			else err_extra.Add("error", "GAS has not been initialized.");
			// The same error text is sent as the response argument and inside the copied extras.
			VeltaliaAdEvents.OnAdFailedResponse(campaignDef == null ? id : campaignDef.id, err_extra["error"] as string, err_extra);
			return;
		}

		if(campaignDef == null)
		{
			Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);
			if(extra.ContainsKey("error")) err_extra["error"] = "Need a campaign id to be able to track.";
			else err_extra.Add("error", "Need a campaign id to be able to track.");
			VeltaliaAdEvents.OnAdFailedResponse(id, err_extra["error"] as string, err_extra);
			return;
		}

		extra = AddCampaignIntoExtra(campaignDef, extra);

		// lets make sure the campaign isn't invalidated by another network within last campaignDef.invalidateForSeconds
		Dictionary<string, object> find_extra = new Dictionary<string, object>();
		find_extra.Add("campaign_id", id);
		Dictionary<string, object> last_play = null;
		long last_played_timestamp = long.MinValue, timestamp = 0L;
		for(int i = 0; i < active_networks.Count; i++)
		{
			Dictionary<string, object> ext = active_networks[i].GetLatestPlayedExtra(find_extra);
			if(ext != null)
			{
				long.TryParse(ext["played_timestamp"] as string, out timestamp);
				if(timestamp > last_played_timestamp)
				{
					last_played_timestamp = timestamp;
					last_play = ext;
				}
			}
		}
		if(last_play != null)
		{
			DateTime time = DateTime.SpecifyKind(DateTime.FromBinary(last_played_timestamp), DateTimeKind.Utc);
			int seconds = (int)(DateTime.UtcNow.Subtract(time).TotalSeconds);

			if(seconds < campaignDef.invalidateForSeconds)
			{
				Dictionary<string, object> err_extra = new Dictionary<string, object>( extra);
				// Example: with invalidateForSeconds 60 and a last play 45 s ago, the message says
				// 15 seconds remain.
				if(extra.ContainsKey("error")) err_extra["error"] = "This campaign needs " + (campaignDef.invalidateForSeconds - seconds) + " seconds to pass to play. " + campaignDef.id;
				else err_extra.Add("error", "This campaign needs " + (campaignDef.invalidateForSeconds - seconds) + " seconds to pass to play. " + campaignDef.id);
				VeltaliaAdEvents.OnAdFailedResponse(campaignDef.id, "This campaign needs " + (campaignDef.invalidateForSeconds - seconds) + " seconds to pass to play. " + campaignDef.id, err_extra);
				return;
			}
		}

		AdNetworkSorter ns = new AdNetworkSorter();
		List<VeltaliaBaseAdNetwork> use_networks = new List<VeltaliaBaseAdNetwork>();
		// Same filters as canShowAdRequest, checking network_failure first; the result is the
		// same.
		for(int i = 0; i < active_networks.Count; i++)
		{
			if(extra.ContainsKey("network_failure"))
			{
				List<string> fs = (List<string>)extra["network_failure"];
				if(fs.Contains(active_networks[i].myName)) continue;
			}
			if(campaignDef.useNetworks.Count == 0 || campaignDef.useNetworks.Contains(active_networks[i].myName))
			{
				use_networks.Add(active_networks[i]);
			}
		}
		use_networks.Sort(ns);

		// Only the first cached network in priority order plays, and the method stops there.
		for(int i = 0; i < use_networks.Count; i++)
		{
			if(use_networks[i].AdCached(campaignDef.id, extra))
			{
				use_networks[i].Play(campaignDef.adType, extra);
				return;
			}
		}

		for(int i = 0; i < use_networks.Count; i++)
		{
			if(use_networks[i].SafeToCache() && use_networks[i].Can(campaignDef.adType))
			{
				// With nothing cached, a network that can cache from play is told to play
				// directly; otherwise it is asked to cache with "play" as the third argument.
				if(use_networks[i].canCacheFromPlay)
				{
					use_networks[i].Play(campaignDef.adType, extra);
					return;
				}
				else
				{
					use_networks[i].Cache(campaignDef.adType, extra, "play");
					return;
				}
			}
		}
		
		Dictionary<string, object> extra_err = new Dictionary<string, object>( extra);
		if(extra.ContainsKey("error")) extra_err["error"] = "Unable to play an ad on any networks. " + campaignDef.id;
		else extra_err.Add("error", "Unable to play an ad on any networks. " + campaignDef.id);
		// The response argument is worded differently from the error stored in the extras.
		VeltaliaAdEvents.OnAdFailedResponse(campaignDef.id, "All defined ad networks are used up for this campaign. " + campaignDef.id, extra_err);
	}
}
public class AdNetworkSorter : Comparer<VeltaliaBaseAdNetwork>
{
	/// <summary>
	/// Orders by descending definition priority, so priorities 1 and 5 sort with 5 first. Both ids
	/// must have definitions, and List.Sort leaves equal priorities in no fixed order.
	/// </summary>
	public override int Compare (VeltaliaBaseAdNetwork x, VeltaliaBaseAdNetwork y)
	{
		AdNetworkDefinition definition1 = VeltaliaAdSystem.GetAdNetworkDefinitionByID(x.myId);
		AdNetworkDefinition definition2 = VeltaliaAdSystem.GetAdNetworkDefinitionByID(y.myId);

		var o = -definition1.priority.CompareTo(definition2.priority);
		return o;
	}

}
