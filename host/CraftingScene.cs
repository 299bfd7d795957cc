// The start: crafting and research in the Loading scene. "CanvasRoot/CraftingMenu" holds the item
// grid, the three tables, the failed, upgrade and new-item prompts; "CanvasRoot/TechMenu" a row
// per skill. The game screen's "Crafting" button opens the crafting menu once the craft hut is
// fixed, the report's opens it for the selected villager. The island holds the garden. Buttons are
// named after what they do and wired to their handlers by name, as the scene wires them.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// The first table is always unlocked; the others have an upgrade button.
	/// </summary>
	static readonly string[] TableUpgrades = { null, "HandleUpgrade2", "HandleUpgrade3" };
	static readonly int[] TableCosts = { 0, 50, 100 };

	static void BuildCrafting(Transform canvas, GameScreen game, GameControlAccess control)
	{
		DebugButton("Crafting", game.transform, control, "OpenCrafting");
		Transform report = game.transform.Find("Report");
		DebugButton("Crafting", report, report.GetComponent<VillagerSelectionAndReportController>(), "HandleCrafting");
		IslandObject<GardenSpot>(game.transform.Find("Island"), "garden", new Vector3(0f, 200f, 0f));

		GameObject go = Make("CraftingMenu", canvas, typeof(RectTransform), typeof(CraftingMenu));
		CraftingMenu menu = go.GetComponent<CraftingMenu>();
		DebugButton("Close", go.transform, menu, "Hide");

		// Templates, inactive in the menu: a grid slot and a page toggle of the menu's group.
		GameObject slot = (GameObject)Get(menu, "elementHolderPrefab");
		slot.SetActive(false);
		slot.AddComponent<CraftingElementHolder>();
		GameObject page = (GameObject)Get(menu, "pageTogglePrefab");
		page.SetActive(false);
		page.AddComponent<Toggle>().group = (ToggleGroup)Get(menu, "pageToggleGroup");
		Set(menu, "gridX", 4);
		Transform[] rows = new Transform[2];
		for (int i = 0; i < rows.Length; i++)
		{
			rows[i] = Make("Row" + i, go.transform, typeof(RectTransform)).transform;
			rows[i].gameObject.SetActive(true);
		}
		Set(menu, "elementHolderParents", rows);

		Transform tables = ((GameObject)Get(menu, "tablesHolder")).transform;
		System.Collections.Generic.List<CraftingTable> list = (System.Collections.Generic.List<CraftingTable>)Get(menu, "tables");
		for (int i = 0; i < TableCosts.Length; i++)
		{
			GameObject table = Make("Table" + i, tables, typeof(RectTransform), typeof(CraftingTable));
			CraftingTable crafting = table.GetComponent<CraftingTable>();
			Set(crafting, "tableId", i);
			Set(crafting, "upgradeCost", TableCosts[i]);
			DebugButton("Start", table.transform, crafting, "StartCrafting");
			if (TableUpgrades[i] != null)
			{
				DebugButton("Upgrade", table.transform, crafting, TableUpgrades[i]);
			}
			table.SetActive(true);
			list.Add(crafting);
		}

		Set(menu, "failedPrompt", BuildFailedPrompt(go.transform, menu));

		GameObject upgrade = Make("UpgradePrompt", go.transform, typeof(RectTransform), typeof(CraftingUpgradePrompt));
		CraftingUpgradePrompt upgradePrompt = upgrade.GetComponent<CraftingUpgradePrompt>();
		DebugButton("Buy", upgrade.transform, upgradePrompt, "HandleBuy");
		DebugButton("Close", upgrade.transform, upgradePrompt, "HandleClose");
		Set(menu, "upgradePrompt", upgradePrompt);

		GameObject newElement = Make("NewElement", go.transform, typeof(RectTransform), typeof(NewElementHolder));
		Set(menu, "newElementHolder", newElement.GetComponent<NewElementHolder>());
		Activate(go);

		BuildTechMenu(canvas);
	}

	/// <summary>
	/// The failed prompt's window holds its texts, item images and buttons; its animator, like the
	/// tutorial panel's, opens it while "Open" is set and closes it when cleared.
	/// </summary>
	static CraftingFailedPrompt BuildFailedPrompt(Transform parent, CraftingMenu menu)
	{
		GameObject go = Make("FailedPrompt", parent, typeof(RectTransform), typeof(CraftingFailedPrompt));
		CraftingFailedPrompt prompt = go.GetComponent<CraftingFailedPrompt>();
		Set(prompt, "craftMenu", menu);
		Transform window = ((GameObject)Get(prompt, "windowHolder")).transform;
		foreach (string field in new[] { "item1Sprite", "item2Sprite", "title", "info" })
		{
			((Component)Get(prompt, field)).transform.SetParent(window, false);
		}
		GameObject ok = Make("Button1", window, typeof(Button));
		ok.GetComponent<Button>().onClick.AddPersistentListener(prompt, "HandleButton1");
		((Text)Get(prompt, "button1")).transform.SetParent(ok.transform, false);
		ok.SetActive(true);
		GameObject secondary = (GameObject)Get(prompt, "secondaryButton");
		secondary.transform.SetParent(window, false);
		secondary.AddComponent<Button>().onClick.AddPersistentListener(prompt, "HandleButton2");
		((Text)Get(prompt, "button2")).transform.SetParent(secondary.transform, false);

		((Animator)Get(prompt, "animator")).runtimeAnimatorController = TutorialPanelAnimator();
		go.SetActive(true);
		return prompt;
	}

	/// <summary>
	/// A row per skill, named after it: its research level, the cost of the next one and a button
	/// that raises it.
	/// </summary>
	static void BuildTechMenu(Transform canvas)
	{
		GameObject go = Make("TechMenu", canvas, typeof(RectTransform), typeof(TechMenu));
		TechMenu menu = go.GetComponent<TechMenu>();
		DebugButton("Close", go.transform, menu, "Hide");
		Text[] levels = new Text[6];
		Text[] costs = new Text[6];
		for (int i = 0; i < levels.Length; i++)
		{
			GameObject row = Make(((SkillType)(i + 1)).ToString(), go.transform, typeof(RectTransform));
			levels[i] = Make("Level", row.transform, typeof(Text)).GetComponent<Text>();
			costs[i] = Make("Cost", row.transform, typeof(Text)).GetComponent<Text>();
			levels[i].gameObject.SetActive(true);
			costs[i].gameObject.SetActive(true);
			DebugButton("Raise", row.transform, menu, "RaiseLevel", i + 1);
			row.SetActive(true);
		}
		Set(menu, "levelTexts", levels);
		Set(menu, "costTexts", costs);
		Activate(go);
	}
}
