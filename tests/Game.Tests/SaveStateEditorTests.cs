/*
 * Drives the cheat console's save-state window. Tests write state files as serialized GameSaveData
 * under DataDir/SaveStates, then list, apply, rename, add and delete them through taps and typed
 * text, checking the files and the save. Dispose clears SaveStateEditor.ToLoad so that a state
 * queued by one test is not loaded by the next.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveStateEditorTests : GameTest
{
	/// <summary>
	/// Paths are built from the region down, so tests can reach the window, its first row and the
	/// confirm alert by full path.
	/// </summary>
	const string Region = "CanvasRoot/CheatUI/Console(Clone)/Editor/Region/";
	const string Window = Region + "SaveStateEditor/";
	const string Row = Window + "itemsList/itemPrefab(Clone)";
	const string Alert = Region + "Alert_Confirm";

	public override void Dispose()
	{
		SaveStateEditor.ToLoad = null;
		base.Dispose();
	}

	string StatePath(string file)
	{
		return Path.Combine(DataDir, "SaveStates", file);
	}

	/// <summary>
	/// A save state whose save has the flag "storm" and 40 LS.
	/// </summary>
	void WriteState(string file, string id)
	{
		GameSaveSerializer.GameSaveData state = new GameSaveSerializer.GameSaveData();
		state.id = id;
		// The triggers entry holds JSON array text inside the data map, which is why its quotes
		// are escaped.
		state.data["triggers"] = "[\"storm\"]";
		state.currencies["LS"] = 40;
		// CreateDirectory does nothing if the folder already exists, so states can be written
		// before any run or between runs.
		Directory.CreateDirectory(Path.Combine(DataDir, "SaveStates"));
		File.WriteAllText(StatePath(file), JsonConvert.SerializeObject(state));
	}

	/// <summary>
	/// Opens the save-state window from the cheat panel.
	/// </summary>
	static void OpenSaveStates()
	{
		// The key step presses L, D and W before the SaveStates button in the main cheat window is
		// tapped.
		Play("key L D W");
		Play("tap " + Region + "MainCheatWindow/SaveStates");
	}

	static int Rows()
	{
		// Counts the row components shown, one per listed state file.
		return Object.FindObjectsOfType<SaveStateEntry>().Length;
	}

	[Fact]
	public void AppliedSaveStateResetsTheGameAndIsTheNextLoad()
	{
		WriteState("3", "before the storm");
		StartGame();
		OpenSaveStates();
		Assert.Equal(1, Rows());
		Assert.Equal("before the storm", Text(Row + "/nameText"));
		Assert.False(GameSave.HasTriggeredOnce("storm"));

		Play("tap " + Row);
		Play("tap " + Window + "applyButton");
		Play("wait 2");

		Assert.Equal(GameScenes.MENU, GameSystem.ActiveGameControl.GameScene);
		Assert.True(GameSave.HasTriggeredOnce("storm"));
		Assert.Equal(40, GameSave.GetCurrency("LS"));
		Assert.Null(SaveStateEditor.ToLoad);
	}

	[Fact]
	public void OnlyNumberedFilesAreListedAndRenamingRewritesTheFilesId()
	{
		WriteState("7", "old");
		File.WriteAllText(StatePath("notes.txt"), "{}");
		StartGame();
		OpenSaveStates();
		Assert.Equal(1, Rows());

		Play("tap " + Row);
		Assert.Equal("old", GameObject.Find(Window + "nameEntry").GetComponent<InputField>().text);
		Play("type " + Window + "nameEntry new");

		GameSaveSerializer.GameSaveData saved = JsonConvert.DeserializeObject<GameSaveSerializer.GameSaveData>(File.ReadAllText(StatePath("7")));
		Assert.Equal("new", saved.id);
		Assert.Equal("[\"storm\"]", saved.data["triggers"]);
		Assert.Equal("new", Text(Row + "/nameText"));
	}

	[Fact]
	public void ANewSaveStateIsWrittenOnceNamed()
	{
		StartGame();
		OpenSaveStates();
		Play("tap " + Window + "Add");
		Assert.Equal("<color=yellow>New SaveState</color>", Text(Row + "/nameText"));
		Play("type " + Window + "nameEntry fresh");
		Play("type " + Window + "nameEntry fresh start");

		GameSaveSerializer.GameSaveData saved = JsonConvert.DeserializeObject<GameSaveSerializer.GameSaveData>(File.ReadAllText(StatePath("0")));
		Assert.Equal("fresh start", saved.id);
		Assert.Equal("fresh start", Text(Row + "/nameText"));
	}

	[Fact]
	public void DeletingRemovesTheFileOnlyOnConfirm()
	{
		WriteState("0", "keep?");
		StartGame();
		OpenSaveStates();
		Play("tap " + Row + "/Delete");
		Assert.Equal("Confirm", Text(Alert + "/m_window/Button0/Label"));
		Assert.Equal("Cancel", Text(Alert + "/m_window/Button1/Label"));
		Play("tap " + Alert + "/m_window/Button1");
		Assert.Null(GameObject.Find(Alert));
		Assert.True(File.Exists(StatePath("0")));

		// A closed alert stays in the region, and a path reaches only the first of a name, so
		// the confirm is given in a new run.
		RestartGame();
		OpenSaveStates();
		Play("tap " + Row + "/Delete");
		Play("tap " + Alert + "/m_window/Button0");
		Assert.Null(GameObject.Find(Alert));
		Assert.False(File.Exists(StatePath("0")));
		Assert.Equal(0, Rows());
	}
}
