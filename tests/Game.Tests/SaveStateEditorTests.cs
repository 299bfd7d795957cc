using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Perception;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SaveStateEditorTests : GameTest
{
	readonly Transform region;
	readonly SaveStateEditor editor;
	readonly string statesDir;

	/// <summary>
	/// The debug UI as the scene holds it: the cheat panel, which opens the alerts, and the
	/// save-state window with its row template.
	/// </summary>
	public SaveStateEditorTests()
	{
		statesDir = Path.Combine(DataDir, "SaveStates");
		Directory.CreateDirectory(statesDir);

		GameObject canvas = new GameObject("CanvasRoot", typeof(RectTransform));
		canvas.SetActive(false);
		region = new GameObject("Region", typeof(RectTransform)).transform;
		region.SetParent(canvas.transform, false);

		CheatsMain cheats = new GameObject("MainCheatWindow", typeof(RectTransform), typeof(CheatsMain)).GetComponent<CheatsMain>();
		cheats.transform.SetParent(region, false);
		Set(cheats, "rootRegion", region);
		Set(cheats, "prefabAlertPop", AlertPrefab());

		editor = new GameObject("SaveStateEditor", typeof(RectTransform), typeof(SaveStateEditor)).GetComponent<SaveStateEditor>();
		editor.transform.SetParent(region, false);
		Transform list = editor.transform.Find("itemsList");
		GameObject row = editor.transform.Find("itemPrefab").gameObject;
		row.SetActive(false);
		SaveStateEntry entry = row.AddComponent<SaveStateEntry>();
		Toggle toggle = row.AddComponent<Toggle>();
		toggle.group = list.gameObject.AddComponent<ToggleGroup>();
		toggle.onValueChanged.AddPersistentListener(entry, "HandleTap");
		GameObject delete = new GameObject("Delete", typeof(Button));
		delete.transform.SetParent(row.transform, false);
		delete.GetComponent<Button>().onClick.AddPersistentListener(entry, "HandleDelete");
		Find<Button>("applyButton").onClick.AddPersistentListener(editor, "Apply");
		Find<InputField>("nameEntry").onValueChanged.AddPersistentListener(editor, "UpdateName");

		canvas.SetActive(true);
	}

	public override void Dispose()
	{
		SaveStateEditor.ToLoad = null;
		base.Dispose();
	}

	static GameObject AlertPrefab()
	{
		GameObject prefab = Engine.CreatePrefab("AlertWindow");
		AlertWindow alert = prefab.AddComponent<RectTransform>().gameObject.AddComponent<AlertWindow>();
		for (int i = 0; i < 2; i++)
		{
			GameObject button = new GameObject("Button" + i, typeof(Button), typeof(Text));
			button.transform.SetParent(prefab.transform, false);
			button.GetComponent<Button>().onClick.AddPersistentListener(alert, "ButtonTap", i);
			((List<RectTransform>)Get(alert, "m_buttonList")).Add((RectTransform)button.transform);
			((List<Text>)Get(alert, "m_buttonTexts")).Add(button.GetComponent<Text>());
		}
		return prefab;
	}

	static object Get(object target, string field)
	{
		return target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);
	}

	T Find<T>(string path)
	{
		return editor.transform.Find(path).GetComponent<T>();
	}

	string WriteState(string file, string id)
	{
		GameSaveSerializer.GameSaveData state = new GameSaveSerializer.GameSaveData();
		state.id = id;
		state.data["chapter"] = "3";
		state.currencies["LS"] = 40;
		string json = JsonConvert.SerializeObject(state);
		File.WriteAllText(Path.Combine(statesDir, file), json);
		return json;
	}

	List<SaveStateEntry> Rows()
	{
		return new List<SaveStateEntry>(editor.transform.Find("itemsList").GetComponentsInChildren<SaveStateEntry>());
	}

	static void Tap(Component control)
	{
		foreach (UnityEngine.EventSystems.IPointerClickHandler handler in control.GetComponents<UnityEngine.EventSystems.IPointerClickHandler>())
		{
			handler.OnPointerClick(null);
		}
	}

	static string RowName(SaveStateEntry row)
	{
		return row.transform.Find("nameText").GetComponent<Text>().text;
	}

	[Fact]
	public void AppliedSaveStateResetsTheGameAndIsTheNextLoad()
	{
		string json = WriteState("3", "before the storm");
		bool reset = false;
		Engine.RegisterScene("Reset", () => reset = true);

		editor.Showing = true;
		SaveStateEntry row = Assert.Single(Rows());
		Assert.Equal("before the storm", RowName(row));
		Tap(row);
		Tap(Find<Button>("applyButton"));
		Frames(1);

		Assert.Equal(json, SaveStateEditor.ToLoad);
		Assert.True(reset);

		Dictionary<string, SaveValue> loaded = null;
		EventManager.IntSaveValuesDelegate take = (version, values) => loaded = values;
		EventManager.Save.UpgradeGameSaveRequest += take;
		new GameObject("Client", typeof(LocalClientPlugin));
		EventManager.Game.OnLoadingControlStarted();
		EventManager.Save.UpgradeGameSaveRequest -= take;
		Assert.Equal("3", loaded["chapter"].StringValue);
		Assert.Null(SaveStateEditor.ToLoad);
	}

	[Fact]
	public void OnlyNumberedFilesAreListedAndRenamingRewritesTheFilesId()
	{
		WriteState("7", "old");
		File.WriteAllText(Path.Combine(statesDir, "notes.txt"), "{}");

		editor.Showing = true;
		SaveStateEntry row = Assert.Single(Rows());
		Tap(row);
		Assert.Equal("old", Find<InputField>("nameEntry").text);
		Find<InputField>("nameEntry").text = "new";

		GameSaveSerializer.GameSaveData saved = JsonConvert.DeserializeObject<GameSaveSerializer.GameSaveData>(File.ReadAllText(Path.Combine(statesDir, "7")));
		Assert.Equal("new", saved.id);
		Assert.Equal("3", saved.data["chapter"]);
		Assert.Equal("new", RowName(row));
	}

	[Fact]
	public void DeletingRemovesTheFileOnlyOnConfirm()
	{
		WriteState("0", "keep?");
		editor.Showing = true;
		SaveStateEntry row = Assert.Single(Rows());

		foreach (int button in new[] { 1, 0 })
		{
			Tap(row.transform.Find("Delete").GetComponent<Button>());
			AlertWindow alert = region.GetChild(region.childCount - 1).GetComponent<AlertWindow>();
			Assert.True(alert.Showing);
			Assert.Equal(new[] { "Confirm", "Cancel" }, ((List<Text>)Get(alert, "m_buttonTexts")).ConvertAll(t => t.text));
			Tap(alert.transform.Find("Button" + button));
			Frames(1);
			Assert.False(alert.Showing);
			Assert.Equal(button == 1, File.Exists(Path.Combine(statesDir, "0")));
		}
		Assert.Empty(Rows());
	}
}
