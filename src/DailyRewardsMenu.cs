/*
 * Runs the daily rewards calendar: a row of one reward per day that opens by itself once more than
 * 24 hours of server time have passed since the last collection. Each time it is shown, Setup
 * builds the special necklace and totem definitions once, resets the calendar after a gap of more
 * than 48 hours, rebuilds one item per configured day and works out the prize multiplier from the
 * saved check-in count. Selecting the current day's item raises an event that comes back to
 * HandleDailyRewardItemSelected. That handler grants the reward, scaled by the multiplier, then
 * advances the saved day. Wheel-spin days grant their prize only when the wheel's completion event
 * arrives. All progress is read from and written to GameSave.DailyRewards.
 */
using PlayFab;
using PlayFab.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardsMenu : MenuBase
{
	/// <summary>
	/// Set in Setup, so HasTimeElapsed can see whether the calendar is already open.
	/// </summary>
	private static DailyRewardsMenu s_instance;

	[SerializeField]
	private GameObject m_rewardItemPrefab;

	[SerializeField]
	private Transform m_rewardItemsRoot;

	[SerializeField]
	private Text m_totalCheckInsText;

	[SerializeField]
	private ProgressBar m_prizeMultiplierProgress;

	[SerializeField]
	private DailyRewardsWheelControl m_wheelControl;

	/// <summary>
	/// Markers for each multiplier tier, indexed in the same order as the multiplier definitions.
	/// The marker at m_currentMultiplierIndex pulses in Update.
	/// </summary>
	[SerializeField]
	private Transform[] m_multipliers;

	public const int SpecialDayNecklace = 1;

	public const int SpecialDayTotem = 19;

	public const string TotemTriggerOnce = "DailyRewardsTotem";

	private float m_currentMultiplier;

	/// <summary>
	/// Stays -1 until UpdatePrizeMultiplierProgress picks a tier; while it is out of range, Update
	/// does nothing.
	/// </summary>
	private int m_currentMultiplierIndex = -1;

	private float m_multiplierThrob;

	private List<DailyRewardsMenuItem> m_rewardItems = new List<DailyRewardsMenuItem>();

	private bool m_bSpecialItemDefsCreated = false;

	private DailyRewardsItemDefinition m_necklaceItemDef;

	private DailyRewardsItemDefinition m_totemItemDef;

	private DailyRewardsMenuItem m_currentItem;

	/// <summary>
	/// The TimeLastCollected value for which a check-in was already counted. It is held only in
	/// this instance and is not saved.
	/// </summary>
	private DateTime? m_checkInCountedSince;

	public static void DisplayIfTimeElapsed()
	{
		if (DailyRewardsMenu.HasTimeElapsed())
		{
			DailyRewardsMenu.Display();
		}
	}

	public static bool HasTimeElapsed()
	{
		// Returns false until the "dailyRewards" trigger has been recorded, and while the calendar
		// is open, so it can't be queued twice.
		if (!GameSave.HasTriggeredOnce("dailyRewards") || (DailyRewardsMenu.s_instance != null && DailyRewardsMenu.s_instance.IsOpened))
		{
			return false;
		}
		// 86400 seconds is 24 hours, measured against server time rather than the device clock.
		return (GameSystem.GetRealServerDateTime() - GameSave.DailyRewards.TimeLastCollected).TotalSeconds > 86400.0;
	}

	public static void Display()
	{
		MenuController.Show("DailyRewardsMenu", new object[0], false);
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// The handler is removed before it is added, so a repeated OnAwake leaves only one static
		// subscription.
		EventManager.System.SceneChanged -= DailyRewardsMenu.HandleSceneChanged;
		EventManager.System.SceneChanged += DailyRewardsMenu.HandleSceneChanged;
	}

	/// <summary>
	/// The calendar opens by itself as the game screen opens, once a day has passed.
	/// </summary>
	private static void HandleSceneChanged(GameScenes newScene, GameScenes oldScene)
	{
		if (newScene == GameScenes.GAME)
		{
			DailyRewardsMenu.DisplayIfTimeElapsed();
		}
	}

	public override void Showing(object[] parameters)
	{
		base.Showing(parameters);
		// Setup runs before the handlers are attached, so the items and multiplier are ready
		// before any selection can arrive.
		this.Setup();
		// Removing before adding keeps one subscription each when Showing is called again without
		// a full hide.
		EventManager.Game.DailyRewardItemSelected -= this.HandleDailyRewardItemSelected;
		EventManager.Game.DailyRewardWheelSpinComplete -= this.HandleDailyRewardWheelSpinComplete;
		EventManager.Game.DailyRewardItemSelected += this.HandleDailyRewardItemSelected;
		EventManager.Game.DailyRewardWheelSpinComplete += this.HandleDailyRewardWheelSpinComplete;
	}

	public override void Hiding(bool stillQueued)
	{
		base.Hiding(stillQueued);
		// While the menu is only put back in the queue, its handlers stay attached.
		if (!stillQueued)
		{
			EventManager.Game.DailyRewardItemSelected -= this.HandleDailyRewardItemSelected;
			EventManager.Game.DailyRewardWheelSpinComplete -= this.HandleDailyRewardWheelSpinComplete;
		}
		// This runs on every hide, whether or not a reward was taken.
		Island.instance.CheckForDailyRewardCrate();
	}

	public void SelectCollectButton()
	{
		// m_currentItem is the item whose index matched the saved day in RefreshRewardItems.
		this.m_currentItem.SelectItem();
	}

	/// <summary>
	/// The empty override means the base back-button handling does not run for this menu.
	/// </summary>
	public override void HandleBackButton()
	{
	}

	private void CreateSpecialItemDefs()
	{
		// The parameter strings here are the ones AwardSpecialItem matches on to choose the
		// necklace or the totem path.
		this.m_necklaceItemDef = new DailyRewardsItemDefinition
		{
			day = DailyRewardsMenu.SpecialDayNecklace,
			rewardType = DailyRewardsItemDefinition.RewardType.Special,
			parameter = "necklacePart2",
			sprite = "Daily-Necklace.Icon"
		};
		this.m_totemItemDef = new DailyRewardsItemDefinition
		{
			day = DailyRewardsMenu.SpecialDayTotem,
			rewardType = DailyRewardsItemDefinition.RewardType.Special,
			parameter = "Totem5",
			sprite = "Store-Icon.Totem.Population"
		};
	}

	private void Setup()
	{
		DailyRewardsMenu.s_instance = this;
		if (!this.m_bSpecialItemDefsCreated)
		{
			this.CreateSpecialItemDefs();
			this.m_bSpecialItemDefsCreated = true;
		}
		// The reset runs before the items are built, so a calendar reset to day 0 is what gets
		// shown.
		DailyRewardsMenu.ResetIfRequired();
		this.CreateRewardItems();
		this.UpdateContents();
	}

	private void Update()
	{
		if (this.m_currentMultiplierIndex < 0 || this.m_currentMultiplierIndex >= this.m_multipliers.Length)
		{
			return;
		}
		// The phase advances 4 radians per real second and wraps at 2π, so one pulse takes about
		// 1.57 s. The scale swings between 0.8 and 1.2.
		this.m_multiplierThrob += Time.unscaledDeltaTime * 4f;
		if (this.m_multiplierThrob > 6.28318548f)
		{
			this.m_multiplierThrob -= 6.28318548f;
		}
		this.m_multipliers[this.m_currentMultiplierIndex].localScale = new Vector3(1f + Mathf.Sin(this.m_multiplierThrob) * 0.2f, 1f + Mathf.Sin(this.m_multiplierThrob) * 0.2f, 1f);
	}

	private void HandleDailyRewardItemSelected(DailyRewardsItemDefinition itemDef)
	{
		// -1 is the fallback passed to GetParameterAsInt. When it comes back, the menu stays open
		// and nothing is granted, while NextDay below still runs.
		int amount = -1;
		switch (itemDef.rewardType)
		{
			case DailyRewardsItemDefinition.RewardType.TechPoints:
				amount = itemDef.GetParameterAsInt(-1);
				if (amount != -1)
				{
					this.Hide();
					this.AwardTechPoints(amount);
				}
				break;
			case DailyRewardsItemDefinition.RewardType.Food:
				amount = itemDef.GetParameterAsInt(-1);
				if (amount != -1)
				{
					this.Hide();
					this.AwardFood(amount);
				}
				break;
			case DailyRewardsItemDefinition.RewardType.CraftItem:
			{
				DailyRewardsRewardPoolItemDefinition rewardItem = this.GetRandomRewardItemFromRewardPool(itemDef.parameter);
				if (rewardItem != null)
				{
					this.Hide();
					this.AwardCraftItem(rewardItem.id, rewardItem.amount);
				}
				break;
			}
			case DailyRewardsItemDefinition.RewardType.WheelSpin:
				// The menu is not hidden and nothing is granted here; the prize comes from
				// HandleDailyRewardWheelSpinComplete once the wheel stops. NextDay still advances
				// the day right away.
				this.SpinTheWheel();
				break;

			case DailyRewardsItemDefinition.RewardType.LavaStone:
				amount = itemDef.GetParameterAsInt(-1);
				if (amount != -1)
				{
					this.Hide();
					this.AwardLavaStone(amount);
				}
				break;
			case DailyRewardsItemDefinition.RewardType.Special:
				this.Hide();
				this.AwardSpecialItem(itemDef.parameter);
				break;
		}
		DailyRewardsMenu.NextDay();
	}

	private void HandleDailyRewardWheelSpinComplete(string rewardId, int rewardAmount)
	{
		this.Hide();
		// "TP", "FD" and "LS" are the currency codes used in the award methods; any other id is
		// granted as a craft item with that id.
		switch (rewardId)
		{
			case "TP":
				this.AwardTechPoints(rewardAmount);
				break;
			case "FD":
				this.AwardFood(rewardAmount);
				break;
			case "LS":
				this.AwardLavaStone(rewardAmount);
				break;
			default:
				this.AwardCraftItem(rewardId, rewardAmount);
				break;
		}
	}

	private void AwardTechPoints(int amount)
	{
		// The multiplier is applied and the result floored: for example, 25 × 1.5 = 37.5 gives 37.
		// The other award methods scale the same way.
		amount = Mathf.FloorToInt(amount * this.m_currentMultiplier);
		GameSave.GainCurrency("TP", amount, "daily_rewards", null, false, false);
		AnalyticSystem.VirtualCurrencyGiven("TP", amount);
		// In ShowReward, the second argument is lava stone, the third tech points and the fourth
		// food, as the three currency award methods show.
		RewardMenu.ShowReward(false, 0, amount, 0, false);
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				"techPoints" + amount
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
	}

	private void AwardFood(int amount)
	{
		amount = Mathf.FloorToInt(amount * this.m_currentMultiplier);
		GameSave.GainCurrency("FD", amount, "daily_rewards", null, false, false);
		AnalyticSystem.VirtualCurrencyGiven("FD", amount);
		RewardMenu.ShowReward(false, 0, 0, amount, false);
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				"food" + amount
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
	}

	private void AwardCraftItem(string itemId, int amount)
	{
		amount = Mathf.FloorToInt(amount * this.m_currentMultiplier);
		// The amount goes into the "resource" category. The crafting element menu shows the result
		// instead of RewardMenu.
		GameSave.GainItem(itemId, "resource", amount);
		DailyRewardCraftingElementMenu.ShowResource(itemId, amount);
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				itemId + amount
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
	}

	private void AwardLavaStone(int amount)
	{
		amount = Mathf.FloorToInt(amount * this.m_currentMultiplier);
		GameSave.GainCurrency("LS", amount, "daily_rewards", null, false, false);
		AnalyticSystem.VirtualCurrencyGiven("LS", amount);
		RewardMenu.ShowReward(false, amount, 0, 0, false);
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				"lavastone" + amount
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
	}

	private void AwardSpecialItem(string itemId)
	{
		// A null id, or an id that matches neither special, grants nothing.
		if (itemId != null)
		{
			if (itemId == "necklacePart2")
			{
				this.AwardSpecialNecklace(itemId);
				return;
			}
			if (itemId == "Totem5")
			{
				this.AwardSpecialTotem(itemId);
				return;
			}
		}
	}

	private void AwardSpecialNecklace(string itemId)
	{
		LabStorage labStorage = Island.instance.GetTarget("labstorage") as LabStorage;
		labStorage.HandleGetNecklacePart2();
		// Acquired keeps the necklace on its day until HideSpecialItemsIfRequired turns it to Hide
		// when the cycle ends or resets.
		GameSave.DailyRewards.NecklaceState = DailyRewardsData.SpecialDayState.Acquired;
		DailyRewardCraftingElementMenu.ShowResource(itemId, 1);
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				"necklacePart2"
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
	}

	private void AwardSpecialTotem(string itemId)
	{
		// The totem is marked Acquired before the server request, whatever the reply turns out to
		// be.
		GameSave.DailyRewards.TotemState = DailyRewardsData.SpecialDayState.Acquired;
		AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.COLLECT_DAILY_REWARD", new Dictionary<string, object>
		{
			{
				"multiplier",
				this.m_currentMultiplier
			},
			{
				"reward",
				"totem5"
			},
			{
				"day",
				GameSave.DailyRewards.Day
			}
		});
		GameSystem.InputLock();
		EventManager.Cloud.CloudScriptResponse += this.HandleCloudScriptResponse;
		// Input stays locked until the cloud script replies. Then the handler is removed, and the
		// totem trigger is recorded if the reply has itemgranted.
		EventManager.Cloud.OnCloudScriptRequest("Deeplinking", "gift^" + itemId);
	}

	private void HandleCloudScriptResponse(string function, object arguments)
	{
		// The response event is shared by every cloud-script call, so only replies to
		// "Deeplinking" are handled here.
		if (function == "Deeplinking")
		{
			string json = ((JsonObject)arguments).ToString();
			Rewards.DeepLinkingResponse deepLinkingResponse = JsonWrapper.DeserializeObject<Rewards.DeepLinkingResponse>(json);
			// Any reply removes the handler and unlocks input; only a granted item records the totem.
			EventManager.Cloud.CloudScriptResponse -= this.HandleCloudScriptResponse;
			GameSystem.InputUnlock();
			if (deepLinkingResponse.itemgranted)
			{
				GameSave.TriggerOnce(DailyRewardsMenu.TotemTriggerOnce);
			}
		}
	}

	private DailyRewardsRewardPoolItemDefinition GetRandomRewardItemFromRewardPool(string id)
	{
		DailyRewardsRewardPoolDefinition rewardPool = DataStorage.DailyRewards.GetRewardPool(id);
		// An unknown pool id returns null, and the caller then grants nothing.
		if (rewardPool == null)
		{
			return null;
		}
		return rewardPool.items.GetRandom();
	}

	private void CreateRewardItems()
	{
		// Unity's equality check treats destroyed objects as null, so items already destroyed
		// elsewhere are skipped.
		for (int i = this.m_rewardItems.Count - 1; i >= 0; i--)
		{
			if (this.m_rewardItems[i] != null)
			{
				UnityEngine.Object.Destroy(this.m_rewardItems[i].gameObject);
			}
		}
		this.m_rewardItems.Clear();
		List<DailyRewardsItemDefinition> items = DataStorage.DailyRewards.Items;
		int count = items.Count;
		// One item is created per configured day. The list index is the zero-based day number that
		// RefreshRewardItems and Day use.
		for (int i = 0; i < count; i++)
		{
			GameObject rewardItem = UnityEngine.Object.Instantiate(this.m_rewardItemPrefab);
			rewardItem.transform.SetParent(this.m_rewardItemsRoot);
			rewardItem.transform.localPosition = Vector3.zero;
			this.m_rewardItems.Add(rewardItem.GetComponent<DailyRewardsMenuItem>());
		}
	}

	private void UpdateContents()
	{
		this.RefreshRewardItems();
		this.UpdatePrizeMultiplierProgress();
	}

	private void RefreshRewardItems()
	{
		List<DailyRewardsItemDefinition> items = DataStorage.DailyRewards.Items;
		int count = items.Count;
		for (int i = 0; i < this.m_rewardItems.Count; i++)
		{
			// Slots 1 and 19 show the special rewards in place of the configured ones unless the
			// saved state is Hide.
			if (i == DailyRewardsMenu.SpecialDayNecklace && GameSave.DailyRewards.NecklaceState != DailyRewardsData.SpecialDayState.Hide)
			{
				this.m_rewardItems[i].Setup(this.m_necklaceItemDef, this);
			}
			else if (i == DailyRewardsMenu.SpecialDayTotem && GameSave.DailyRewards.TotemState != DailyRewardsData.SpecialDayState.Hide)
			{
				this.m_rewardItems[i].Setup(this.m_totemItemDef, this);
			}
			else
			{
				this.m_rewardItems[i].Setup((i >= count) ? null : items[i], this);
			}
			// Only the slot equal to the saved day becomes the item that SelectCollectButton acts
			// on.
			if (i == GameSave.DailyRewards.Day)
			{
				this.m_currentItem = this.m_rewardItems[i];
			}
		}
	}

	private void UpdatePrizeMultiplierProgress()
	{
		// This counts a check-in whenever a day has passed since the last collection, once for
		// that collection, so reopening the menu before collecting adds none.
		if ((GameSystem.GetRealServerDateTime() - GameSave.DailyRewards.TimeLastCollected).TotalSeconds > 86400.0 && this.m_checkInCountedSince != GameSave.DailyRewards.TimeLastCollected)
		{
			this.m_checkInCountedSince = GameSave.DailyRewards.TimeLastCollected;
			GameSave.DailyRewards.NumCheckIns++;
		}
		// This needs at least two entries. The day of the second-to-last entry is the last
		// threshold; above it, the last entry's multiplier applies and the bar is full.
		List<DailyRewardsMultiplierDefinition> multipliers = DataStorage.DailyRewards.Multipliers;
		int count = multipliers.Count;
		if (GameSave.DailyRewards.NumCheckIns > multipliers[count - 2].day)
		{
			this.m_currentMultiplier = multipliers[count - 1].multiplier;
			this.m_currentMultiplierIndex = count - 1;
			this.m_prizeMultiplierProgress.percent = 1f;
			this.m_totalCheckInsText.text = GameSave.DailyRewards.NumCheckIns.ToString();
		}
		else
		{
			int index = 0;
			// Picks the first tier whose day is at least the check-in count. The search always
			// ends in a match, because the count is at most the threshold tested above.
			for (int i = 0; i < count - 1; i++)
			{
				if (GameSave.DailyRewards.NumCheckIns <= multipliers[i].day)
				{
					index = i;
					break;
				}
			}
			this.m_currentMultiplier = multipliers[index].multiplier;
			this.m_currentMultiplierIndex = index;
			// Each tier fills an equal share of the bar. For example, with tier days 5, 10 and 20
			// and 7 check-ins: index 1, previousDay 5, fraction (7−5)/5 = 0.4, tierWidth 0.5, so
			// percent = 0.5 + 0.2 = 0.7.
			int previousDay = (index <= 0) ? 0 : multipliers[index - 1].day;
			int day = multipliers[index].day;
			float fraction = (float)(GameSave.DailyRewards.NumCheckIns - previousDay) / (day - previousDay);
			float tierWidth = 1f / (count - 1);
			float percent = tierWidth * index + tierWidth * fraction;
			this.m_prizeMultiplierProgress.percent = percent;
			this.m_totalCheckInsText.text = GameSave.DailyRewards.NumCheckIns.ToString();
		}
	}

	private void SpinTheWheel()
	{
		// Five days make a week, using integer division: day 12 gives 12/5 + 1 = 3, so pool
		// "wheelspin_week3" is used.
		int week = GameSave.DailyRewards.Day / 5 + 1;
		DailyRewardsRewardPoolDefinition rewardPool = DataStorage.DailyRewards.GetRewardPool("wheelspin_week" + week);
		this.m_wheelControl.Open(rewardPool);
		this.m_wheelControl.Spin();
	}

	private static void ResetIfRequired()
	{
		// 172800 seconds is 48 hours, so a missed day triggers the reset. Day 0 is never reset.
		if (GameSave.DailyRewards.Day > 0 && (GameSystem.GetRealServerDateTime() - GameSave.DailyRewards.TimeLastCollected).TotalSeconds > 172800.0)
		{
			AnalyticSystem.ReportEvent("VVO2.DAILY_REWARDS.RESET_DAILY_REWARDS", new Dictionary<string, object>
			{
				{
					"previousDay",
					GameSave.DailyRewards.Day
				}
			});
			// Specials already acquired are hidden before the calendar goes back to day 0.
			DailyRewardsMenu.HideSpecialItemsIfRequired();
			// The day goes to 0 and the check-in count is passed through unchanged, so the
			// multiplier progress survives a reset.
			GameSave.SetDailyRewardsState(0, GameSystem.GetRealServerDateTime(), GameSave.DailyRewards.NumCheckIns);
		}
	}

	private static void NextDay()
	{
		int day = GameSave.DailyRewards.Day;
		day++;
		// The day wraps after the last configured day: with 20 days, day 19 becomes 20 and then 0,
		// which starts a new cycle and hides the specials already acquired.
		if (day >= DataStorage.DailyRewards.GetNumDays())
		{
			day = 0;
			DailyRewardsMenu.HideSpecialItemsIfRequired();
		}
		// The current server time is passed along with the new day. HasTimeElapsed and
		// ResetIfRequired measure from TimeLastCollected.
		GameSave.SetDailyRewardsState(day, GameSystem.GetRealServerDateTime(), GameSave.DailyRewards.NumCheckIns);
	}

	private static void HideSpecialItemsIfRequired()
	{
		// Only Acquired turns to Hide; a special still in Display stays available in the next
		// cycle.
		if (GameSave.DailyRewards.NecklaceState == DailyRewardsData.SpecialDayState.Acquired)
		{
			GameSave.DailyRewards.NecklaceState = DailyRewardsData.SpecialDayState.Hide;
		}
		if (GameSave.DailyRewards.TotemState == DailyRewardsData.SpecialDayState.Acquired)
		{
			GameSave.DailyRewards.TotemState = DailyRewardsData.SpecialDayState.Hide;
		}
	}
}
