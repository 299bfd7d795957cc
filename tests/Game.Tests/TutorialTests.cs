using System.Collections.Generic;
using System.Reflection;
using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameTest
{
	TutorialController m_tutorial;
	Text m_message;

	/// <summary>
	/// The definitions, the save and the tutorial panel as the Loading scene holds them; the
	/// extra definitions join those the game loads before the game is in.
	/// </summary>
	void Load(params TutorialDefinition[] extra)
	{
		new GameObject("DataStorage", typeof(DataStorage));
		new GameObject("GameSave", typeof(GameSave));
		GameObject canvas = new GameObject("CanvasRoot", typeof(Canvas), typeof(CanvasScaler));
		m_tutorial = BuildController(canvas.transform);
		m_message = (Text)Get(m_tutorial, "m_message");

		EventManager.Game.OnLoadingControlStarted();
		DataStorage.Tutorials.AddRange(extra);
		EventManager.Save.OnGameSaveLoaded(new Dictionary<string, SaveValue>());
		EventManager.Load.OnGameLoaded();
	}

	/// <summary>
	/// As the host's scene builds it.
	/// </summary>
	static TutorialController BuildController(Transform canvas)
	{
		GameObject go = new GameObject("TutorialController");
		go.SetActive(false);
		go.transform.SetParent(canvas, false);
		go.AddComponent<RectTransform>();
		TutorialController tutorial = go.AddComponent<TutorialController>();
		Set(tutorial, "m_canvasRect", canvas.GetComponent<RectTransform>());

		RuntimeAnimatorController panel = new RuntimeAnimatorController();
		panel.AddState("Closed", 0f);
		panel.AddState("Opening", 0.3f);
		panel.AddState("Opened", 0f);
		panel.AddState("Closing", 0.3f);
		panel.AddState("Reclosing", 0.3f);
		panel.AddTransition("Closed", "Opening", "Open", true);
		panel.AddTransition("Opening", "Opened");
		panel.AddTransition("Opened", "Closing", "Open", false);
		panel.AddTransition("Opened", "Reclosing", "Reopen", true);
		panel.AddTransition("Closing", "Closed");
		panel.AddTransition("Reclosing", "Opening");
		((Animator)Get(tutorial, "m_animator")).runtimeAnimatorController = panel;

		GameObject villain = new GameObject("villain");
		villain.transform.SetParent((Transform)Get(tutorial, "m_messageHolder"), false);
		((TinyDictionary.StringGameObject)Get(tutorial, "m_speakers")).Add("villain", villain);
		foreach (string arrow in new[] { "m_normalArrow", "m_uiArrow" })
		{
			GameObject template = (GameObject)Get(tutorial, arrow);
			template.SetActive(false);
			template.AddComponent<TutorialArrow>();
		}
		go.SetActive(true);
		return tutorial;
	}

	static object Get(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
	}

	static TutorialDefinition Definition(string id, string triggerFrom, params TutorialStepDefinition[] steps)
	{
		TutorialDefinition definition = new TutorialDefinition();
		definition.id = id;
		definition.triggerType = "trigger";
		definition.triggerFrom = triggerFrom;
		definition.steps.AddRange(steps);
		return definition;
	}

	static TutorialStepDefinition Step(string type, string action, string complete)
	{
		TutorialStepDefinition step = new TutorialStepDefinition();
		step.type = type;
		step.action = action;
		step.complete = complete;
		return step;
	}

	static void Tap()
	{
		Input.PressMouseButton(0);
		Frames(1);
	}

	[Fact]
	public void AFlagStartsItsTutorialWhoseMessagesATapDismissesUntilItIsDoneForGood()
	{
		Load();
		Assert.False(TutorialController.AnyTutorialActive());

		GameSave.TriggerOnce("CraftHutOpened");
		Assert.True(TutorialController.TutorialActive("CraftHutIntro"));
		Assert.Equal(GameState.Tutorial, GameController.CurrentGameState);
		Frames(10);
		Assert.Equal("Tutorial_CraftHutIntro_1", m_message.text);

		Tap();
		Frames(15);
		Assert.Equal("Tutorial_CraftHutIntro_2", m_message.text);
		Tap();
		Frames(10);

		Assert.False(TutorialController.AnyTutorialActive());
		Assert.True(GameSave.TutorialCompleted("CraftHutIntro"));
		Assert.Equal(GameState.Normal, GameController.CurrentGameState);
		Assert.False(((GameObject)Get(m_tutorial, "m_replayMessage")).activeSelf);

		GameSave.TriggerOnce("CraftHutOpened");
		Assert.False(TutorialController.HasTutorial("CraftHutIntro"));
	}

	[Fact]
	public void ATapDuringTheOpeningIsIgnoredAndAStepWithSaveLetsALaterLoadResumeAfterIt()
	{
		Load();
		GameSave.TriggerOnce("CraftHutOpened");
		Frames(4);
		Tap();
		Frames(10);
		Assert.Equal("Tutorial_CraftHutIntro_1", m_message.text);
		Assert.True(TutorialController.TutorialActive("CraftHutIntro"));

		Tap();
		Frames(15);
		TutorialSave save = GameSave.GetTutorial("CraftHutIntro");
		Assert.True(save.active);
		Assert.Equal(1, save.step);

		// The game is left and loaded again with the same save.
		Object.Destroy(m_tutorial.gameObject);
		Frames(1);
		Assert.False(TutorialController.AnyTutorialActive());
		m_tutorial = BuildController(new GameObject("CanvasRoot", typeof(Canvas), typeof(CanvasScaler)).transform);
		m_message = (Text)Get(m_tutorial, "m_message");
		EventManager.Load.OnGameLoaded();
		Frames(10);
		Assert.Equal("Tutorial_CraftHutIntro_2", m_message.text);
	}

	[Fact]
	public void RequiredFlagsMustAllBeSetAndExcludedOnesNone()
	{
		TutorialDefinition needsReady = Definition("NeedsReady", "Go", Step("Message", "Key_A", "dismiss"));
		needsReady.flagInclude.Add("Ready");
		TutorialDefinition notAfterSkip = Definition("NotAfterSkip", "Go", Step("Message", "Key_B", "dismiss"));
		notAfterSkip.flagExclude.Add("Skip");
		Load(needsReady, notAfterSkip);

		GameSave.TriggerOnce("Skip");
		GameSave.TriggerOnce("Go");
		Assert.False(TutorialController.AnyTutorialActive());

		GameSave.TriggerOnce("Ready");
		GameSave.TriggerOnce("Go");
		Assert.True(TutorialController.TutorialActive("NeedsReady"));
		Assert.False(TutorialController.HasTutorial("NotAfterSkip"));
	}

	[Fact]
	public void TheBackKeyIsIgnoredWhileATutorialIsActive()
	{
		Load();
		new GameObject("BackButtonController", typeof(BackButtonController));
		BackHandler handler = new BackHandler();
		BackButtonController.Register(handler);

		GameSave.TriggerOnce("AllResources");
		Input.PressKey(KeyCode.Escape);
		Frames(1);
		Assert.Equal(0, handler.presses);

		TutorialController.SkipTutorial();
		Input.PressKey(KeyCode.Escape);
		Frames(1);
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
		TutorialDefinition halting = Definition("Halting", "Go", Step("Message", "Key_Wait", "Done"));
		halting.haltOnStates.Add("Dropoff");
		Load(halting);
		try
		{
			GameController.UpdateGameState(true);
			GameSave.TriggerOnce("Go");
			Assert.False(TutorialController.HasTutorial("Halting"));

			GameController.UpdateGameState(false);
			GameSave.TriggerOnce("Go");
			Frames(10);
			Assert.True(TutorialController.IsListeningForFlag("Done"));

			GameController.UpdateGameState(true);
			Frames(10);
			Assert.False(TutorialController.AnyTutorialActive());
			Assert.Equal(GameState.Dropoff, GameController.CurrentGameState);
			Assert.False(TutorialController.IsListeningForFlag("Done"));
			GameSave.TriggerOnce("Done");
			Assert.False(GameSave.TutorialCompleted("Halting"));

			GameController.UpdateGameState(false);
			Frames(10);
			Assert.True(TutorialController.TutorialActive("Halting"));
			Assert.Equal("Key_Wait", m_message.text);
			GameSave.TriggerOnce("Done");
			Assert.True(GameSave.TutorialCompleted("Halting"));
		}
		finally
		{
			GameController.UpdateGameState(false);
		}
	}

	[Fact]
	public void ALockedForcedTargetTakesTheOnlyTouchesAndItsTouchCompletesTheStep()
	{
		TutorialStepDefinition press = Step("Message", "Key_Press", string.Empty);
		press.target.Add("//Hud/Button");
		press.highlight = "Down";
		press.lockInput = true;
		press.forceInput = true;
		Load(Definition("Press", "Go", press, Step("Give", "LS_5", string.Empty), Step("Resource", "Wood_3", string.Empty)));
		GameObject hud = new GameObject("Hud", typeof(Canvas), typeof(CanvasScaler));
		GameObject canvasButton = new GameObject("Button", typeof(RectTransform), typeof(Button));
		canvasButton.transform.SetParent(hud.transform, false);
		GameObject other = new GameObject("Other");

		GameSave.TriggerOnce("Go");
		Frames(1);
		GameObject blocker = (GameObject)Get(m_tutorial, "m_inputBlocker");
		Assert.True(blocker.activeSelf);
		Assert.True(TutorialController.HasTargetLock(canvasButton));
		Assert.True(TutorialController.CanTouch(canvasButton));
		Assert.False(TutorialController.CanTouch(other));
		GameObject proxy = ((Transform)Get(m_tutorial, "m_lockHolder")).GetChild(0).gameObject;
		Assert.Single(((Transform)Get(m_tutorial, "m_arrowHolder")).GetComponentsInChildren<TutorialArrow>());

		foreach (IPointerClickHandler handler in proxy.GetComponents<IPointerClickHandler>())
		{
			handler.OnPointerClick(new PointerEventData(EventSystem.current));
		}
		Frames(1);

		Assert.True(GameSave.TutorialCompleted("Press"));
		Assert.Equal(5, GameSave.GetCurrency("LS"));
		Assert.Equal(3, GameSave.GetItemCount("Wood"));
		Assert.False(blocker.activeSelf);
		Assert.False(TutorialController.HasTargetLock(canvasButton));
		Assert.True(TutorialController.CanTouch(other));
		Assert.True(proxy == null);
		Assert.Null(canvasButton.GetComponent<TutorialTarget>());
		Frames(5);
		Assert.False(((Animator)Get(m_tutorial, "m_animator")).GetBool("Open"));
	}
}
