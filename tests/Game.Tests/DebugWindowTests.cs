/*
 * Drives the cheat console through the start program's input lines (key, tap, type, slide, pick,
 * wait) and checks what each editor window changes on screen, in the save, and after a restart.
 * Every path is built from Region, the console's editor area under the canvas. Open reaches a
 * window from the main cheat window. Each Play step lets half a second pass. Where a test needs a
 * state within the same frame, or before any time passes, it calls Program.Input directly and then
 * runs the engine itself.
 */
using System;
using System.IO;
using Perception;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DebugWindowTests : GameTest
{
	/// <summary>
	/// Every window path starts with this prefix; Tests reaches the test buttons inside the main
	/// cheat window.
	/// </summary>
	const string Region = "CanvasRoot/CheatUI/Console(Clone)/Editor/Region/";
	const string Tests = Region + "MainCheatWindow/Tests/";

	/// <summary>
	/// Opens the cheat panel and, from it, the named window.
	/// </summary>
	static void Open(string window)
	{
		// The three keys bring up the console; because each Play runs half a second, the window is
		// built by the time Open returns.
		Play("key L D W");
		Play("tap " + Region + "MainCheatWindow/" + window);
	}

	[Fact]
	public void CurrencyWindowSetsFoodAndTheTopBarAndTheSaveShowIt()
	{
		StartGame();
		Play("tap GotoGame");
		Open("CurrencyEditor");
		// For a type line, the last word is the text entered into the named field.
		Play("type " + Region + "CurrencyEditor/food 250");
		Play("tap " + Region + "CurrencyEditor/Apply");
		Play("wait 3");
		// The top bar reads count over maximum; 500 is the FD maximum that DefinitionsTests reads
		// from the definitions.
		Assert.Equal("250 / 500", Text("GameSystem/GameScreen/TopBar/FD/m_text"));

		// The restart reuses the same data folder, so the 250 below can only come from the written
		// save.
		RestartGame();
		Assert.Equal(250, GameSave.GetCurrency("FD"));
	}

	[Fact]
	public void InventoryEditIsAppliedOnlyOnApply()
	{
		const string Window = Region + "InventoryEditor/";
		const string Row = Window + "itemsList/itemPrefab(Clone)";
		StartGame();
		Open("InventoryEditor");
		Play("tap " + Window + "HandleAddItem");
		// Tapping the new row selects it, so the fields typed next edit that row.
		Play("tap " + Row);
		Play("type " + Window + "type resource");
		// A row with only a type set shows this yellow placeholder; once id and count are set, the
		// name becomes the resource label with its count.
		Assert.Equal("<color=yellow>new item</color>", Text(Row + "/name"));
		Play("type " + Window + "id wood");
		Play("type " + Window + "count 7");
		Assert.Equal("Resource_wood x7", Text(Row + "/name"));
		// Nothing reaches the save before Apply.
		Assert.Equal(0, GameSave.GetItemCount("wood"));

		Play("tap " + Window + "Apply");
		Assert.Equal(7, GameSave.GetItemCount("wood"));
		Assert.Equal("resource", GameSave.GetInventoryItem("wood").type);
	}

	[Fact]
	public void LogWindowListsWhatTheGameLogged()
	{
		StartGame();
		Open("ConsoleLogs");
		Play("type " + Tests + "IslandEventTest/input Big Storm");
		Play("tap " + Tests + "IslandEventTest/OnButtonPressed");
		Assert.Equal("island event id is Big Storm", Text(Region + "ConsoleLogs/consoleLogHolder/consoleEntryPrefab(Clone)/message"));

		// A message in the frame the cap is lowered shows in the one row left.
		Assert.Null(Program.Input("type " + Region + "ConsoleLogs/maxEntryField 1"));
		Debug.Log("capped");
		Program.Run(0.5f);
		Assert.Equal("capped", Text(Region + "ConsoleLogs/consoleLogHolder/consoleEntryPrefab(Clone)/message"));
		// Passing true counts inactive rows as well, so a single entry shows the older row was
		// removed and not only hidden.
		Assert.Single(GameObject.Find(Region + "ConsoleLogs/consoleLogHolder").GetComponentsInChildren<LogEntry>(true));
	}

	[Fact]
	public void LanguageWindowListsEnglishAndEventWindowFiresThePickedEvent()
	{
		StartGame();
		Open("LanguagePicker");
		Assert.Equal("en English", Text(Region + "LanguagePicker/pick/Label"));

		string fired = null;
		// The handler records the fired id; it is removed before the asserts so that later events
		// cannot overwrite the recorded value.
		EventManager.StringDelegate heard = id => fired = id;
		EventManager.Game.IslandEventTriggered += heard;
		Play("tap " + Region + "MainCheatWindow/IslandEventTrigger");
		// This picks option 2 of the dropdown; picking fires the event and closes the window.
		Play("pick " + Region + "IslandEventTrigger/pick 2");
		EventManager.Game.IslandEventTriggered -= heard;
		Assert.Equal("Big Storm", fired);
		// Unity's bool conversion of a GameObject is false for null, so this passes only once the
		// window is gone.
		Assert.False(GameObject.Find(Region + "IslandEventTrigger"));
	}

	/// <summary>
	/// The slider's top asks for 100x: the game runs at most at 10x, and the label tells both.
	/// </summary>
	[Fact]
	public void SpeedWindowCapsTheGameSpeedAtTenAndResets()
	{
		const string Window = Region + "SpeedEditor/";
		StartGame();
		Open("SpeedEditor");
		Play("slide " + Window + "speed 1");
		Assert.Equal(10f, Time.timeScale);
		// The label shows the applied speed first and the requested speed second.
		Assert.Equal("Speed: 10.00x Time: 100.00x", Text(Window + "currentSpeed"));

		Play("tap " + Window + "ResetSpeed");
		// The third argument compares to 3 decimal places.
		Assert.Equal(1f, Time.timeScale, 3);
	}

	[Fact]
	public void WeatherWindowSavesTheRainOnApply()
	{
		const string Window = Region + "WeatherEditor/";
		StartGame();
		Open("WeatherEditor");
		Play("slide " + Window + "rain 40");
		// The label follows the slider at once, but the save stays at 0 until Apply.
		Assert.Equal("Rain: 40%", Text(Window + "currentRain"));
		Assert.Equal(0f, GameSave.IslandRainIntensity);
		Play("tap " + Window + "Apply");

		RestartGame();
		Assert.Equal(40f, GameSave.IslandRainIntensity);
	}

	[Fact]
	public void CharacterWindowRenamesAVillagerAndARestartKeepsIt()
	{
		const string Window = Region + "CharacterEditor/";
		StartGame();
		Play("tap GotoGame");
		Open("CharacterEditor");
		// The first HandleNext shows the first villager, Kai.
		Play("tap " + Window + "HandleNext");
		Assert.Equal("Kai", GameObject.Find(Window + "firstName").GetComponent<InputField>().text);
		Play("type " + Window + "firstName Mele");
		Play("tap " + Window + "Apply");

		RestartGame();
		// The saved name joins the new first name with the unchanged last name.
		Assert.Equal("Mele Palani", GameSave.Villagers[0].name);
	}

	[Fact]
	public void CharacterWindowCreatesAVillagerWithItsLikeWhoJoinsTheIslandAtOnce()
	{
		const string Window = Region + "CharacterEditor/";
		// EnterGame is needed so the villagers are already on the island and a created villager
		// can join them.
		EnterGame();
		Open("CharacterEditor");
		Play("type " + Window + "firstName Mele");
		// This toggles the like at index 3, which the save later holds as (VillagerLikes)3.
		Play("tap " + Window + "likes/3");
		Assert.Null(Program.Input("tap " + Window + "Apply"));
		// The input is sent without running a frame, so the new villager's object must exist
		// straight after the tap.
		Assert.NotNull(GameObject.Find("Villager2"));
		Play("tap Villager2");
		Assert.Equal("Mele", Text("GameSystem/GameScreen/Report/m_villagerName"));
		Assert.Equal(new[] { (VillagerLikes)3 }, GameSave.Villagers[2].likes);

		// A second Create makes another villager and leaves the first as it was.
		Play("type " + Window + "firstName Nalu");
		Play("tap " + Window + "Apply");
		// The list holds Kai, Lani, Mele and Nalu; each new villager's id equals its list index.
		Assert.Equal(4, GameSave.Villagers.Count);
		Assert.Equal("Mele", GameSave.Villagers[2].name);
		Assert.Equal(2, GameSave.Villagers[2].id);
		Assert.Equal("Nalu", GameSave.Villagers[3].name);
		Assert.Equal(3, GameSave.Villagers[3].id);
	}

	/// <summary>
	/// A copy of a pregnant villager keeps the father; an emptied impregnated field clears the date.
	/// </summary>
	[Fact]
	public void CharacterWindowCopiesTheFatherAndClearsAnEmptiedImpregnatedDate()
	{
		const string Window = Region + "CharacterEditor/";
		StartGame();
		Play("tap GotoGame");
		// Lani is at index 1; the pregnancy is written into her save before the window reads it.
		VillagerSave lani = GameSave.Villagers[1];
		lani.isPregnant = true;
		lani.impregnated = GameSystem.GetVillageDateTime();
		lani.fatherLastName = "Kahale";
		lani.fatherSkill = SkillType.farming;
		lani.fatherSkillValue = 40;
		Open("CharacterEditor");
		Play("tap " + Window + "HandleNext");
		// Two steps reach Lani, the first landing on Kai.
		Play("tap " + Window + "HandleNext");
		// Creation mode turns the shown villager into the template of a new one, including the
		// father fields checked next.
		Play("tap " + Window + "creationMode");
		Assert.Equal("Kahale", GameObject.Find(Window + "fathersLastName").GetComponent<InputField>().text);
		Play("tap " + Window + "Apply");
		// The copy is saved as the third villager, at index 2.
		Assert.Equal("Kahale", GameSave.Villagers[2].fatherLastName);
		Assert.Equal(SkillType.farming, GameSave.Villagers[2].fatherSkill);
		Assert.Equal(40, GameSave.Villagers[2].fatherSkillValue);

		Play("tap " + Window + "HandleNext");
		Play("tap " + Window + "HandleNext");
		Assert.Equal("Lani", GameObject.Find(Window + "firstName").GetComponent<InputField>().text);
		// A type line with no text empties the field; Apply then stores DateTime(0), zero ticks.
		Play("type " + Window + "impregnated");
		Play("tap " + Window + "Apply");
		Assert.Equal(new System.DateTime(0), GameSave.Villagers[1].impregnated);
	}

	[Fact]
	public void ProfileButtonSavesWhatIsPendingAndClosesItsSavingAlert()
	{
		StartGame();
		Play("key L D W");
		// A trigger gives the save something pending, so ShouldSave turns true.
		GameSave.TriggerOnce("profileShown");
		Assert.True(SaveController.ShouldSave());
		// No frame runs between the tap and the checks, so the save and the closing of its alert
		// both happen within the tap.
		Assert.Null(Program.Input("tap " + Region + "MainCheatWindow/GotoPlayfabProfile"));
		Assert.False(SaveController.ShouldSave());
		Assert.Null(GameObject.Find(Region + "Alert_Saving..."));

		// Only a currency to save.
		GameSave.SetCurrency("FD", 250);
		Assert.True(SaveController.ShouldSave());
		Assert.Null(Program.Input("tap " + Region + "MainCheatWindow/GotoPlayfabProfile"));
		Assert.False(SaveController.ShouldSave());
		Assert.Null(GameObject.Find(Region + "Alert_Saving..."));
	}

	[Fact]
	public void CrackButtonShowsTheCrackEffectStampsItsSaveAndPointsTheCamera()
	{
		StartGame();
		Play("tap GotoGame");
		GroundCrack crack = (GroundCrack)Island.instance.GetTarget("crack_1");
		GameObject effect = crack.transform.Find("Effect").gameObject;
		// The effect starts inactive, so seeing it active below is due to the button.
		Assert.False(effect.activeSelf);
		Open("TriggerCrack");
		Play("wait 2");

		CrackObjectSave save = (CrackObjectSave)GameSave.InteractiveObjects.GetObject("crack_1");
		Assert.True(effect.activeSelf);
		// lastShown lies within 3 seconds of the current village time, and lastChecked is stamped
		// with the same value.
		Assert.True((GameSystem.GetVillageDateTime() - save.lastShown).TotalSeconds < 3);
		Assert.Equal(save.lastShown, save.lastChecked);
		// The casts drop z, so only x and y of the camera must match the crack.
		Assert.Equal((Vector2)crack.transform.position, (Vector2)CameraController.instance.transform.position);
	}

	/// <summary>
	/// A game year is lived in slices at once: the living are processed up to the new time, the
	/// dead are taken off, and the skip is saved.
	/// </summary>
	[Fact]
	public void TimeWindowSkipsAYearInSlicesAndTakesTheDeadOff()
	{
		EnterGame();
		Open("TimeEditor");
		// Lani's health is zeroed before the skip, so she dies during it.
		GameSave.Villagers[1].health = 0;
		Play("type " + Region + "TimeEditor/gameYears 1");
		// The skip is only started here; no time has passed yet.
		Assert.Null(Program.Input("tap " + Region + "TimeEditor/AddGameYear"));
		// The window stays open while the skip is lived, and closes once it is done.
		Assert.Null(Program.Input("tap " + Region + "TimeEditor/Close"));
		// The window is still present right after Close because the skip is still running.
		Assert.NotNull(GameObject.Find(Region + "TimeEditor"));
		Program.Run(0.5f);

		VillagerSave kai = GameSave.Villagers[0];
		// Kai arrives aged 20, as IslandTests checks, so one skipped year gives 21.
		Assert.Equal(21, kai.age);
		Assert.True((GameSystem.GetVillageDateTime() - kai.lastProcessed).TotalSeconds < 2);
		// Only Kai is left in the manager once the dead are taken off.
		Assert.Single(VillagerManager.instance.villagers);
		Assert.Null(GameObject.Find(Region + "Alert_Simulating..."));
		Play("tap " + Region + "TimeEditor/Close");
		Assert.Null(GameObject.Find(Region + "TimeEditor"));

		RestartGame();
		Assert.Equal(21, GameSave.Villagers[0].age);
	}

	[Fact]
	public void ASkipOverThreeDaysWaitsForConfirm()
	{
		StartGame();
		Open("TimeEditor");
		Play("type " + Region + "TimeEditor/days 4");
		// Four days is over the three-day limit, so a warning alert opens and nothing is skipped
		// yet.
		Play("tap " + Region + "TimeEditor/AddDays");
		Assert.Equal(0, GameSave.VillageTimeSkipped.Days);
		// Button0 confirms, and only then is the skip applied.
		Play("tap " + Region + "Alert_Warning!/m_window/Button0");
		Assert.Equal(4, GameSave.VillageTimeSkipped.Days);
		Play("tap " + Region + "TimeEditor/Close");
		Assert.Null(GameObject.Find(Region + "TimeEditor"));
	}

	[Fact]
	public void AnAlertTintsItsButtonsAndItsCallbackMayOpenTheNextAlertInIt()
	{
		StartGame();
		Play("key L D W");
		// The variable is declared first so the callback can refer to the window it belongs to.
		AlertWindow window = null;
		window = CheatsMain.SShowAlert("First", "first", false, new Vector2(240f, 128f), new string[] { "Confirm", "Cancel" },
			new Color[] { Color.green, Color.red }, b => window.ShowAlert("Second", "second"), AlertType.NoScroll);
		// Colors are given in button order, so Button1 gets the second one, red.
		Assert.Equal(Color.red, GameObject.Find(Region + "Alert_First/m_window/Button1").GetComponent<Image>().color);

		Play("tap " + Region + "Alert_First/m_window/Button0");
		// The second alert reuses the first one's object, so its text appears under Alert_First.
		Assert.Equal("second", Text(Region + "Alert_First/m_holderCentered/m_textCentered"));
	}

	[Fact]
	public void ASecondTapOnAFileWhenSavingSelectsItAndOnlyTheSaveButtonSavesOverIt()
	{
		StartGame();
		Play("key L D W");
		// The existing file is what the dialogue lists and what the save must land on.
		string file = Path.Combine(DataDir, "old.txt");
		File.WriteAllText(file, "old");
		string saved = null;
		FileDialogueWindow.Show(FileDialogueWindow.Type.SaveFile, DataDir, (ok, path) => saved = path);
		// Each FileEntry is named after its full path.
		FileEntry entry = Array.Find(UnityEngine.Object.FindObjectsOfType<FileEntry>(), e => e.name == file);

		entry.OnPointerClick(null);
		// In save mode, the second click only selects the file; the callback is not run.
		entry.OnPointerClick(null);
		Assert.Null(saved);
		// DoAction runs the callback with the selected path.
		Play("tap " + Region + "FileDialogueWindow/DoAction");
		Assert.Equal(file, saved);
	}
}
