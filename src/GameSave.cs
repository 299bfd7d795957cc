using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tutorial;
using UnityEngine;

/// <summary>
/// The game's saved state. The save is a set of entries, one per part (flags, inventory,
/// villagers, island objects, ...), each stored as JSON text. Parts are rebuilt from the entries
/// when the save is loaded, and every change writes its part back into its entry, marked changed,
/// for SaveController to hand to the client. Currencies are kept apart, as the client stores them
/// apart.
/// </summary>
public class GameSave : MonoBehaviour
{
	const string TriggersKey = "triggers";
	const string InventoryKey = "inventory";
	const string VillagersKey = "villagers";
	const string VillagerUniqueIdKey = "villagerUniqueId";
	const string TutorialsKey = "tutorials";
	const string ObjectsKey = "interactiveObjects";
	const string CraftingKey = "craftingInProgress";
	const string ResearchKey = "research";
	const string DailyRewardsKey = "dailyRewards";
	const string SettingsKey = "settings";
	const string ServerInventoryKey = "serverInventory";
	const string IAPsKey = "iaps";
	const string TotemsKey = "totems";
	const string IslandKey = "island";
	const string ClockKey = "clock";
	const string SessionsKey = "sessions";
	const string AdsKey = "adsViewedLifetime";

	/// <summary>
	/// The dates the save keeps: first launch, the village's start, its last processed time and
	/// the simulation's pause time.
	/// </summary>
	[Serializable]
	public class ClockSave
	{
		public DateTime installed;
		public DateTime villageStarted;
		public DateTime villageLastSave;
		public DateTime simulationPause;
	}

	static GameSave s_instance = null;

	static Dictionary<string, SaveValue> s_values = new Dictionary<string, SaveValue>();
	static Dictionary<string, CurrencyValue> s_currencies = new Dictionary<string, CurrencyValue>();

	static List<string> s_triggers = new List<string>();
	static SaveObjectList<string, InventoryItem> s_inventory;
	static SaveObjectList<int, VillagerSave> s_villagers;
	static int s_villagerUniqueId;
	static SaveObjectList<string, TutorialSave> s_tutorials;
	static SaveObjectDictionary<string, InteractiveObjectSave> s_objects;
	static SaveObjectDictionary<int, CraftingProgress> s_crafting;
	static SkillSet s_research = new SkillSet();
	static DailyRewardsData s_dailyRewards = new DailyRewardsData();
	static SettingsSave s_settings = new SettingsSave();
	static List<ServerInventoryItem> s_serverInventory = new List<ServerInventoryItem>();
	static List<string> s_iaps = new List<string>();
	static List<string> s_totems = new List<string>();
	static IslandGenericSave s_island = new IslandGenericSave();
	static ClockSave s_clock = new ClockSave();
	static int s_sessions;
	static int s_adsViewed;
	static int s_adsViewedLifetime;

	public static bool Exists()
	{
		return s_instance != null;
	}

	/// <summary>
	/// True once a save has been read; nothing is written before that.
	/// </summary>
	public static bool Loaded { get; private set; }

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		EventManager.Save.GameSaveLoaded += HandleGameSaveLoaded;
		EventManager.Cloud.CurrenciesResponse += HandleCurrenciesResponse;
	}

	/// <summary>
	/// The state goes with the service; a new one starts empty until its save is loaded.
	/// </summary>
	void OnDestroy()
	{
		EventManager.Save.GameSaveLoaded -= HandleGameSaveLoaded;
		EventManager.Cloud.CurrenciesResponse -= HandleCurrenciesResponse;
		s_instance = null;
		Loaded = false;
		s_values = new Dictionary<string, SaveValue>();
		s_currencies = new Dictionary<string, CurrencyValue>();
	}

	#region Entries

	/// <summary>
	/// A missing or unreadable entry gives the type's default.
	/// </summary>
	static T Read<T>(string key)
	{
		SaveValue value;
		if (!s_values.TryGetValue(key, out value) || string.IsNullOrEmpty(value.StringValue))
		{
			return default(T);
		}
		try
		{
			return JsonConvert.DeserializeObject<T>(value.StringValue);
		}
		catch (JsonException e)
		{
			DebugTool.LogError("Unreadable save entry " + key + ": " + e.Message);
			return default(T);
		}
	}

	/// <summary>
	/// Writes a part back into its entry; the entry is marked changed when its text differs.
	/// </summary>
	static void Store(string key, object part)
	{
		string json = JsonConvert.SerializeObject(part);
		SaveValue value;
		if (s_values.TryGetValue(key, out value))
		{
			value.Set(json);
		}
		else
		{
			s_values[key] = new SaveValue(json, true, false);
		}
	}

	void HandleGameSaveLoaded(Dictionary<string, SaveValue> values)
	{
		s_values = values;
		s_triggers = Read<List<string>>(TriggersKey) ?? new List<string>();
		s_inventory = new SaveObjectList<string, InventoryItem>(Read<List<InventoryItem>>(InventoryKey), () => Store(InventoryKey, s_inventory.GetObjects()));
		s_villagers = new SaveObjectList<int, VillagerSave>(Read<List<VillagerSave>>(VillagersKey), () => Store(VillagersKey, s_villagers.GetObjects()));
		s_villagerUniqueId = Read<int>(VillagerUniqueIdKey);
		s_tutorials = new SaveObjectList<string, TutorialSave>(Read<List<TutorialSave>>(TutorialsKey), () => Store(TutorialsKey, s_tutorials.GetObjects()));
		s_objects = new SaveObjectDictionary<string, InteractiveObjectSave>(Read<List<string>>(ObjectsKey), InteractiveObjectSave.CreateFromJson, () => Store(ObjectsKey, s_objects.ToJsonList()));
		s_crafting = new SaveObjectDictionary<int, CraftingProgress>(Read<List<string>>(CraftingKey), JsonConvert.DeserializeObject<CraftingProgress>, () => Store(CraftingKey, s_crafting.ToJsonList()));
		s_research = Read<SkillSet>(ResearchKey) ?? new SkillSet();
		s_dailyRewards = Read<DailyRewardsData>(DailyRewardsKey) ?? new DailyRewardsData();
		s_settings = Read<SettingsSave>(SettingsKey) ?? new SettingsSave();
		s_serverInventory = Read<List<ServerInventoryItem>>(ServerInventoryKey) ?? new List<ServerInventoryItem>();
		s_iaps = Read<List<string>>(IAPsKey) ?? new List<string>();
		s_totems = Read<List<string>>(TotemsKey) ?? new List<string>();
		s_island = Read<IslandGenericSave>(IslandKey) ?? new IslandGenericSave();
		s_sessions = Read<int>(SessionsKey);
		s_adsViewed = 0;
		s_adsViewedLifetime = Read<int>(AdsKey);

		s_clock = Read<ClockSave>(ClockKey);
		if (s_clock == null)
		{
			// A first launch: the village starts now.
			s_clock = new ClockSave();
			s_clock.installed = GameSystem.GetGameDateTime();
			s_clock.simulationPause = s_clock.installed;
			s_clock.villageStarted = GameSystem.GetVillageDateTime();
			s_clock.villageLastSave = s_clock.villageStarted;
			Store(ClockKey, s_clock);
		}

		s_sessions++;
		Store(SessionsKey, s_sessions);
		Loaded = true;
	}

	void HandleCurrenciesResponse(Dictionary<string, int> currencies)
	{
		s_currencies = new Dictionary<string, CurrencyValue>();
		foreach (KeyValuePair<string, int> pair in currencies)
		{
			s_currencies[pair.Key] = new CurrencyValue(pair.Value, false);
			EventManager.System.OnCurrencyUpdated(pair.Key, pair.Value);
		}
	}

	/// <summary>
	/// The changed entries, now marked as being saved.
	/// </summary>
	public static Dictionary<string, SaveValue> TakeChangedValues()
	{
		Dictionary<string, SaveValue> changed = new Dictionary<string, SaveValue>();
		foreach (KeyValuePair<string, SaveValue> pair in s_values)
		{
			if (pair.Value.Changed)
			{
				pair.Value.Saving();
				changed.Add(pair.Key, pair.Value);
			}
		}
		return changed;
	}

	/// <summary>
	/// The changed currencies, now marked as being saved.
	/// </summary>
	public static Dictionary<string, CurrencyValue> TakeChangedCurrencies()
	{
		Dictionary<string, CurrencyValue> changed = new Dictionary<string, CurrencyValue>();
		foreach (KeyValuePair<string, CurrencyValue> pair in s_currencies)
		{
			if (pair.Value.Changed)
			{
				pair.Value.Saving();
				changed.Add(pair.Key, pair.Value);
			}
		}
		return changed;
	}

	public static void ValuesSaved()
	{
		foreach (SaveValue value in s_values.Values)
		{
			value.Saved();
		}
	}

	public static void CurrenciesSaved()
	{
		foreach (CurrencyValue value in s_currencies.Values)
		{
			value.Saved();
		}
	}

	/// <summary>
	/// True while a change is not yet saved, or a save is under way.
	/// </summary>
	public static bool HasUnsaved()
	{
		foreach (SaveValue value in s_values.Values)
		{
			if (value.Changed || value.IsSaving)
			{
				return true;
			}
		}
		foreach (CurrencyValue value in s_currencies.Values)
		{
			if (value.Changed || value.IsSaving)
			{
				return true;
			}
		}
		return false;
	}

	#endregion

	#region Flags

	/// <summary>
	/// Raises FlagTriggered each time, telling listeners whether the flag was already set.
	/// </summary>
	public static void TriggerOnce(string flag)
	{
		bool already = s_triggers.Contains(flag);
		if (!already)
		{
			s_triggers.Add(flag);
			Store(TriggersKey, s_triggers);
		}
		EventManager.Game.OnFlagTriggered(flag, already);
	}

	public static bool HasTriggeredOnce(string flag)
	{
		return s_triggers.Contains(flag);
	}

	#endregion

	#region Currencies

	public static int GetCurrency(string currency)
	{
		CurrencyValue value;
		return s_currencies.TryGetValue(currency, out value) ? value.Value : 0;
	}

	public static void SetCurrency(string currency, int amount)
	{
		CurrencyValue value;
		if (s_currencies.TryGetValue(currency, out value))
		{
			value.Value = amount;
		}
		else
		{
			s_currencies[currency] = new CurrencyValue(amount, true);
		}
		EventManager.System.OnCurrencyUpdated(currency, amount);
	}

	/// <summary>
	/// Adds to a currency. A gain is capped at the currency's maximum unless limitToMaximum is
	/// false; source is the object the gain comes from, over which the amount floats up. The gain
	/// is reported with its reason when report is true.
	/// </summary>
	public static void GainCurrency(string currency, int amount, string reason, GameObject source = null, bool limitToMaximum = true, bool report = true)
	{
		int total = GetCurrency(currency) + amount;
		int maximum = 0;
		if (limitToMaximum && DataStorage.MainControl != null && DataStorage.MainControl.CurrenciesMaximum.TryGetValue(currency, out maximum) && maximum > 0)
		{
			total = Mathf.Min(total, Mathf.Max(maximum, GetCurrency(currency)));
		}
		SetCurrency(currency, total);
		FloatingCurrency.Show(currency, amount, false, source);
		if (report)
		{
			AnalyticSystem.ReportEvent("currency_gained", new Dictionary<string, object> { { "currency", currency }, { "amount", amount }, { "reason", reason } });
		}
	}

	/// <summary>
	/// Spends a currency if there is enough of it, the amount floating up over the source; false,
	/// with nothing spent, if not.
	/// </summary>
	public static bool UseCurrency(string currency, int amount, string reason, GameObject source)
	{
		int current = GetCurrency(currency);
		if (current < amount)
		{
			return false;
		}
		SetCurrency(currency, current - amount);
		FloatingCurrency.Show(currency, amount, true, source);
		AnalyticSystem.ReportEvent("currency_spent", new Dictionary<string, object> { { "currency", currency }, { "amount", amount }, { "reason", reason } });
		return true;
	}

	/// <summary>
	/// Discounts come from the store's server, which is not here, so a cost stays as it is.
	/// </summary>
	public static int CalculateDiscount(string id, int cost)
	{
		return cost;
	}

	#endregion

	#region Inventory

	public static SaveObjectList<string, InventoryItem> InventoryItems
	{
		get { return s_inventory; }
	}

	public static InventoryItem GetInventoryItem(string id)
	{
		return s_inventory.GetObject(id);
	}

	public static int GetItemCount(string id)
	{
		InventoryItem item = s_inventory.GetObject(id);
		return item != null ? item.count : 0;
	}

	/// <summary>
	/// A stack stays in the inventory at 0, so an item once found stays known.
	/// </summary>
	public static void GainItem(string id, string type, int count = 1)
	{
		SetItem(id, type, GetItemCount(id) + count);
	}

	public static void SetItem(string id, string type, int count)
	{
		InventoryItem item = s_inventory.GetObject(id) ?? new InventoryItem(id, type);
		item.type = type;
		item.count = count;
		s_inventory.SetObject(item);
	}

	/// <summary>
	/// False, with nothing used, when there are fewer than count.
	/// </summary>
	public static bool UseItem(string id, int count)
	{
		InventoryItem item = s_inventory.GetObject(id);
		if (item == null || item.count < count)
		{
			return false;
		}
		item.count -= count;
		s_inventory.SetObject(item);
		return true;
	}

	#endregion

	#region Villagers

	public static SaveObjectList<int, VillagerSave> Villagers
	{
		get { return s_villagers; }
	}

	/// <summary>
	/// The lowest id no villager holds.
	/// </summary>
	public static int GetFreeVillagerID()
	{
		int id = 0;
		while (s_villagers.HasObjectKey(id))
		{
			id++;
		}
		return id;
	}

	/// <summary>
	/// A new id each call, never given out again.
	/// </summary>
	public static int GetFreeVillagerUniqueID()
	{
		int id = s_villagerUniqueId++;
		Store(VillagerUniqueIdKey, s_villagerUniqueId);
		return id;
	}

	#endregion

	#region Other parts

	public static SaveObjectList<string, TutorialSave> Tutorials
	{
		get { return s_tutorials; }
	}

	public static TutorialSave GetTutorial(string id)
	{
		return s_tutorials.GetObject(id);
	}

	public static bool TutorialCompleted(string id)
	{
		TutorialSave save = s_tutorials.GetObject(id);
		return save != null && save.done;
	}

	public static SaveObjectDictionary<string, InteractiveObjectSave> InteractiveObjects
	{
		get { return s_objects; }
	}

	public static SaveObjectDictionary<int, CraftingProgress> CraftingInProgress
	{
		get { return s_crafting; }
	}

	public static SkillSet GetResearchState()
	{
		return s_research;
	}

	public static int GetResearchState(SkillType skill)
	{
		return s_research[skill];
	}

	public static void SetResearchState(SkillType skill, int level)
	{
		s_research[skill] = level;
		Store(ResearchKey, s_research);
	}

	public static DailyRewardsData DailyRewards
	{
		get { return s_dailyRewards; }
	}

	public static void SetDailyRewardsState(int day, DateTime lastCollected, int checkIns)
	{
		s_dailyRewards.Day = day;
		s_dailyRewards.TimeLastCollected = lastCollected;
		s_dailyRewards.NumCheckIns = checkIns;
		Store(DailyRewardsKey, s_dailyRewards);
	}

	public static SettingsSave Settings
	{
		get { return s_settings; }
	}

	public static void SaveSettings()
	{
		Store(SettingsKey, s_settings);
	}

	public static List<ServerInventoryItem> ServerInventory
	{
		get { return s_serverInventory; }
	}

	/// <summary>
	/// Writes the server inventory back after it changed.
	/// </summary>
	public static void SaveServerInventory()
	{
		Store(ServerInventoryKey, s_serverInventory);
	}

	public static List<string> IAPs
	{
		get { return s_iaps; }
	}

	public static List<string> Totems
	{
		get { return s_totems; }
		set
		{
			s_totems = value;
			Store(TotemsKey, s_totems);
		}
	}

	public static IslandGenericSave IslandGenericSave
	{
		get { return s_island; }
	}

	public static float IslandRainIntensity
	{
		get { return s_island.rainIntensity; }
		set { s_island.rainIntensity = value; }
	}

	/// <summary>
	/// Writes the island's part back; IslandGenericSave.SendToSave calls this.
	/// </summary>
	public static void SaveIsland()
	{
		Store(IslandKey, s_island);
	}

	public static int Sessions
	{
		get { return s_sessions; }
	}

	public static void AdViewed()
	{
		s_adsViewed++;
		s_adsViewedLifetime++;
		Store(AdsKey, s_adsViewedLifetime);
	}

	/// <summary>
	/// Ads viewed in this session.
	/// </summary>
	public static int NumAdsViewed
	{
		get { return s_adsViewed; }
	}

	public static int NumAdsViewedLifetime
	{
		get { return s_adsViewedLifetime; }
	}

	#endregion

	#region Clock

	public static DateTime VillageStartedDate
	{
		get { return s_clock.villageStarted; }
	}

	public static TimeSpan VillageAge
	{
		get { return GameSystem.GetVillageDateTime() - s_clock.villageStarted; }
	}

	public static TimeSpan TimeSinceInstall
	{
		get { return GameSystem.GetGameDateTime() - s_clock.installed; }
	}

	public static DateTime SimulationPauseTime
	{
		get { return s_clock.simulationPause; }
		set
		{
			s_clock.simulationPause = value;
			Store(ClockKey, s_clock);
		}
	}

	/// <summary>
	/// How far the village's clock runs ahead of the game's: as far as the simulation's pause time
	/// has been moved back from the install time.
	/// </summary>
	public static TimeSpan VillageTimeSkipped
	{
		get { return s_clock.installed - s_clock.simulationPause; }
	}

	public static DateTime VillagerLastSave
	{
		get { return s_clock.villageLastSave; }
	}

	/// <summary>
	/// The village's last processed time only moves forward, unless force moves it back.
	/// </summary>
	public static void SetVillageLastSave(DateTime time, bool force = false)
	{
		if (!force && time < s_clock.villageLastSave)
		{
			return;
		}
		s_clock.villageLastSave = time;
		Store(ClockKey, s_clock);
	}

	#endregion
}
