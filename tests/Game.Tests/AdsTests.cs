/*
 * Checks the ad flow from request to reward: campaigns shown through AdPop or VeltaliaAdSystem,
 * their rewards in GameSave currencies, session and daily caps, group campaign picks, cloud-script
 * requests and timed offers. Tests subscribe handlers to the static EventManager and
 * VeltaliaAdEvents delegates and remove them once the request returns, so a handler only hears
 * what that call raises. Ask and Plays wrap the two loops used most: request-and-listen, and
 * play-and-dismiss.
 */
using System;
using System.Collections.Generic;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdsTests : GameTest
{
	/// <summary>
	/// The handler is attached only for the length of one OnCloudScriptRequest call, so a reply
	/// raised later is missed and null is returned. If several replies come, the last one wins, and
	/// each is cast to JsonObject.
	/// </summary>
	static JsonObject Ask(string function, object arguments)
	{
		JsonObject reply = null;
		EventManager.StringObjectDelegate hear = (f, a) => reply = (JsonObject)a;
		EventManager.Cloud.CloudScriptResponse += hear;
		EventManager.Cloud.OnCloudScriptRequest(function, arguments);
		EventManager.Cloud.CloudScriptResponse -= hear;
		return reply;
	}

	/// <summary>
	/// Asks for the campaign the given number of times, one frame apart, and counts only callbacks
	/// that report success and arrive before it returns.
	/// </summary>
	static int Plays(string campaign, int times)
	{
		int played = 0;
		for (int i = 0; i < times; i++)
		{
			VeltaliaAdSystem.PlayAd(campaign, ok => played += ok ? 1 : 0);
			Frames(1);
			RewardMenu menu = UnityEngine.Object.FindObjectOfType<RewardMenu>();
			// Any reward menu left open is hidden, so each round starts with none showing.
			if (menu != null) menu.Hide();
		}
		return played;
	}

	[Fact]
	public void AnAdShownThroughAdPopPlaysOnTheTestNetworkAndItsRewardLandsInTheCurrencies()
	{
		// The recorder goes on before StartGame because ads_ready is expected while the game
		// starts.
		List<string> events = new List<string>();
		EventManager.StringDictionaryDelegate record = (name, parameters) => events.Add(name);
		EventManager.System.EventTriggered += record;
		StartGame();
		EventManager.System.EventTriggered -= record;
		Assert.Contains("ads_ready", events);

		Dictionary<string, object> played = null;
		VeltaliaAdEvents.StringBoolStringFloatDictionaryStringObjectDictionaryDelegate hear = (id, ok, rewards, extra) => played = extra;
		VeltaliaAdEvents.AdPlayedResponse += hear;
		// The handler comes off right after ShowAd, so the played response has to be raised within
		// that call; otherwise played stays null and the lookups below throw.
		AdPop.ShowAd("ADC001");
		VeltaliaAdEvents.AdPlayedResponse -= hear;
		Frames(2);

		Assert.Equal("TestAdNetwork", played["network"]);
		// The extra data lists the networks that failed before the one that played.
		Assert.Equal(new List<string> { "supersonic" }, played["network_failure"]);
		Assert.False(AdPop.Instance.gameObject.activeSelf);
		Assert.Equal("rewardAd", Text("CanvasRoot/RewardMenu/m_source"));
		Assert.Equal("20", Text("CanvasRoot/RewardMenu/m_fdAmount"));
		Assert.Equal(20, GameSave.GetCurrency("FD"));
		// The 20 FD reward must still be there after a restart, so it has to have been saved.
		RestartGame();
		Assert.Equal(20, GameSave.GetCurrency("FD"));
	}

	[Fact]
	public void AFailedAdOffersRetryAndNevermind()
	{
		StartGame();
		// ADC004 is the campaign these tests expect to fail.
		AdPop.ShowAd("ADC004");
		Frames(1);
		// Labels are compared upper-cased, so any casing of the AP_RETRY and AP_NEVERMIND keys
		// passes.
		Assert.Equal("AP_RETRY", Text("CanvasRoot/AlertPop/m_window/Button0/Label").ToUpperInvariant());
		Assert.Equal("AP_NEVERMIND", Text("CanvasRoot/AlertPop/m_window/Button1/Label").ToUpperInvariant());

		Play("tap CanvasRoot/AlertPop/m_window/Button0");
		// Retrying the failing campaign leaves an alert showing.
		Assert.True(AlertPop.IsShowing());
		Play("tap CanvasRoot/AlertPop/m_window/Button1");
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop/m_window"));
		Assert.False(AdPop.Instance.gameObject.activeSelf);
		Assert.Equal(0, GameSave.GetCurrency("LS"));
	}

	[Fact]
	public void APassiveAdShowsNoPopupAndGivesTheSoundBack()
	{
		StartGame();
		float volume = AudioListener.volume;
		// Passing true plays the ad without the AdPop window; ADC003 gives its 5 TP at once, and
		// the listener volume must be what it was before.
		AdPop.ShowAd("ADC003", true);
		Assert.False(AdPop.Instance.gameObject.activeSelf);
		Assert.Equal(5, GameSave.GetCurrency("TP"));
		Assert.Equal(volume, AudioListener.volume);

		// A passive ad that fails shows no alert either.
		AdPop.ShowAd("ADC004", true);
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop/m_window"));
		Assert.Equal(volume, AudioListener.volume);
	}

	[Fact]
	public void ARequestBeforeTheAdSystemStartsIsAnsweredOnce()
	{
		// Only the ad system component is built, with no StartGame, so both requests arrive before
		// the system has started. played counts failure answers and shown counts availability
		// answers; each request must be answered exactly once.
		new GameObject("GasImplementation", typeof(VeltaliaAdSystem));
		int played = 0, shown = 0;
		VeltaliaAdEvents.StringStringStringObjectDictionaryDelegate failed = (id, error, extra) => played++;
		VeltaliaAdEvents.StringBoolStringObjectDictionaryDelegate answered = (id, available, extra) => shown++;
		VeltaliaAdEvents.AdFailedResponse += failed;
		VeltaliaAdEvents.CanShowAdResponse += answered;
		VeltaliaAdEvents.OnPlayAdRequest("ADC001", new Dictionary<string, object>());
		VeltaliaAdEvents.OnCanShowAdRequest("ADC001", new Dictionary<string, object>());
		VeltaliaAdEvents.AdFailedResponse -= failed;
		VeltaliaAdEvents.CanShowAdResponse -= answered;
		Assert.Equal(1, played);
		Assert.Equal(1, shown);
	}

	[Fact]
	public void ACampaignPastItsSessionOrDailyCapIsRefused()
	{
		StartGame();
		// Three of four plays succeed in one session, and the fourth request is refused.
		Assert.Equal(3, Plays("ADC001", 4));
		Assert.Equal(VeltaliaAdSystem.CanPlayResult.No, VeltaliaAdSystem.CanPlay("ADC001"));

		RestartGame();
		// After a restart only two of three play: 3 + 2 = 5 in all, and 5 plays at 20 FD each give
		// the 100 FD.
		Assert.Equal(2, Plays("ADC001", 3));
		Assert.Equal(100, GameSave.GetCurrency("FD"));
	}

	[Fact]
	public void TheAdControlCapsEachAdTypeOverItsCampaigns()
	{
		StartGame();
		AdControlDefinition control = new AdControlDefinition();
		// A cap of one video per session counts plays of every campaign, so one ADC001 play blocks
		// ADC003.
		control.maxVideoPerSession = 1;
		VeltaliaAdSystem.AdControl = control;
		Plays("ADC001", 1);
		Assert.Equal(VeltaliaAdSystem.CanPlayResult.MaxVideoPerSessionReached, VeltaliaAdSystem.CanPlay("ADC003"));
	}

	[Fact]
	public void AGroupKeepsItsCampaignForItsGroupTime()
	{
		StartGame();
		List<string> picks = new List<string>();
		VeltaliaAdEvents.StringStringDelegate hear = (group, campaign) => picks.Add(campaign);
		VeltaliaAdEvents.GroupCampaignUpdated += hear;
		Assert.Equal(VeltaliaAdSystem.CanPlayResult.Yes, VeltaliaAdSystem.CanPlayGroup("videos"));
		// A second call within the group time announces no new pick.
		VeltaliaAdSystem.CanPlayGroup("videos");
		Assert.Single(picks);
		// Moving the group's pick time an hour back ends its hold, so the next call picks again.
		VeltaliaAdSystem.GetGroup("videos").time -= TimeSpan.FromSeconds(3600);
		VeltaliaAdSystem.CanPlayGroup("videos");
		VeltaliaAdEvents.GroupCampaignUpdated -= hear;
		Assert.Equal(2, picks.Count);
		// A group that doesn't exist gives No.
		Assert.Equal(VeltaliaAdSystem.CanPlayResult.No, VeltaliaAdSystem.CanPlayGroup("none"));
	}

	[Fact]
	public void TheDailyGiftThroughDeeplinkingLandsInTheServerInventoryAndARevokeTakesItAway()
	{
		StartGame();
		// gift^Totem5 is expected to grant the item, which shows in ServerInventory after a
		// restart.
		Assert.True((bool)Ask("Deeplinking", "gift^Totem5")["itemgranted"]);
		RestartGame();
		ServerInventoryItem totem = Assert.Single(GameSave.ServerInventory);
		Assert.Equal("Totem5", totem.ItemId);

		// A revoke answers with the instance id it removed.
		Assert.Equal(totem.ItemInstanceId, Ask("RevokeInventoryItem", totem.ItemInstanceId)["revoked"]);
		Assert.Empty(GameSave.ServerInventory);
		// Revoking the same instance again, an unknown deeplink kind and DeleteVillage with null
		// each answer with an error key.
		Assert.True(Ask("RevokeInventoryItem", totem.ItemInstanceId).ContainsKey("error"));
		Assert.True(Ask("Deeplinking", "bonus^LS").ContainsKey("error"));
		Assert.True(Ask("DeleteVillage", null).ContainsKey("error"));
	}

	[Fact]
	public void AStartEventOpensTheStarterPackOfferOnce()
	{
		StartGame();
		// The offer is not shown on the first start, only on the next one, and once closed it
		// doesn't return.
		Assert.Null(GameObject.Find("CanvasRoot/StarterPackOfferMenu"));
		RestartGame();
		Assert.Equal("StarterPackOffer", Text("CanvasRoot/StarterPackOfferMenu/Label"));
		Play("tap CanvasRoot/StarterPackOfferMenu/Close");
		RestartGame();
		Assert.Null(GameObject.Find("CanvasRoot/StarterPackOfferMenu"));
	}

	[Fact]
	public void ThePromoButtonShowsWithinItsFirstDayAndAgainFromTheThirdToTheFourth()
	{
		StartGame();
		string button = "GameSystem/MenuScreen/FishTycoonPromoButton";
		Assert.Null(GameObject.Find(button));
		// Display is called before the restart, and the button shows after the restart.
		FishTycoonPromoButton.Display();
		RestartGame();
		Assert.NotNull(GameObject.Find(button));
		// Of 30, 80 and 100 hours since the display time, only 80 falls between the third and
		// fourth day, so only that one shows the button.
		foreach (int hours in new[] { 30, 80, 100 })
		{
			// The time is stored as DateTime.ToString() text, in the current culture's format.
			PlayerPrefs.SetString("FishTycoonPromoDisplayTime", DateTime.UtcNow.AddHours(-hours).ToString());
			PlayerPrefs.Save();
			RestartGame();
			Assert.Equal(hours == 80, GameObject.Find(button) != null);
		}
	}
}
