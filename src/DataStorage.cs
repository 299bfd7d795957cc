/*
 * Reads every kind of game definition once from JSON text in Resources/Definitions and serves it
 * through static properties and lookups. Awake subscribes to the loading-control-started event.
 * The first time that event fires, each kind is deserialized with Newtonsoft.Json, Loaded turns
 * true and the definitions-loaded event is raised. Until then the fields hold empty defaults, so
 * lookups return null and lists are empty rather than failing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Tutorial;
using UnityEngine;

/// <summary>
/// The game's definitions store. When the loading screen starts, it reads every kind of
/// definition from Resources/Definitions and hands them out through its static members.
/// </summary>
public class DataStorage : MonoBehaviour
{
	/// <summary>
	/// The version of the save format that this code writes.
	/// </summary>
	public const int SaveVersion = 1;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; Exists only reports whether a store object is alive.
	/// </summary>
	static DataStorage s_instance = null;
	/// <summary>
	/// Static flag behind Loaded. OnDestroy resets it to false but leaves the loaded definitions in
	/// their fields.
	/// </summary>
	static bool s_loaded = false;

	/// <summary>
	/// Empty defaults so that callers reaching the store before loading get empty data instead of
	/// null.
	/// </summary>
	static MainControlDefinition s_mainControl = new MainControlDefinition();
	static List<ObjectPropertiesDefinition> s_objectProperties = new List<ObjectPropertiesDefinition>();
	static List<CollectibleItemDefinition> s_collectibleItems = new List<CollectibleItemDefinition>();
	static List<CollectibleCollectionDefinition> s_collectibleCollections = new List<CollectibleCollectionDefinition>();
	static List<CraftingItemDefinition> s_craftingItems = new List<CraftingItemDefinition>();
	static List<CraftingCombinationDefinition> s_craftingCombinations = new List<CraftingCombinationDefinition>();
	static List<CraftingPage> s_craftingPages = new List<CraftingPage>();
	static DailyRewardsDefinition s_dailyRewards = new DailyRewardsDefinition();
	static List<TutorialDefinition> s_tutorials = new List<TutorialDefinition>();
	static List<VineObjectDefinition> s_vineObjects = new List<VineObjectDefinition>();
	static List<IslandEventDefinition> s_islandEvents = new List<IslandEventDefinition>();
	static VillagerNameCollectionDefinition s_villagerNames = new VillagerNameCollectionDefinition();
	static AudioDefinition s_audios = new AudioDefinition();
	static List<AdNetworkDefinition> s_adNetworks = new List<AdNetworkDefinition>();
	static List<AdCampaignDefinition> s_adCampaigns = new List<AdCampaignDefinition>();

	/// <summary>
	/// Per-object guard, so that a second loading-control event on the same object does not reload.
	/// </summary>
	bool m_loaded = false;

	public static bool Exists()
	{
		return s_instance != null;
	}

	public static bool Loaded
	{
		get { return s_loaded; }
	}

	public static bool IsRelease
	{
		get { return s_mainControl.IsRelease; }
	}

	public static MainControlDefinition MainControl
	{
		get { return s_mainControl; }
	}

	public static List<ObjectPropertiesDefinition> ObjectProperties
	{
		get { return s_objectProperties; }
	}

	public static List<CollectibleItemDefinition> CollectibleItems
	{
		get { return s_collectibleItems; }
	}

	public static List<CollectibleCollectionDefinition> CollectibleCollections
	{
		get { return s_collectibleCollections; }
	}

	public static List<CraftingItemDefinition> CraftingItems
	{
		get { return s_craftingItems; }
	}

	public static List<CraftingPage> CraftingPages
	{
		get { return s_craftingPages; }
	}

	public static DailyRewardsDefinition DailyRewards
	{
		get { return s_dailyRewards; }
	}

	public static List<TutorialDefinition> Tutorials
	{
		get { return s_tutorials; }
	}

	public static List<IslandEventDefinition> IslandEvents
	{
		get { return s_islandEvents; }
	}

	public static VillagerNameCollectionDefinition VillagerNameCollection
	{
		get { return s_villagerNames; }
	}

	public static AudioDefinition Audios
	{
		get { return s_audios; }
	}

	public static List<AdNetworkDefinition> AdNetworks
	{
		get { return s_adNetworks; }
	}

	public static List<AdCampaignDefinition> AdCampaigns
	{
		get { return s_adCampaigns; }
	}

	/// <summary>
	/// Each call gives a copy of its own, since an island object may change its properties (a vine
	/// sets its rechargeTime) and several objects share one setup id.
	/// </summary>
	public static ObjectPropertiesDefinition GetObjectProperties(string id)
	{
		// Find returns the first entry with the id; any later duplicates are ignored.
		ObjectPropertiesDefinition properties = s_objectProperties.Find(x => x.id == id);
		if (properties == null)
		{
			return null;
		}
		// Serializing and then deserializing makes a deep copy, nested lists included, so edits to
		// the result never reach the stored list.
		return JsonConvert.DeserializeObject<ObjectPropertiesDefinition>(JsonConvert.SerializeObject(properties));
	}

	public static CraftingItemDefinition GetCraftingItem(string id)
	{
		return s_craftingItems.Find(x => x.id == id);
	}

	/// <summary>
	/// The combination that makes the crafting item id, or null for an item that is not crafted.
	/// </summary>
	public static CraftingCombinationDefinition GetCraftingFromCombination(string id)
	{
		// A combination's id is the id of the item it makes, so the lookup is by result. For an
		// item with no combination the result is null.
		return s_craftingCombinations.Find(x => x.id == id);
	}

	public static TutorialDefinition GetTutorial(string id)
	{
		return s_tutorials.Find(x => x.id == id);
	}

	public static VineObjectDefinition GetVineObject(string id)
	{
		return s_vineObjects.Find(x => x.id == id);
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		EventManager.Game.LoadingControlStarted += HandleLoadingControlStarted;
	}

	void OnDestroy()
	{
		EventManager.Game.LoadingControlStarted -= HandleLoadingControlStarted;
		s_instance = null;
		s_loaded = false;
	}

	void HandleLoadingControlStarted()
	{
		if (m_loaded)
		{
			return;
		}
		m_loaded = true;

		// Each Load assigns a new object. A list obtained earlier through a property still points
		// to the old one.
		s_mainControl = Load<MainControlDefinition>("MainControl");
		s_objectProperties = Load<List<ObjectPropertiesDefinition>>("ObjectProperties");
		s_collectibleItems = Load<List<CollectibleItemDefinition>>("CollectibleItems");
		s_collectibleCollections = Load<List<CollectibleCollectionDefinition>>("CollectibleCollections");
		s_craftingItems = Load<List<CraftingItemDefinition>>("CraftingItems");
		s_craftingCombinations = Load<List<CraftingCombinationDefinition>>("CraftingCombinations");
		s_craftingPages = Load<List<CraftingPage>>("CraftingPages");
		s_dailyRewards = Load<DailyRewardsDefinition>("DailyRewards");
		s_tutorials = Load<List<TutorialDefinition>>("Tutorials");
		s_vineObjects = Load<List<VineObjectDefinition>>("VineObjects");
		s_islandEvents = Load<List<IslandEventDefinition>>("IslandEvents");
		s_villagerNames = Load<VillagerNameCollectionDefinition>("VillagerNames");
		s_audios = Load<AudioDefinition>("Audio");
		s_adNetworks = Load<List<AdNetworkDefinition>>("AdNetworks");
		s_adCampaigns = Load<List<AdCampaignDefinition>>("AdCampaigns");

		// Set only after every field has been assigned, then the event is raised, so listeners see
		// complete data.
		s_loaded = true;
		EventManager.Load.OnDefinitionLoaded();
	}

	static T Load<T>(string kind) where T : new()
	{
		// For example, the kind "CraftingItems" is read from Resources at
		// "Definitions/CraftingItems".
		TextAsset asset = Resources.Load<TextAsset>("Definitions/" + kind);
		if (asset == null)
		{
			DebugTool.LogError("Definitions not found: " + kind);
			// A missing file yields an empty list or a default object, so the other kinds still
			// load.
			return new T();
		}
		return JsonConvert.DeserializeObject<T>(asset.text);
	}
}
