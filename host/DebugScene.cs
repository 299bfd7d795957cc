// The start: the debug UI of the Loading scene. "CanvasRoot/CheatUI" holds the ConsoleToggle,
// which outside release builds makes the console from its prefab and opens the cheat panel while
// L, D and W are held. In the prefab, Editor/Region holds the cheat panel, the save-state window,
// the editor windows (each opened by a panel button named after it), the file dialogue, and the
// alerts and item pickers the panel opens from its prefabs; the panel's Tests hold the test
// components with their input fields. Each button is named after its handler and wired to it by
// name, as the scene wires it.
using System.Collections.Generic;
using Perception;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static readonly string[] CheatButtons =
	{
		"SkipTutorial", "TriggerCrack", "TriggerCollectEverything", "KillEveryone", "ResetGame",
		"MapReload", "ToggleHud", "EveryoneMaster", "GotoPlayfabProfile"
	};

	static void BuildDebug(Transform canvas)
	{
		GameObject console = Prefab("Console", typeof(RectTransform));
		GameObject editor = Make("Editor", console.transform, typeof(RectTransform));
		editor.SetActive(true);
		GameObject region = Make("Region", editor.transform, typeof(RectTransform));
		region.SetActive(true);

		GameObject main = Make("MainCheatWindow", region.transform, typeof(RectTransform), typeof(CheatsMain));
		CheatsMain cheats = main.GetComponent<CheatsMain>();
		Set(cheats, "rootRegion", region.transform);
		Set(cheats, "prefabAlertPop", BuildAlertWindowPrefab());
		Set(cheats, "prefabItemPicker", BuildItemPickerPrefab());
		((Toggle)Get(cheats, "scaleToggle")).onValueChanged.AddPersistentListener(cheats, "HandleScale");
		foreach (string handler in CheatButtons)
		{
			DebugButton(handler, main.transform, cheats, handler);
		}
		DebugButton("Close", main.transform, cheats, "ToggleClose");

		SaveStateEditor saveStates = BuildSaveStateEditor(region.transform);
		DebugButton("SaveStates", main.transform, saveStates, "set_Showing", true);
		BuildEditors(region.transform, main.transform);
		main.SetActive(true);

		GameObject cheatUI = Make("CheatUI", canvas, typeof(RectTransform), typeof(ConsoleToggle));
		RectTransform cheatRoot = (RectTransform)cheatUI.transform;
		cheatRoot.anchorMin = Vector2.zero;
		cheatRoot.anchorMax = Vector2.one;
		cheatRoot.sizeDelta = Vector2.zero;
		ConsoleToggle toggle = cheatUI.GetComponent<ConsoleToggle>();
		Object.DestroyImmediate((GameObject)Get(toggle, "prefab"));
		Set(toggle, "prefab", console);
		Activate(cheatUI);
	}

	/// <summary>
	/// The editor windows, each with a button on the panel that opens it and its own buttons named
	/// after their handlers; the test components stand beside them with their input fields.
	/// </summary>
	static void BuildEditors(Transform region, Transform main)
	{
		ConsoleLogs logs = Window<ConsoleLogs>(region, main, "ClearLogs", "HandleScrollUp", "HandleScrollDown");
		((InputField)Get(logs, "maxEntryField")).onValueChanged.AddPersistentListener(logs, "HandleMaxEntryChanged");
		Set(logs, "consoleLogHolder", ((Transform)Get(logs, "consoleLogHolder")).gameObject.AddComponent<RectTransform>());
		GameObject logRow = (GameObject)Get(logs, "consoleEntryPrefab");
		logRow.SetActive(false);
		LogEntry logEntry = logRow.AddComponent<LogEntry>();
		((Toggle)Get(logEntry, "expandToggle")).onValueChanged.AddPersistentListener(logEntry, "HandleExpand");
		((Toggle)Get(logEntry, "stackToggle")).onValueChanged.AddPersistentListener(logEntry, "HandleStack");

		Window<CurrencyEditor>(region, main, "Apply", "Refresh");

		InventoryEditor inventory = Window<InventoryEditor>(region, main, "Apply", "Refresh", "HandleAddItem");
		Dropdown tools = (Dropdown)Get(inventory, "tools");
		tools.AddOptions(new List<string> { "Select...", "Crafting Item", "All Resources", "All Collectibles" });
		tools.onValueChanged.AddPersistentListener(inventory, "HandleTools");
		((InputField)Get(inventory, "id")).onValueChanged.AddPersistentListener(inventory, "HandleId");
		((InputField)Get(inventory, "type")).onValueChanged.AddPersistentListener(inventory, "HandleType");
		((InputField)Get(inventory, "count")).onValueChanged.AddPersistentListener(inventory, "HandleCount");
		GameObject itemRow = (GameObject)Get(inventory, "itemPrefab");
		itemRow.SetActive(false);
		InventoryItemEntry item = itemRow.AddComponent<InventoryItemEntry>();
		Toggle itemToggle = itemRow.AddComponent<Toggle>();
		itemToggle.group = (ToggleGroup)Get(inventory, "itemsGroup");
		itemToggle.onValueChanged.AddPersistentListener(item, "HandleTap");
		DebugButton("Delete", itemRow.transform, item, "HandleDelete");

		ServerInventoryEditor server = Window<ServerInventoryEditor>(region, main, "Refresh", "HandleAddItem");
		GameObject serverRow = (GameObject)Get(server, "m_itemPrefab");
		serverRow.SetActive(false);
		ServerInventoryItemEntry serverItem = serverRow.AddComponent<ServerInventoryItemEntry>();
		DebugButton("Delete", serverRow.transform, serverItem, "HandleDelete");

		Window<Deeplinker>(region, main, "HandleTap");

		IslandEventTrigger events = Window<IslandEventTrigger>(region, main);
		((Dropdown)Get(events, "pick")).onValueChanged.AddPersistentListener(events, "HandlePick");

		LanguagePicker languages = Window<LanguagePicker>(region, main);
		Dropdown languagePick = (Dropdown)Get(languages, "pick");
		languagePick.onValueChanged.AddPersistentListener(languages, "HandlePick");
		languagePick.captionText = Make("Label", languagePick.transform, typeof(Text)).GetComponent<Text>();
		languagePick.captionText.gameObject.SetActive(true);

		SpeedEditor speed = Window<SpeedEditor>(region, main, "ResetSpeed");
		((Slider)Get(speed, "speed")).onValueChanged.AddPersistentListener(speed, "HandlePercentage");

		Window<SideloadProfile>(region, main, "HandleTap");

		Window<TimeEditor>(region, main, "AddSeconds", "AddMinutes", "AddHours", "AddDays", "AddGameYear");

		WeatherEditor weather = Window<WeatherEditor>(region, main, "Apply", "Refresh", "TriggerVolcano");
		foreach (string slider in new[] { "rain", "volcano" })
		{
			((Slider)Get(weather, slider)).maxValue = 100f;
		}
		((Slider)Get(weather, "rain")).onValueChanged.AddPersistentListener(weather, "HandleRain");
		((Slider)Get(weather, "volcano")).onValueChanged.AddPersistentListener(weather, "HandleVolcano");

		BuildCharacterEditor(region, main);

		BuildFileDialogue(region);

		GameObject tests = Make("Tests", main, typeof(RectTransform));
		TestComponent<SwrveDeepLinkTest>(tests.transform, "input", "OnButtonPressed");
		TestComponent<IslandEventTest>(tests.transform, "input", "OnButtonPressed");
		Set(TestComponent<HQDetect>(tests.transform, "m_strainInput", "StartSceneTest"), "m_output", true);
		tests.SetActive(true);
	}

	/// <summary>
	/// The villager editor: the gender toggles and the preferred-skill toggles each in a group, the
	/// date fields marking themselves edited, and the likes and dislikes as multi-select dropdowns
	/// with an option per like number (0 to 20), each toggling its number.
	/// </summary>
	static void BuildCharacterEditor(Transform region, Transform main)
	{
		CharacterEditor editor = Window<CharacterEditor>(region, main, "Apply", "Refresh", "HandleNext", "HandlePrevious", "MakePerfect");
		((Toggle)Get(editor, "creationMode")).onValueChanged.AddPersistentListener(editor, "HandleCreationMode");
		string[][] fields = { new[] { "age", "HandleUpdateAge" }, new[] { "died", "HandleUpdateDied" }, new[] { "lastSaved", "HandleUpdateLastAge" }, new[] { "impregnated", "HandleUpdateImpregnated" } };
		foreach (string[] field in fields)
		{
			((InputField)Get(editor, field[0])).onValueChanged.AddPersistentListener(editor, field[1]);
		}
		Group(editor, "male", "female");
		Group(editor, "preferConstruction", "preferParenting", "preferHealing", "preferFarming", "preferResearch", "preferCrafting", "preferNone");
		foreach (string field in new[] { "likes", "dislikes" })
		{
			GameObject dropdown = Make(field, editor.transform, typeof(MultiSelectDropdown));
			MultiSelectDropdown options = dropdown.GetComponent<MultiSelectDropdown>();
			for (int like = 0; like <= 20; like++)
			{
				DebugButton(like.ToString(), dropdown.transform, options, "ToggleValue", like);
			}
			dropdown.SetActive(true);
			Set(editor, field, options);
		}
		Dropdown skill = (Dropdown)Get(editor, "fathersSkill");
		skill.AddOptions(new List<string>(System.Enum.GetNames(typeof(SkillType))));
	}

	/// <summary>
	/// The named toggles in one group, so that one of them is on.
	/// </summary>
	static void Group(Object target, params string[] toggles)
	{
		GameObject holder = Make(toggles[0] + "Group", ((Component)target).transform, typeof(ToggleGroup));
		holder.SetActive(true);
		ToggleGroup group = holder.GetComponent<ToggleGroup>();
		foreach (string name in toggles)
		{
			((Toggle)Get(target, name)).group = group;
		}
	}

	/// <summary>
	/// A window with the panel button that opens it, a Close button and its handlers' buttons;
	/// each text field shows what is typed into it.
	/// </summary>
	static T Window<T>(Transform region, Transform main, params string[] handlers) where T : FloatingWindow
	{
		GameObject window = Make(typeof(T).Name, region, typeof(RectTransform), typeof(T));
		T editor = window.GetComponent<T>();
		foreach (InputField field in window.GetComponentsInChildren<InputField>(true))
		{
			FieldText(field);
		}
		foreach (string handler in handlers)
		{
			DebugButton(handler, window.transform, editor, handler);
		}
		DebugButton("Close", window.transform, editor, "ToggleClose");
		DebugButton(typeof(T).Name, main, editor, "set_Showing", true);
		window.SetActive(true);
		return editor;
	}

	/// <summary>
	/// The file dialogue: a row per folder and file, tapped to select it and tapped again to act.
	/// </summary>
	static void BuildFileDialogue(Transform region)
	{
		GameObject window = Make("FileDialogueWindow", region, typeof(RectTransform), typeof(FileDialogueWindow));
		FileDialogueWindow dialogue = window.GetComponent<FileDialogueWindow>();
		FieldText(dialogue.m_file);
		GameObject row = (GameObject)Get(dialogue, "m_prefabEntry");
		row.SetActive(false);
		row.AddComponent<FileEntry>();
		DebugButton("DoAction", window.transform, dialogue, "DoAction");
		DebugButton("DoCancel", window.transform, dialogue, "DoCancel");
		window.SetActive(true);
	}

	/// <summary>
	/// A test component with its input field and the button that runs it.
	/// </summary>
	static T TestComponent<T>(Transform parent, string field, string handler) where T : MonoBehaviour
	{
		GameObject go = Make(typeof(T).Name, parent, typeof(RectTransform), typeof(T));
		T test = go.GetComponent<T>();
		FieldText((InputField)Get(test, field));
		DebugButton(handler, go.transform, test, handler);
		go.SetActive(true);
		return test;
	}

	/// <summary>
	/// The save-state window: a row per state, in a toggle group so one is selected; the name
	/// field renames the selected state as it is edited.
	/// </summary>
	static SaveStateEditor BuildSaveStateEditor(Transform region)
	{
		GameObject window = Make("SaveStateEditor", region, typeof(RectTransform), typeof(SaveStateEditor));
		SaveStateEditor editor = window.GetComponent<SaveStateEditor>();
		Transform list = (Transform)Get(editor, "itemsList");
		ToggleGroup group = list.gameObject.AddComponent<ToggleGroup>();

		GameObject row = (GameObject)Get(editor, "itemPrefab");
		row.SetActive(false);
		SaveStateEntry entry = row.AddComponent<SaveStateEntry>();
		Toggle toggle = row.AddComponent<Toggle>();
		toggle.group = group;
		toggle.onValueChanged.AddPersistentListener(entry, "HandleTap");
		DebugButton("Delete", row.transform, entry, "HandleDelete");

		((Button)Get(editor, "applyButton")).onClick.AddPersistentListener(editor, "Apply");
		InputField nameEntry = (InputField)Get(editor, "nameEntry");
		nameEntry.onValueChanged.AddPersistentListener(editor, "UpdateName");
		FieldText(nameEntry);
		DebugButton("Add", window.transform, editor, "HandleAddItem");
		DebugButton("Refresh", window.transform, editor, "Refresh");
		DebugButton("Close", window.transform, editor, "ToggleClose");
		window.SetActive(true);
		return editor;
	}

	/// <summary>
	/// The alert: each message text in the holder of its layout, and three buttons in the window,
	/// each with the image its color tints and wired to ButtonTap with its index.
	/// </summary>
	static GameObject BuildAlertWindowPrefab()
	{
		GameObject prefab = Prefab("AlertWindow", typeof(RectTransform), typeof(AlertWindow));
		AlertWindow alert = prefab.GetComponent<AlertWindow>();
		((Text)Get(alert, "m_textFreeScroll")).transform.SetParent(((GameObject)Get(alert, "m_holderFreeScroll")).transform, false);
		((Text)Get(alert, "m_textVert")).transform.SetParent(((GameObject)Get(alert, "m_holderVertScroll")).transform, false);
		((Text)Get(alert, "m_textCentered")).transform.SetParent(((GameObject)Get(alert, "m_holderCentered")).transform, false);

		RectTransform window = (RectTransform)Get(alert, "m_window");
		for (int i = 0; i < 3; i++)
		{
			GameObject button = DebugButton("Button" + i, window, alert, "ButtonTap", i);
			button.AddComponent<Image>();
			((List<RectTransform>)Get(alert, "m_buttonList")).Add((RectTransform)button.transform);
			((List<Text>)Get(alert, "m_buttonTexts")).Add(button.transform.Find("Label").GetComponent<Text>());
		}
		return prefab;
	}

	/// <summary>
	/// The item picker: a row per item, tapped to pick it, and a search field that filters them.
	/// </summary>
	static GameObject BuildItemPickerPrefab()
	{
		GameObject prefab = Prefab("ItemPicker", typeof(RectTransform), typeof(ItemPicker));
		ItemPicker picker = prefab.GetComponent<ItemPicker>();

		GameObject row = (GameObject)Get(picker, "itemPrefab");
		row.SetActive(false);
		ItemPickerEntry entry = row.AddComponent<ItemPickerEntry>();
		row.AddComponent<Button>().onClick.AddPersistentListener(entry, "HandleTap");

		GameObject search = Make("Search", prefab.transform, typeof(InputField));
		search.GetComponent<InputField>().onValueChanged.AddPersistentListener(picker, "HandleSearch");
		FieldText(search.GetComponent<InputField>());
		search.SetActive(true);
		return prefab;
	}

	/// <summary>
	/// A button labelled with its name.
	/// </summary>
	static GameObject DebugButton(string name, Transform parent, Object target, string handler, params object[] arguments)
	{
		GameObject go = Make(name, parent, typeof(Button));
		go.GetComponent<Button>().onClick.AddPersistentListener(target, handler, arguments);
		GameObject label = Make("Label", go.transform, typeof(Text));
		label.GetComponent<Text>().text = name;
		label.SetActive(true);
		go.SetActive(true);
		return go;
	}

	/// <summary>
	/// The text that shows what is typed into the field.
	/// </summary>
	static void FieldText(InputField field)
	{
		GameObject text = Make("Text", field.transform, typeof(Text));
		text.SetActive(true);
		field.textComponent = text.GetComponent<Text>();
	}
}
