// The start: the debug UI of the Loading scene. "CanvasRoot/CheatUI" holds the ConsoleToggle,
// which outside release builds makes the console from its prefab and opens the cheat panel while
// L, D and W are held. In the prefab, Editor/Region holds the cheat panel, the save-state window,
// and the alerts and item pickers the panel opens from its prefabs. Each button is named after
// its handler and wired to it by name, as the scene wires it.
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
	/// each wired to ButtonTap with its index.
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
