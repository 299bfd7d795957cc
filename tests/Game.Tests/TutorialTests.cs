/*
 * Drives tutorials end to end through the running game: flags set with GameSave.TriggerOnce start
 * them, taps and key presses sent through Play advance or skip them, and the assertions read
 * TutorialController, GameSave, the game state and the objects under the tutorial canvas.
 * StartWith hooks the definition-loaded event so that definitions built by Definition and Step
 * join the loaded ones before the game starts. Each hand-built definition names the flag whose
 * trigger may start it, and the test that changes the game state puts it back in a finally block.
 */
using Tutorial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>
	/// Path prefix of the tutorial UI objects that the tests find with GameObject.Find or tap by
	/// name.
	/// </summary>
	const string Panel = "CanvasRoot/TutorialController/";
	/// <summary>
	/// Path prefix of the cheat window, whose buttons are only looked up or tapped after the "key L
	/// D W" sequence has been played.
	/// </summary>
	const string Cheats = "CanvasRoot/CheatUI/Console(Clone)/Editor/Region/MainCheatWindow/";

	/// <summary>
	/// Starts the game with these tutorials beside the ones it loads.
	/// </summary>
	static void StartWith(params TutorialDefinition[] extra)
	{
		// The lambda captures extra and appends it to DataStorage.Tutorials when DefinitionLoaded
		// fires during StartGame.
		EventManager.VoidDelegate add = () => DataStorage.Tutorials.AddRange(extra);
		EventManager.Load.DefinitionLoaded += add;
		try
		{
			StartGame();
		}
		finally
		{
			// Unhooking in finally, even if StartGame throws, keeps a later start in the same run
			// from adding these definitions a second time.
			EventManager.Load.DefinitionLoaded -= add;
		}
	}

	/// <summary>
	/// Builds a definition of trigger type "trigger" whose triggerFrom is the flag a test later
	/// passes to GameSave.TriggerOnce; the steps keep the order given.
	/// </summary>
	static TutorialDefinition Definition(string id, string triggerFrom, params TutorialStepDefinition[] steps)
	{
		TutorialDefinition definition = new TutorialDefinition();
		definition.id = id;
		definition.triggerType = "trigger";
		definition.triggerFrom = triggerFrom;
		definition.steps.AddRange(steps);
		return definition;
	}

	/// <summary>
	/// Complete is "dismiss" for a step a tap ends, a flag name such as "Done" for a step that flag
	/// ends, or empty where the step ends another way, such as touching its target.
	/// </summary>
	static TutorialStepDefinition Step(string type, string action, string complete)
	{
		TutorialStepDefinition step = new TutorialStepDefinition();
		step.type = type;
		step.action = action;
		step.complete = complete;
		return step;
	}

	/// <summary>
	/// Reads the label the tutorial panel shows for the current message step.
	/// </summary>
	static string Message()
	{
		return GameObject.Find(Panel + "m_message").GetComponent<Text>().text;
	}

	[Fact]
	public void AFlagStartsItsTutorialWhoseMessagesATapDismissesUntilItIsDoneForGood()
	{
		StartGame();
		Assert.False(TutorialController.AnyTutorialActive());

		GameSave.TriggerOnce("CraftHutOpened");
		Assert.True(TutorialController.TutorialActive("CraftHutIntro"));
		Assert.Equal(GameState.Tutorial, GameController.CurrentGameState);
		// The wait lets the message appear before its text is read.
		Play("wait 1");
		Assert.Equal("Tutorial_CraftHutIntro_1", Message());

		Play("tap " + Panel + "m_messageHolder");
		Play("wait 1");
		Assert.Equal("Tutorial_CraftHutIntro_2", Message());
		Play("tap " + Panel + "m_messageHolder");

		// The second tap ends the last step, so the tutorial is marked completed, the state
		// returns to Normal and no replay message is left behind.
		Assert.False(TutorialController.AnyTutorialActive());
		Assert.True(GameSave.TutorialCompleted("CraftHutIntro"));
		Assert.Equal(GameState.Normal, GameController.CurrentGameState);
		Assert.Null(GameObject.Find(Panel + "m_replayMessage"));

		// Triggering the flag again does not even register the completed tutorial.
		GameSave.TriggerOnce("CraftHutOpened");
		Assert.False(TutorialController.HasTutorial("CraftHutIntro"));
	}

	[Fact]
	public void ATapDuringTheOpeningIsIgnoredAndAStepWithSaveLetsALaterLoadResumeAfterIt()
	{
		StartGame();
		GameSave.TriggerOnce("CraftHutOpened");
		// The tap four frames in falls while the message is still opening; message 1 staying up
		// afterwards shows it was ignored.
		Frames(4);
		Play("tap " + Panel + "m_messageHolder");
		Play("wait 1");
		Assert.Equal("Tutorial_CraftHutIntro_1", Message());
		Assert.True(TutorialController.TutorialActive("CraftHutIntro"));

		// Dismissing step 0 saves step 1 with the tutorial still active, so the restart resumes at
		// message 2.
		Play("tap " + Panel + "m_messageHolder");
		TutorialSave save = GameSave.GetTutorial("CraftHutIntro");
		Assert.True(save.active);
		Assert.Equal(1, save.step);

		RestartGame();
		Play("wait 1");
		Assert.Equal("Tutorial_CraftHutIntro_2", Message());
	}

	[Fact]
	public void RequiredFlagsMustAllBeSetAndExcludedOnesNone()
	{
		TutorialDefinition needsReady = Definition("NeedsReady", "Go", Step("Message", "Key_A", "dismiss"));
		needsReady.flagInclude.Add("Ready");
		TutorialDefinition notAfterSkip = Definition("NotAfterSkip", "Go", Step("Message", "Key_B", "dismiss"));
		notAfterSkip.flagExclude.Add("Skip");
		StartWith(needsReady, notAfterSkip);

		// With Skip set and Ready unset, neither tutorial may start, so the Go trigger starts
		// nothing.
		GameSave.TriggerOnce("Skip");
		GameSave.TriggerOnce("Go");
		Assert.False(TutorialController.AnyTutorialActive());

		// Once Ready is set, NeedsReady starts, while NotAfterSkip is not even registered because
		// Skip is still set.
		GameSave.TriggerOnce("Ready");
		GameSave.TriggerOnce("Go");
		Assert.True(TutorialController.TutorialActive("NeedsReady"));
		Assert.False(TutorialController.HasTutorial("NotAfterSkip"));
	}

	[Fact]
	public void TheBackKeyIsIgnoredWhileATutorialIsActiveAndTheCheatPanelSkipsIt()
	{
		StartGame();
		BackHandler handler = new BackHandler();
		BackButtonController.Register(handler);

		// Setting this flag starts the AllResourcesFound tutorial that is checked at the end.
		GameSave.TriggerOnce("AllResources");
		// The registered handler sees no press while that tutorial is active.
		Play("key Escape");
		Assert.Equal(0, handler.presses);

		Play("key L D W");
		// Skipping from the cheat panel completes the tutorial, so the next Escape reaches the
		// handler.
		Play("tap " + Cheats + "SkipTutorial");
		Play("key Escape");
		Assert.Equal(1, handler.presses);
		Assert.True(GameSave.TutorialCompleted("AllResourcesFound"));
	}

	class BackHandler : IBackButtonHandler
	{
		public int presses;

		public void DoBackAction()
		{
			presses++;
		}
	}

	[Fact]
	public void AHaltingStateHoldsTheStepAndLetsItGoOnAfter()
	{
		// Passing true to UpdateGameState puts the game in Dropoff, as the assertion further down
		// confirms, and that state halts this tutorial.
		TutorialDefinition halting = Definition("Halting", "Go", Step("Message", "Key_Wait", "Done"));
		halting.haltOnStates.Add("Dropoff");
		StartWith(halting);
		try
		{
			// Triggered during the halting state, the tutorial is not registered at all.
			GameController.UpdateGameState(true);
			GameSave.TriggerOnce("Go");
			Assert.False(TutorialController.HasTutorial("Halting"));

			GameController.UpdateGameState(false);
			GameSave.TriggerOnce("Go");
			Frames(10);
			Assert.True(TutorialController.IsListeningForFlag("Done"));

			// Entering Dropoff mid-step deactivates the tutorial and stops it listening, so Done
			// set now does not complete it.
			GameController.UpdateGameState(true);
			Frames(10);
			Assert.False(TutorialController.AnyTutorialActive());
			Assert.Equal(GameState.Dropoff, GameController.CurrentGameState);
			Assert.False(TutorialController.IsListeningForFlag("Done"));
			GameSave.TriggerOnce("Done");
			Assert.False(GameSave.TutorialCompleted("Halting"));

			// Leaving Dropoff resumes the same step, which shows its message again and completes
			// on the next Done.
			GameController.UpdateGameState(false);
			Frames(10);
			Assert.True(TutorialController.TutorialActive("Halting"));
			Assert.Equal("Key_Wait", Message());
			GameSave.TriggerOnce("Done");
			Assert.True(GameSave.TutorialCompleted("Halting"));
		}
		finally
		{
			// Puts the game state back even when an assertion fails.
			GameController.UpdateGameState(false);
		}
	}

	[Fact]
	public void ALockedForcedTargetTakesTheOnlyTouchesAndItsTouchCompletesTheStep()
	{
		// The "//" prefix on the target path, the Down highlight and the lock and force flags
		// yield one arrow, an input blocker and a touchable proxy of the button.
		TutorialStepDefinition press = Step("Message", "Key_Press", string.Empty);
		press.target.Add("//" + Cheats + "SaveStates");
		press.highlight = "Down";
		press.lockInput = true;
		press.forceInput = true;
		StartWith(Definition("Press", "Go", press, Step("Give", "LS_5", string.Empty), Step("Resource", "Wood_3", string.Empty)));
		Play("key L D W");
		GameObject button = GameObject.Find(Cheats + "SaveStates");
		GameObject other = GameObject.Find(Cheats + "Close");

		GameSave.TriggerOnce("Go");
		GameObject blocker = GameObject.Find(Panel + "m_inputBlocker");
		Assert.NotNull(blocker);
		Assert.True(TutorialController.HasTargetLock(button));
		Assert.True(TutorialController.CanTouch(button));
		Assert.False(TutorialController.CanTouch(other));
		Assert.Single(GameObject.Find(Panel + "m_arrowHolder").GetComponentsInChildren<TutorialArrow>());

		// Tapping the proxy under the lock holder ends the press step, and the Give and Resource
		// steps run within the same tap, as the currency and item counts show.
		Play("tap " + Panel + "m_lockHolder/SaveStates(Clone)");
		Assert.True(GameSave.TutorialCompleted("Press"));
		Assert.Equal(5, GameSave.GetCurrency("LS"));
		Assert.Equal(3, GameSave.GetItemCount("Wood"));
		// Completion hides the blocker, frees the button, removes the proxy and its TutorialTarget
		// and sets the animator's Open flag to false.
		Assert.False(blocker.activeSelf);
		Assert.False(TutorialController.HasTargetLock(button));
		Assert.True(TutorialController.CanTouch(other));
		Assert.Null(GameObject.Find(Panel + "m_lockHolder/SaveStates(Clone)"));
		Assert.Null(button.GetComponent<TutorialTarget>());
		Assert.False(GameObject.Find(Panel + "m_animator").GetComponent<Animator>().GetBool("Open"));
	}

	/// <summary>
	/// Three tutorials at once lock, unlock and lock again the same button: one proxy stands for it.
	/// </summary>
	[Fact]
	public void ALockTakenAgainKeepsOneProxy()
	{
		TutorialDefinition[] tutorials = new TutorialDefinition[3];
		for (int i = 0; i < 3; i++)
		{
			TutorialStepDefinition press = Step("Message", "Key_Press", string.Empty);
			press.target.Add("//" + Cheats + "SaveStates");
			// Tutorials 0 and 2 lock the button and tutorial 1 does not, so the same button is
			// locked, unlocked and locked again.
			press.lockInput = i != 1;
			press.forceInput = true;
			tutorials[i] = Definition("Press" + i, "Go" + i, press);
		}
		StartWith(tutorials);
		Play("key L D W");
		for (int i = 0; i < 3; i++)
		{
			GameSave.TriggerOnce("Go" + i);
		}
		Play("wait 1");

		Assert.True(TutorialController.TutorialActive("Press2"));
		// Inactive children are counted too, so a second proxy would show up even if hidden.
		Assert.Single(GameObject.Find(Panel + "m_lockHolder").GetComponentsInChildren<Button>(true));
	}
}
