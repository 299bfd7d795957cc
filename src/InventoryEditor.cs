/*
 * Lets the player's inventory be edited as a list of row objects and then written back to
 * GameSave. Refresh rebuilds one row per saved item. The id, type and count fields edit whichever
 * row SetCurrent selected, and the tools dropdown adds resources or collectibles in bulk. Nothing
 * reaches the save until Apply, which removes saved items whose id no longer has a row, passes
 * every row to GameSave.SetItem and forces a save. lockInput stops field and dropdown changes made
 * by code from being handled as edits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Perception;

public class InventoryEditor : FloatingWindow
{
	[SerializeField]
	private Dropdown tools;
	[SerializeField]
	private GameObject itemPrefab;
	[SerializeField]
	private Transform itemsList;
	[SerializeField]
	private ToggleGroup itemsGroup;
	[SerializeField]
	private InputField id;
	[SerializeField]
	private InputField type;
	[SerializeField]
	private InputField count;
	/// <summary>
	/// The row the fields currently edit; while it is null, the fields are cleared and disabled.
	/// </summary>
	private InventoryItemEntry currentItem;
	private bool lockInput = false;

	protected override void HandleOpening()
	{
		SetCurrent(null);
		Refresh();
	}

	public void Refresh()
	{
		for (int i = itemsList.childCount - 1; i >= 0; i--)
		{
			Destroy(itemsList.GetChild(i).gameObject);
		}

		InventoryItem item = null;
		for (int i = 0; i < GameSave.InventoryItems.Count; i++)
		{
			item = GameSave.InventoryItems[i];
			CreateEntry(item.id, item.type, item.count);
		}
	}

	public void Apply()
	{
		// Row ids are collected first so each saved item can be matched against them.
		List<InventoryItemEntry> items = new List<InventoryItemEntry>();
		List<string> ids = new List<string>();
		for (int i = 0; i < itemsList.childCount; i++)
		{
			items.Add(itemsList.GetChild(i).GetComponent<InventoryItemEntry>());
			ids.Add(itemsList.GetChild(i).GetComponent<InventoryItemEntry>().id);
		}

		//remove objects that need removing
		InventoryItem item = null;
		// Walks backwards so a removal doesn't shift items still to be checked. Two rows with the
		// same id both survive here and both go to SetItem below.
		for(int i = GameSave.InventoryItems.Count-1; i >= 0; i--)
		{
			item = GameSave.InventoryItems[i];
			if(!ids.Contains(item.id))
			{
				GameSave.InventoryItems.RemoveObject(item);
			}
		}

		//update existing items
		for(int i = 0; i < items.Count; i++)
		{
			GameSave.SetItem(items[i].id, items[i].type, items[i].count);
		}

		SaveController.ForceSave(false);
	}

	public void SetCurrent(InventoryItemEntry item)
	{
		// Writing the field texts fires their change handlers, and the lock makes those return
		// without touching the row.
		lockInput = true;

		currentItem = item;
		if(item != null)
		{
			id.text = item.id;
			id.interactable = true;
			type.text = item.type;
			type.interactable = true;
			count.text = item.count.ToString();
			count.interactable = true;
		}
		else
		{
			id.text = string.Empty;
			id.interactable = false;
			type.text = string.Empty;
			type.interactable = false;
			count.text = string.Empty;
			count.interactable = false;
		}

		lockInput = false;
	}

	public void HandleAddItem()
	{
		// A blank row shows as a new item until both its id and type are filled in.
		CreateEntry(string.Empty, string.Empty, 0);
	}

	public void HandleDelete(InventoryItemEntry item)
	{
		CheatsMain.SShowAlert(
			"Confirm", 
			"Are you sure you want to delete this item?",
			true, 
			new Vector2(240, 128), 
			new string[] { "Confirm", "Cancel" }, 
			null,
			(int a) => 
			{
				// Button 0 is Confirm. The row only leaves the list here; the saved item is
				// removed on the next Apply. The selection is cleared first so the fields stop
				// editing the destroyed row.
				if(a == 0)
				{
					SetCurrent(null);
					Destroy(item.gameObject);
				}
				
			}, 
			Perception.AlertType.NoScroll);
	}

	public void HandleId(string text)
	{
		if (lockInput)
			return;

		lockInput = true;
		if (currentItem != null)
		{
			currentItem.id = text;
			currentItem.UpdateName();
		}
		lockInput = false;
	}

	public void HandleType(string text)
	{
		if (lockInput)
			return;

		lockInput = true;
		if (currentItem != null)
		{
			currentItem.type = text;
			currentItem.UpdateName();
		}
		lockInput = false;
	}

	public void HandleCount(string text)
	{
		if (lockInput)
			return;

		lockInput = true;
		if (currentItem != null)
		{
			// A count that doesn't parse sets the row's count to 0, because TryParse writes 0 on
			// failure.
			Int32.TryParse(text, out currentItem.count);
			currentItem.UpdateName();
		}
		lockInput = false;
	}

	private InventoryItemEntry CreateEntry(string id, string type, int count)
	{
		GameObject go = Instantiate(itemPrefab);
		go.SetActive(true);
		go.transform.SetParent(itemsList, false);

		InventoryItemEntry item = go.GetComponent<InventoryItemEntry>();
		item.Setup(id, type, count, this);

		return item;
	}

	public void HandleTools(int index)
	{
		if (lockInput)
			return;

		lockInput = true;

		// Index 0 is the idle option. After any choice the dropdown is reset to it under the lock,
		// so the reset isn't handled as another pick.
		switch (index)
		{
			case 1:
				GetCraftingItem();
				break;
			case 2:
				AddAllResources();
				break;
			case 3:
				AddAllCollectibles();
				break;
		}

		tools.value = 0;

		lockInput = false;
	}

	private void GetCraftingItem()
	{
		// Crafting item ids must be unique, since Dictionary.Add throws on a repeated key.
		Dictionary<string, string> entries = new Dictionary<string, string>();
		string id = string.Empty;
		for(int i = 0; i < DataStorage.CraftingItems.Count; i++)
		{
			id = DataStorage.CraftingItems[i].id;
			entries.Add(id, Utils.Localize("Resource_" + id));
		}

		CheatsMain.SShowItemPicker("Crafting Item", entries, HandleGetCraftingItem);
	}

	/// <summary>
	/// Rows with a matching id get count 9999, and missing ids are added as resource rows with
	/// 9999. Matching is by id alone, so a row of another type with the same id is changed too.
	/// </summary>
	private void AddAllResources()
	{
		SetCurrent(null);

		InventoryItemEntry item = null;
		CraftingItemDefinition crafting = null;
		for(int i = 0; i < DataStorage.CraftingItems.Count; i++)
		{
			bool found = false;
			crafting = DataStorage.CraftingItems[i];
			for (int c = 0; c < itemsList.childCount; c++)
			{
				item = itemsList.GetChild(c).GetComponent<InventoryItemEntry>();
				if(item.id == crafting.id)
				{
					item.count = 9999;
					item.UpdateName();
					found = true;
					break;
				}
			}

			if(!found)
			{
				CreateEntry(crafting.id, "resource", 9999);
			}
		}
	}

	/// <summary>
	/// Works like AddAllResources, but with count 1 and type collectible.
	/// </summary>
	private void AddAllCollectibles()
	{
		SetCurrent(null);

		InventoryItemEntry item = null;
		CollectibleItemDefinition collectible = null;
		for (int i = 0; i < DataStorage.CollectibleItems.Count; i++)
		{
			bool found = false;
			collectible = DataStorage.CollectibleItems[i];
			for (int c = 0; c < itemsList.childCount; c++)
			{
				item = itemsList.GetChild(c).GetComponent<InventoryItemEntry>();
				if (item.id == collectible.id)
				{
					item.count = 1;
					item.UpdateName();
					found = true;
					break;
				}
			}

			if (!found)
			{
				CreateEntry(collectible.id, "collectible", 1);
			}
		}
	}

	/// <summary>
	/// Item picker callback: adds the chosen id as a resource row with count 0, unless a row with
	/// that id already exists.
	/// </summary>
	private void HandleGetCraftingItem(string id)
	{
		InventoryItemEntry item = null;
		for (int c = 0; c < itemsList.childCount; c++)
		{
			item = itemsList.GetChild(c).GetComponent<InventoryItemEntry>();
			if (item.id == id)
			{
				//already exists
				return;
			}
		}

		CreateEntry(id, "resource", 0);
	}
}
