using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A table of the crafting menu: two items are put on it, and a craft of their combination runs
/// for the combination's time. A craft under way is the table's CraftingProgress in the save, so it
/// outlasts a restart. The first table is always unlocked; the others are bought.
/// </summary>
public class CraftingTable : MonoBehaviour
{
	[SerializeField]
	private int tableId;
	/// <summary>
	/// Lavastones that unlocking this table costs.
	/// </summary>
	[SerializeField]
	private int upgradeCost;

	[SerializeField]
	private Text item1Text;
	[SerializeField]
	private Text item2Text;
	[SerializeField]
	private Text stateText;

	/// <summary>
	/// The items put on the table and not yet crafted; an empty string is an empty slot.
	/// </summary>
	private string[] items = new string[] { string.Empty, string.Empty };

	public int UpgradeCost
	{
		get { return upgradeCost; }
	}

	public string[] GetItems()
	{
		return (string[])items.Clone();
	}

	public bool Unlocked()
	{
		return tableId == 0 || GameSave.HasTriggeredOnce("CraftingTable" + tableId);
	}

	public bool Upgradable()
	{
		return !Unlocked();
	}

	/// <summary>
	/// An item can be put on the table: it is unlocked, crafts nothing and has an empty slot.
	/// </summary>
	public bool Interactible()
	{
		return Unlocked() && !GameSave.CraftingInProgress.HasObjectKey(tableId) && (items[0] == string.Empty || items[1] == string.Empty);
	}

	public void SetItem(string id)
	{
		items[items[0] == string.Empty ? 0 : 1] = id;
		UpdateCraftingState();
		CraftingMenu.Instance.UpdateGrid();
	}

	public void Unlock()
	{
		GameSave.TriggerOnce("CraftingTable" + tableId);
		UpdateCraftingState();
	}

	/// <summary>
	/// Offers to unlock the table, while it is locked; the second and third tables name their
	/// offers.
	/// </summary>
	public void HandleUpgrade()
	{
		if (Upgradable())
		{
			CraftingMenu.Instance.ShowCraftingUpgradePrompt(this);
		}
	}

	public void HandleUpgrade2()
	{
		if (Upgradable())
		{
			CraftingMenu.Instance.ShowCraftingUpgradePrompt(this, "upgrade_2");
		}
	}

	public void HandleUpgrade3()
	{
		if (Upgradable())
		{
			CraftingMenu.Instance.ShowCraftingUpgradePrompt(this, "upgrade_3");
		}
	}

	/// <summary>
	/// Crafts the two items on the table. A combination that does not exist, or whose result is of
	/// a later chapter or needs more crafting research, fails at once, quickly told when the same
	/// two items failed before; the items go back. Otherwise the items are used now.
	/// </summary>
	public void StartCrafting()
	{
		if (!Unlocked() || GameSave.CraftingInProgress.HasObjectKey(tableId) || items[0] == string.Empty || items[1] == string.Empty)
		{
			return;
		}
		string item1 = items[0];
		string item2 = items[1];
		items[0] = string.Empty;
		items[1] = string.Empty;
		UpdateCraftingState();

		CraftingCombinationDefinition combination = FindCombination(item1, item2);
		string tried = "CraftingFailed_" + (string.CompareOrdinal(item1, item2) < 0 ? item1 + "_" + item2 : item2 + "_" + item1);
		bool quickFail = GameSave.HasTriggeredOnce(tried);
		if (combination == null)
		{
			GameSave.TriggerOnce(tried);
			CraftingMenu.Instance.ShowBadCombination(item1, item2, quickFail);
			return;
		}
		if (DataStorage.GetCraftingItem(combination.id).chapter > GameSave.IslandGenericSave.chapter)
		{
			GameSave.TriggerOnce(tried);
			CraftingMenu.Instance.ShowBadChapter(item1, item2, quickFail);
			return;
		}
		if (GameSave.GetResearchState(SkillType.crafting) < combination.level)
		{
			GameSave.TriggerOnce(tried);
			CraftingMenu.Instance.ShowBadLevel(item1, item2, quickFail);
			return;
		}
		if (!GameSave.UseItem(item1, 1) || !GameSave.UseItem(item2, 1))
		{
			return;
		}

		CraftingProgress progress = new CraftingProgress();
		progress.id = tableId;
		progress.started = GameSystem.GetVillageDateTime();
		progress.time = combination.time;
		progress.items.Add(item1);
		progress.items.Add(item2);
		GameSave.CraftingInProgress.SetObject(progress);
		UpdateCraftingState();
		CraftingMenu.Instance.UpdateGrid();
	}

	/// <summary>
	/// Shows the items on the table and what it does; a craft whose time has passed finishes.
	/// </summary>
	public void UpdateCraftingState()
	{
		CraftingProgress progress = GameSave.CraftingInProgress.GetObject(tableId);
		string[] shown = progress != null ? progress.items.ToArray() : items;
		item1Text.text = shown[0] == string.Empty ? string.Empty : Utils.Localize("Resource_" + shown[0]);
		item2Text.text = shown[1] == string.Empty ? string.Empty : Utils.Localize("Resource_" + shown[1]);

		if (!Unlocked())
		{
			stateText.text = Utils.Localize("Crafting_Locked");
		}
		else if (progress == null)
		{
			stateText.text = Utils.Localize("Crafting_Ready");
		}
		else
		{
			float timeLeft = (float)progress.started.AddSeconds(progress.time).Subtract(GameSystem.GetVillageDateTime()).TotalSeconds;
			if (timeLeft > 0)
			{
				stateText.text = Mathf.CeilToInt(timeLeft).ToString();
			}
			else
			{
				AutoFinish();
			}
		}
	}

	/// <summary>
	/// Finishes the craft under way: its result goes to the inventory and shows, marked new the
	/// first time it is made.
	/// </summary>
	public void AutoFinish()
	{
		CraftingProgress progress = GameSave.CraftingInProgress.GetObject(tableId);
		if (progress == null)
		{
			return;
		}
		GameSave.CraftingInProgress.RemoveObject(progress);
		string result = FindCombination(progress.items[0], progress.items[1]).id;
		bool isNew = GameSave.GetInventoryItem(result) == null;
		GameSave.GainItem(result, "resource", 1);
		UpdateCraftingState();
		CraftingMenu.Instance.ShowNewElement(result, isNew, 3f);
	}

	void Update()
	{
		UpdateCraftingState();
	}

	private static CraftingCombinationDefinition FindCombination(string item1, string item2)
	{
		for (int a = 0; a < DataStorage.CraftingItems.Count; a++)
		{
			CraftingCombinationDefinition combination = DataStorage.GetCraftingFromCombination(DataStorage.CraftingItems[a].id);
			if (combination != null && combination.items.Count == 2
				&& ((combination.items[0] == item1 && combination.items[1] == item2) || (combination.items[0] == item2 && combination.items[1] == item1)))
			{
				return combination;
			}
		}
		return null;
	}
}
