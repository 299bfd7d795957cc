/*
 * Checks start-up: the terms prompt on a first launch, auto play, and the alert queue with its
 * pause, hide and back-key behavior. It also checks that each listed service is created exactly
 * once after a first launch, a reset and a second load of the Loading scene. AssertEachServiceOnce
 * is the shared check: every type in Services must have a single instance, and one
 * GasImplementation object must exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
	/// <summary>
	/// On the terms alert, Button1 accepts and Button0 opens the privacy page, as the two terms
	/// tests show.
	/// </summary>
	const string Accept = "tap CanvasRoot/AlertPop/m_window/Button1";
	const string Privacy = "tap CanvasRoot/AlertPop/m_window/Button0";

	static readonly Type[] Services =
	{
		typeof(ProgressTracking), typeof(SwrveComponent), typeof(OfferwallController), typeof(GameSwrveBridge),
		typeof(BackButtonController), typeof(AnalyticSystem), typeof(DataStorage), typeof(SaveUpgradeController),
		typeof(SoundController), typeof(FacebookController), typeof(SaveController), typeof(GameSave),
		typeof(LocalNotificationController), typeof(LocalClientPlugin), typeof(PlayfabPurchase), typeof(GameServices),
		typeof(GooglePlayStore)
	};

	static GameScenes Screen
	{
		get { return GameSystem.ActiveGameControl.GameScene; }
	}

	static void AssertEachServiceOnce()
	{
		foreach (Type service in Services)
		{
			// A count of zero fails just like a count of two, so this also checks that each
			// service was created.
			Assert.True(UnityEngine.Object.FindObjectsOfType(service).Length == 1, service.Name);
		}
		Assert.Single(UnityEngine.Object.FindObjectsOfType<GameObject>(), go => go.name == "GasImplementation");
	}

	[Fact]
	public void AFirstLaunchAsksForTheTermsThenMakesTheServicesAndShowsTheMenu()
	{
		StartGame(false);
		Assert.True(AlertPop.IsShowing());
		Assert.Equal("gdprTitle", GameObject.Find("CanvasRoot/AlertPop/m_textTitle").GetComponent<UnityEngine.UI.Text>().text);
		Assert.False(GameSave.Exists());

		Play(Accept);
		AssertEachServiceOnce();
		Assert.Null(GameObject.Find("GlobalCreator"));
		Assert.Equal(GameScenes.MENU, Screen);

		RestartGame();
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop"));
		Assert.Equal(GameScenes.MENU, Screen);
	}

	[Fact]
	public void RefusingTheTermsOpensThePrivacyPageAndAsksAgain()
	{
		List<string> log = new List<string>();
		Application.LogCallback record = (message, stack, type) => log.Add(message);
		Application.logMessageReceived += record;
		StartGame(false);
		Play(Privacy);
		Application.logMessageReceived -= record;

		Assert.Contains(log, m => m.StartsWith("OpenURL: ") && m.Contains("privacy"));
		Assert.True(AlertPop.IsShowing());
		Assert.False(GameSave.Exists());
		Assert.Equal(0, PlayerPrefs.GetInt("acceptedTerms"));
	}

	[Fact]
	public void AResetStartsTheGameOverWithOneOfEachService()
	{
		StartGame();
		GameObject oldSave = UnityEngine.Object.FindObjectOfType<GameSave>().gameObject;
		GameControlAccess.ResetGame();
		Program.Run(1f);

		// A destroyed Unity object compares equal to null with ==, which Assert.Null would not
		// see, so the old GameSave object is checked this way.
		Assert.True(oldSave == null);
		AssertEachServiceOnce();
		Assert.Equal("Loading", SceneManager.GetActiveScene().name);
		Assert.Equal(GameScenes.MENU, Screen);
	}

	[Fact]
	public void ASecondRunOfTheCreatorKeepsTheServicesThatAreUp()
	{
		StartGame();
		// Loading the Loading scene again must keep the same GameSave instance instead of creating
		// a second one.
		GameSave save = UnityEngine.Object.FindObjectOfType<GameSave>();
		SceneManager.LoadScene("Loading");
		Program.Run(1f);

		AssertEachServiceOnce();
		Assert.Same(save, UnityEngine.Object.FindObjectOfType<GameSave>());
	}

	[Fact]
	public void AutoPlayOpensTheGameScreenOnceAtTheNextLoad()
	{
		// Auto play covers only the next load: the first start opens the game screen, and the load
		// after a reset shows the menu.
		GameControlAccess.SetAutoPlay();
		StartGame();
		Assert.Equal(GameScenes.GAME, Screen);

		GameControlAccess.ResetGame();
		Program.Run(1f);
		Assert.Equal(GameScenes.MENU, Screen);
	}

	[Fact]
	public void QueuedAlertsShowInTurnAndEachTapRunsItsOwnCallback()
	{
		StartGame();
		List<string> closed = new List<string>();
		Action<string, int> onClose = (id, button) => closed.Add(id + button);
		AlertPop.ShowAlert("first", "AP_A", "AP_A", onClose);
		AlertPop.ShowYesNo("second", "AP_B", "AP_B", onClose);
		AlertPop.ShowAlert("third", "AP_C", "AP_C", onClose);

		Play("tap CanvasRoot/AlertPop/m_window/Button0");
		Assert.Equal("AP_B", GameObject.Find("CanvasRoot/AlertPop/m_textTitle").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal(Color.green, GameObject.Find("CanvasRoot/AlertPop/m_window/Button0").GetComponent<UnityEngine.UI.Image>().color);
		Assert.Equal(Color.red, GameObject.Find("CanvasRoot/AlertPop/m_window/Button1").GetComponent<UnityEngine.UI.Image>().color);
		Play("tap CanvasRoot/AlertPop/m_window/Button1");
		Play("tap CanvasRoot/AlertPop/m_window/Button0");

		Assert.Equal(new List<string> { "first0", "second1", "third0" }, closed);
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop"));
	}

	[Fact]
	public void APauseWithNoneOpenShowsNothingOnResumeAndHidingAnIdDropsItsQueuedAlerts()
	{
		StartGame();
		AlertPop.Pause();
		AlertPop.Resume();
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop"));

		AlertPop.ShowBlocker("loading", "AP_A", "AP_A");
		AlertPop.ShowBlocker("loading", "AP_B", "AP_B");
		AlertPop.Hide("loading");
		Assert.Null(GameObject.Find("CanvasRoot/AlertPop"));
	}

	[Fact]
	public void TheBackKeyClosesTheMenuShownButNotUnderAnAlert()
	{
		StartGame();
		GameObject menu = new GameObject("OptionsMenu", typeof(OptionsMenu));
		MenuController.Show("OptionsMenu");
		AlertPop.ShowAlert("alert", "AP_A", "AP_A");
		Play("key Escape");
		Assert.True(menu.activeSelf);

		Play("tap CanvasRoot/AlertPop/m_window/Button0");
		Play("wait 1");
		Play("key Escape");
		Assert.False(menu.activeSelf);
	}
}
