// The start: the rewards' part of the Loading scene. On the canvas stand the menus of rewards (the
// daily-rewards calendar with its wheel, the reward and crafting-element popups, the collections,
// the new collectible, the social-account prompt) and the saving indicator; on the game screen,
// the top bar with a counter for each currency and the buttons that open the calendar and the
// collections; on the island, the lab's storage. The floating amount of a currency gained or
// spent is a prefab.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	const int WheelSlices = 8;

	static void BuildRewards(Transform canvas, Transform gameScreen)
	{
		Resources.Register("FloatingCurrency", Prefab("FloatingCurrency", typeof(RectTransform), typeof(FloatingCurrency)));
		Menu(typeof(RewardMenu), canvas, null);
		Menu(typeof(DailyRewardCraftingElementMenu), canvas, null);
		Menu(typeof(NewCollectibleMenu), canvas, null);
		DailyRewardsMenu daily = BuildDailyRewardsMenu(canvas);
		CollectionsMenu collections = BuildCollectionsMenu(canvas);

		GameObject facebook = Make("FacebookOverrideMenu", canvas, typeof(RectTransform), typeof(FacebookOverrideMenu));
		DebugButton("Override", facebook.transform, facebook.GetComponent<FacebookOverrideMenu>(), "HandleOverride");
		DebugButton("Resume", facebook.transform, facebook.GetComponent<FacebookOverrideMenu>(), "HandleResume");
		Activate(facebook);

		GameObject saving = Make("SavingIndicator", canvas, typeof(RectTransform), typeof(SavingIndicator));
		SavingIndicator indicator = saving.GetComponent<SavingIndicator>();
		Set(indicator, "m_loadingTween", ((GameObject)Get(indicator, "m_loadingIndicator")).AddComponent<TweenRotation>());
		Activate(saving);

		GameObject topBar = Make("TopBar", gameScreen, typeof(RectTransform), typeof(CurrencyTopBar));
		foreach (string currency in new[] { "FD", "LS", "TP" })
		{
			GameObject counter = Make(currency, topBar.transform, typeof(RectTransform), typeof(CurrencyDisplay));
			Set(counter.GetComponent<CurrencyDisplay>(), "m_currency", currency);
			counter.SetActive(true);
		}
		Set(topBar.GetComponent<CurrencyTopBar>(), "m_holderFood", topBar.transform.Find("FD").gameObject);
		Set(topBar.GetComponent<CurrencyTopBar>(), "m_holderLavastone", topBar.transform.Find("LS").gameObject);
		Set(topBar.GetComponent<CurrencyTopBar>(), "m_holderTechpoints", topBar.transform.Find("TP").gameObject);
		Activate(topBar);

		IslandObject<LabStorage>(gameScreen.Find("Island"), "labstorage", new Vector3(0f, 200f, 0f));

		DebugButton("DailyRewardsButton", gameScreen, daily, "Display");
		GameObject open = Make("CollectionsButton", gameScreen, typeof(Button));
		open.GetComponent<Button>().onClick.AddListener(() => MenuController.Show(collections));
		Label(open.transform, "CollectionsButton");
		open.SetActive(true);
	}

	/// <summary>
	/// The calendar: a tile a day made from its prefab, the collect button, the multiplier bar with
	/// a mark for each tier, and the wheel of eight slices whose texts are skewed and curved.
	/// </summary>
	static DailyRewardsMenu BuildDailyRewardsMenu(Transform canvas)
	{
		GameObject go = Make("DailyRewardsMenu", canvas, typeof(RectTransform), typeof(DailyRewardsMenu));
		DailyRewardsMenu menu = go.GetComponent<DailyRewardsMenu>();

		GameObject tile = Prefab("DailyRewardItem", typeof(RectTransform), typeof(DailyRewardsMenuItem));
		tile.AddComponent<Button>().onClick.AddPersistentListener(tile.GetComponent<DailyRewardsMenuItem>(), "SelectItem");
		Set(menu, "m_rewardItemPrefab", tile);
		DebugButton("Collect", go.transform, menu, "SelectCollectButton");

		GameObject bar = Make("PrizeMultiplier", go.transform, typeof(RectTransform), typeof(ProgressBar));
		bar.SetActive(true);
		Set(menu, "m_prizeMultiplierProgress", bar.GetComponent<ProgressBar>());
		// A mark for each of the four multiplier tiers of the definitions.
		Transform[] marks = new Transform[4];
		for (int i = 0; i < marks.Length; i++)
		{
			marks[i] = Make("Multiplier" + i, bar.transform, typeof(RectTransform)).transform;
			marks[i].gameObject.SetActive(true);
		}
		Set(menu, "m_multipliers", marks);

		GameObject wheel = Make("Wheel", go.transform, typeof(RectTransform), typeof(DailyRewardsWheelControl));
		GameObject spinner = Make("Spinner", wheel.transform, typeof(RectTransform), typeof(DailyRewardsWheelSpinner));
		List<DailyRewardsWheelSlice> slices = (List<DailyRewardsWheelSlice>)Get(spinner.GetComponent<DailyRewardsWheelSpinner>(), "m_slices");
		for (int i = 0; i < WheelSlices; i++)
		{
			GameObject slice = Make("Slice" + i, spinner.transform, typeof(RectTransform), typeof(DailyRewardsWheelSlice));
			DailyRewardsWheelSlice component = slice.GetComponent<DailyRewardsWheelSlice>();
			foreach (string title in new[] { "m_titleTop", "m_titleBottom" })
			{
				GameObject text = ((Text)Get(component, title)).gameObject;
				text.AddComponent<SkewEffect>();
				text.AddComponent<CurveEffect>();
			}
			slice.SetActive(true);
			slices.Add(component);
		}
		spinner.SetActive(true);
		Set(wheel.GetComponent<DailyRewardsWheelControl>(), "m_wheelSpinner", spinner.GetComponent<DailyRewardsWheelSpinner>());
		wheel.SetActive(true);
		Set(menu, "m_wheelControl", wheel.GetComponent<DailyRewardsWheelControl>());

		Activate(go);
		return menu;
	}

	/// <summary>
	/// The collections: a display for each collection of the definitions.
	/// </summary>
	static CollectionsMenu BuildCollectionsMenu(Transform canvas)
	{
		GameObject go = Make("CollectionsMenu", canvas, typeof(RectTransform), typeof(CollectionsMenu));
		CollectionDisplay[] displays = new CollectionDisplay[2];
		for (int i = 0; i < displays.Length; i++)
		{
			GameObject display = Make("Collection" + i, go.transform, typeof(RectTransform), typeof(CollectionDisplay));
			display.SetActive(true);
			displays[i] = display.GetComponent<CollectionDisplay>();
		}
		Set(go.GetComponent<CollectionsMenu>(), "m_collectionDisplays", displays);
		DebugButton("Info", go.transform, go.GetComponent<CollectionsMenu>(), "ShowInfo");
		DebugButton("Close", go.transform, go.GetComponent<CollectionsMenu>(), "Hide");
		Activate(go);
		return go.GetComponent<CollectionsMenu>();
	}
}
