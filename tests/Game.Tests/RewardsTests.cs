/*
 * Drives the daily-rewards calendar, the collections list, the social account prompt, currency
 * spend feedback and the top bar through scripted steps. These steps are taps on object paths,
 * waits and key presses. Each test then checks the save, the shown text and the events raised.
 * Many tests move to the game screen with OpenGameScreen and use LastCollected to set when the
 * calendar was last collected, so the next collect lands on a chosen day. Event handlers are added
 * before a step and removed after it. A swapped cloud script handler is put back in a finally
 * block, so later tests reach the local server again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardsTests : GameTest
{
	/// <summary>
	/// Step strings for the calendar's collect button, the game screen's calendar button and a day
	/// tile cloned under m_rewardItemsRoot.
	/// </summary>
	const string Collect = "tap CanvasRoot/DailyRewardsMenu/Collect";
	const string OpenCalendar = "tap GameSystem/GameScreen/DailyRewardsButton";
	const string FirstTile = "tap CanvasRoot/DailyRewardsMenu/m_rewardItemsRoot/DailyRewardItem(Clone)";

	static DailyRewardsMenu Calendar
	{
		// The true argument includes inactive children, so the calendar is found even while it is
		// closed and IsOpened can be asserted false.
		get { return GameObject.Find("CanvasRoot").GetComponentInChildren<DailyRewardsMenu>(true); }
	}

	static void OpenGameScreen()
	{
		// Leaves the game screen first when already on it, so the final GotoGame tap always enters
		// the game screen anew and whatever the game does on entry runs again.
		if (GameSystem.ActiveGameControl.GameScene == GameScenes.GAME)
		{
			Play("tap GameSystem/GameScreen/GotoMenu");
		}
		Play("tap GameSystem/MenuScreen/GotoGame");
	}

	/// <summary>
	/// The calendar as it stands the given hours after the last collection.
	/// </summary>
	static void LastCollected(int day, double hoursAgo, int checkIns)
	{
		// Stores the day, the check-in count and a collection time set back from the server clock.
		// A gap of 25 hours makes the next day due, while the gap test shows that 47 hours keeps
		// the day and 49 hours resets it.
		GameSave.SetDailyRewardsState(day, GameSystem.GetRealServerDateTime().AddHours(-hoursAgo), checkIns);
	}

	/// <summary>
	/// Day one pays 20 FD, shown as 20 in the reward menu and as 20 of 500 in the top bar after a 2
	/// second wait. A second collect 30 seconds later only closes the calendar with the day still
	/// 1. Setting the last collection 25 hours back makes the calendar open again on entering the
	/// game screen, and day two sets hasNecklacePart2 on the lab storage save.
	/// </summary>
	[Fact]
	public void OnceTriggeredTheCalendarOpensWithTheGameAndDayOneFillsTheFoodCounter()
	{
		StartGame();
		// Sets the calendar's once-trigger so that entering the game screen opens the calendar by
		// itself.
		GameSave.TriggerOnce("dailyRewards");
		OpenGameScreen();
		Assert.True(Calendar.IsOpened);

		Play(Collect);
		Assert.Equal(20, GameSave.GetCurrency("FD"));
		Assert.Equal("20", Text("CanvasRoot/RewardMenu/m_fdAmount"));
		Play("wait 2");
		Assert.Equal("20 / 500", Text("GameSystem/GameScreen/TopBar/FD/m_text"));

		// Waiting is not enough for the next day; a day on the server clock is.
		Play("tap CanvasRoot/RewardMenu/Close");
		Play("wait 30");
		Play(OpenCalendar);
		Play(Collect);
		Assert.False(Calendar.IsOpened);
		Assert.Equal(1, GameSave.DailyRewards.Day);
		// Day 1 collected 25 hours ago with one check-in is more than a day but under two, so day
		// two is due.
		LastCollected(1, 25, 1);
		OpenGameScreen();
		Assert.True(Calendar.IsOpened);

		// Day two puts the necklace's second piece in the lab's storage.
		Play(Collect);
		Assert.True(((LabStorageSave)GameSave.InteractiveObjects.GetObject("labstorage")).hasNecklacePart2);
		Assert.Equal("Resource_necklacePart2", Text("CanvasRoot/DailyRewardCraftingElementMenu/m_itemName"));
		Assert.Equal(2, GameSave.DailyRewards.Day);
	}

	/// <summary>
	/// Days 4 and 9 are made due in turn. On each, the id and amount reported by the spin event
	/// must match the selected slice and show up in the save, the calendar must close and the day
	/// must move to day + 1.
	/// </summary>
	[Fact]
	public void AWheelDayAwardsTheSliceTheWheelStopsOnAndTheNextWheelDaySpinsAgain()
	{
		StartGame();
		OpenGameScreen();
		foreach (int day in new[] { 4, 9 })
		{
			LastCollected(day, 25, 1);
			string won = null;
			int amount = 0;
			// Keeps the last id and amount reported; it is removed after the wait so that the next
			// round's handler is the only one recording.
			EventManager.StringIntDelegate record = (id, n) => { won = id; amount = n; };
			EventManager.Game.DailyRewardWheelSpinComplete += record;
			Play(OpenCalendar);
			Play(Collect);
			// The 8 second wait gives the wheel time to stop and raise
			// DailyRewardWheelSpinComplete before the handler is removed.
			Play("wait 8");
			EventManager.Game.DailyRewardWheelSpinComplete -= record;

			Assert.NotNull(won);
			DailyRewardsWheelSlice stoppedOn = Array.Find(Calendar.GetComponentsInChildren<DailyRewardsWheelSlice>(true), s => s.IsSelected);
			Assert.Equal(won, stoppedOn.RewardId);
			Assert.Equal(amount, stoppedOn.RewardAmount);
			// Two-letter prize ids are read back as currencies and all others as item counts.
			Assert.Equal(amount, won.Length == 2 ? GameSave.GetCurrency(won) : GameSave.GetItemCount(won));
			Assert.False(Calendar.IsOpened);
			Assert.Equal(day + 1, GameSave.DailyRewards.Day);
			Play("key Escape");
			// Zeroing both the currency and the item under the prize id clears whichever one it
			// was, so the next round's count equals only its own prize.
			GameSave.SetCurrency(won, 0);
			GameSave.SetItem(won, "resource", 0);
		}

		// A new game gives back the art of the old wheel's item slices.
		Sprite art = Calendar.GetComponentsInChildren<DailyRewardsWheelSlice>(true)[2].transform.Find("m_itemImage").GetComponent<Image>().sprite;
		// The reset plus a one-second run rebuilds the game before the calendar is looked up
		// again.
		GameControlAccess.ResetGame();
		Program.Run(1f);
		// NotSame compares references, so the sprite loaded under the same name for the new
		// calendar must be a different object.
		Assert.NotSame(art, AssetLoader.GetSprite(art.name, Calendar));
	}

	/// <summary>
	/// With day 7 and 6 check-ins, 47 hours after collection leaves the day at 7. 49 hours returns
	/// it to 0 while NumCheckIns stays 6.
	/// </summary>
	[Fact]
	public void AGapOfMoreThanTwoDaysReturnsTheCalendarToDayZeroAndKeepsTheCheckIns()
	{
		StartGame();
		OpenGameScreen();
		LastCollected(7, 47, 6);
		Play(OpenCalendar);
		Assert.Equal(7, GameSave.DailyRewards.Day);
		Play(FirstTile);

		LastCollected(7, 49, 6);
		Play(OpenCalendar);
		Assert.Equal(0, GameSave.DailyRewards.Day);
		Assert.Equal(6, GameSave.DailyRewards.NumCheckIns);
		Play(Collect);
	}

	/// <summary>
	/// Day 5 was collected 25 hours ago with 5 check-ins. The tile tap and the reopen must show 6,
	/// and after collecting, FD must be 45 and NumCheckIns still 6, so the reopen added no seventh.
	/// </summary>
	[Fact]
	public void TheSixthCheckInEarnsTheSecondTierAndReopeningCountsItOnce()
	{
		StartGame();
		OpenGameScreen();
		LastCollected(5, 25, 5);
		Play(OpenCalendar);
		Play(FirstTile);
		Play(OpenCalendar);
		Assert.Equal("6", Text("CanvasRoot/DailyRewardsMenu/m_totalCheckInsText"));
		Play(Collect);
		Assert.Equal(45, GameSave.GetCurrency("FD"));
		Assert.Equal(6, GameSave.DailyRewards.NumCheckIns);
	}

	/// <summary>
	/// One pearl makes the second collection read 1/2 followed by the pearl's key. The beach
	/// collection reads 0/2 with nothing after its trailing space.
	/// </summary>
	[Fact]
	public void TheCollectionsListWhatWasFound()
	{
		StartGame();
		OpenGameScreen();
		GameSave.GainItem("pearl", "resource", 1);
		Play("tap GameSystem/GameScreen/CollectionsButton");
		Assert.Equal("Collection_beach", Text("CanvasRoot/CollectionsMenu/Collection0/m_name"));
		Assert.Equal("0/2 ", Text("CanvasRoot/CollectionsMenu/Collection0/m_found"));
		Assert.Equal("1/2 Collectible_pearl", Text("CanvasRoot/CollectionsMenu/Collection1/m_found"));
	}

	/// <summary>
	/// The callback handed to the prompt must receive true for the Override tap, and no menu may
	/// remain showing afterwards.
	/// </summary>
	[Fact]
	public void TheSocialAccountPromptHandsOnTheChoice()
	{
		StartGame();
		bool? chosen = null;
		FacebookOverrideMenu.PromptForFacebookOverride(choice => chosen = choice);
		Play("tap CanvasRoot/FacebookOverrideMenu/Override");
		Assert.True(chosen);
		Assert.False(MenuController.IsShowing());
	}

	/// <summary>
	/// Spending 2 of 3 LS with VersionLabel as the source spawns a FloatingCurrency clone under it
	/// reading -2 LS_Multiple. Once the source moves 100 units right, one frame later the float
	/// shares its x and sits above it. CurrencySpent is raised once, and the float is gone after 3
	/// seconds.
	/// </summary>
	[Fact]
	public void ASpendFloatsOverItsSourceAndIsToldOnceWhereNoCounterShowsIt()
	{
		StartGame();
		GameSave.SetCurrency("LS", 3);
		GameObject source = GameObject.Find("GameSystem/MenuScreen/VersionLabel");
		int told = 0;
		EventManager.StringDelegate count = currency => told++;
		EventManager.System.CurrencySpent += count;
		Assert.True(GameSave.UseCurrency("LS", 2, "test", source));
		Play("wait 0");
		Assert.Equal("-2 LS_Multiple", Text("GameSystem/MenuScreen/VersionLabel/FloatingCurrency(Clone)/m_text"));
		Transform floating = GameObject.Find("GameSystem/MenuScreen/VersionLabel/FloatingCurrency(Clone)").transform;
		source.transform.position += new Vector3(100f, 0f, 0f);
		Frames(1);
		Assert.Equal(source.transform.position.x, floating.position.x);
		Assert.True(floating.position.y > source.transform.position.y);
		Play("wait 3");
		EventManager.System.CurrencySpent -= count;
		Assert.Equal(1, told);
		Assert.Null(GameObject.Find("GameSystem/MenuScreen/VersionLabel/FloatingCurrency(Clone)"));
	}

	/// <summary>
	/// Day 19 collected 25 hours ago makes the next collect the totem day. Totem5 must then be in
	/// the server inventory, the totem once-trigger set, the day back at 0 and the totem state
	/// Hide.
	/// </summary>
	[Fact]
	public void TheLastDaysTotemIsGiftedThroughTheServerAndTheCalendarStartsAgainWithoutIt()
	{
		StartGame();
		OpenGameScreen();
		LastCollected(19, 25, 1);
		Play(OpenCalendar);
		Play(Collect);
		Assert.Contains(GameSave.ServerInventory, item => item.ItemId == "Totem5");
		Assert.True(GameSave.HasTriggeredOnce(DailyRewardsMenu.TotemTriggerOnce));
		Assert.Equal(0, GameSave.DailyRewards.Day);
		Assert.Equal(DailyRewardsData.SpecialDayState.Hide, GameSave.DailyRewards.TotemState);
	}

	/// <summary>
	/// Asking for the calendar twice must not double the award. After the day-five setup, the final
	/// collect must leave FD at 50 and the day at 6.
	/// </summary>
	[Fact]
	public void ACalendarAskedForTwiceStillAwardsEachDayOnce()
	{
		StartGame();
		OpenGameScreen();
		Play(OpenCalendar);
		Play(OpenCalendar);
		Play(Collect);
		// The calendar shows again; a day not yet reached closes it.
		Calendar.GetComponentsInChildren<DailyRewardsMenuItem>()[5].SelectItem();
		Play("tap CanvasRoot/RewardMenu/Close");
		// Day 5 with zero check-ins, collected 25 hours back, makes day six due.
		LastCollected(5, 25, 0);
		Play(OpenCalendar);
		Play(Collect);
		Assert.Equal(50, GameSave.GetCurrency("FD"));
		Assert.Equal(6, GameSave.DailyRewards.Day);
	}

	/// <summary>
	/// Every cloud request is answered with an error, so the totem gift fails and the once-trigger
	/// stays unset. A later deeplink gift of Totem1 must still not set it, which shows that the
	/// failed collect left no handler waiting on a gift response.
	/// </summary>
	[Fact]
	public void ATotemTheServerRefusesLeavesNoListenerForALaterGift()
	{
		StartGame();
		OpenGameScreen();
		LastCollected(19, 25, 1);
		// Answers at once through OnCloudScriptResponse with an error object instead of passing
		// the call on to the local server.
		EventManager.StringObjectDelegate refuse = (function, arguments) => EventManager.Cloud.OnCloudScriptResponse(function, new PlayFab.Json.JsonObject { { "error", "Server busy" } });
		EventManager.Cloud.CloudScriptRequest -= LocalGameServer.HandleCloudScriptRequest;
		EventManager.Cloud.CloudScriptRequest += refuse;
		try
		{
			Play(OpenCalendar);
			Play(Collect);
		}
		finally
		{
			// Runs even if a step throws; otherwise later tests would keep getting the error
			// reply.
			EventManager.Cloud.CloudScriptRequest -= refuse;
			EventManager.Cloud.CloudScriptRequest += LocalGameServer.HandleCloudScriptRequest;
		}
		Assert.False(GameSave.HasTriggeredOnce(DailyRewardsMenu.TotemTriggerOnce));

		EventManager.Cloud.OnCloudScriptRequest("Deeplinking", "gift^Totem1");
		Assert.False(GameSave.HasTriggeredOnce(DailyRewardsMenu.TotemTriggerOnce));
	}

	/// <summary>
	/// With 3 LS and a cost of 5, both taps fail. A later direct spend of 2 brings LS to 1, and
	/// after 3 seconds m_onSuccess has still not fired, so the failed taps left nothing that a
	/// later spend could complete.
	/// </summary>
	[Fact]
	public void ASpendButtonShortOfItsPriceSucceedsOnNoLaterSpend()
	{
		StartGame();
		GameSave.SetCurrency("LS", 3);
		GameObject go = new GameObject("SpendButton", typeof(RectTransform), typeof(Button), typeof(CurrencySpendButton));
		// Parented under MenuScreen so that the path GameSystem/MenuScreen/SpendButton reaches it.
		go.transform.SetParent(GameObject.Find("GameSystem/MenuScreen").transform);
		CurrencySpendButton button = go.GetComponent<CurrencySpendButton>();
		button.m_currency = "LS";
		button.m_cost = 5;
		button.m_handleSpend = true;
		int succeeded = 0, failed = 0;
		button.m_onSuccess.AddListener(() => succeeded++);
		button.m_onFailure.AddListener(() => failed++);

		Play("tap GameSystem/MenuScreen/SpendButton");
		Play("tap GameSystem/MenuScreen/SpendButton");
		Assert.Equal(2, failed);
		Assert.True(GameSave.UseCurrency("LS", 2, "test", GameObject.Find("GameSystem/MenuScreen/VersionLabel")));
		Play("wait 3");
		Assert.Equal(0, succeeded);
		Assert.Equal(1, GameSave.GetCurrency("LS"));
	}

	/// <summary>
	/// Locking and then unlocking FD with nothing earned in between must raise CurrencyEarned zero
	/// times over 2 seconds. A second CurrencyTopBar made afterwards must be the one
	/// CurrencyTopBar.instance returns after leaving the game screen.
	/// </summary>
	[Fact]
	public void TheTopBarCountsNoEarningWhenLockedIdleAndStaysFoundBehindAnother()
	{
		StartGame();
		OpenGameScreen();
		int earned = 0;
		EventManager.StringDelegate count = currency => earned++;
		EventManager.System.CurrencyEarned += count;
		CurrencyDisplay.LockCurrency("FD", true);
		CurrencyDisplay.LockCurrency("FD", false);
		Play("wait 2");
		EventManager.System.CurrencyEarned -= count;
		Assert.Equal(0, earned);

		GameObject second = new GameObject("SecondTopBar", typeof(CurrencyTopBar));
		Play("tap GameSystem/GameScreen/GotoMenu");
		Assert.Same(second.GetComponent<CurrencyTopBar>(), CurrencyTopBar.instance);
	}
}
