/*
 * A reusable window that lists id-label pairs as rows and reports the id of the tapped row to a
 * callback. Show rebuilds the rows, stores the callback, then opens, centres and focuses the
 * window. Each row calls HandleTap, which invokes the callback and hides the window. HandleSearch
 * hides every row whose id and label both lack the search text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Perception;

public class ItemPicker : FloatingWindow
{
	[SerializeField]
	private Transform itemsList;
	[SerializeField]
	private GameObject itemPrefab;

	private Action<string> onCloseAction;

	public void Show(string title, Dictionary<string, string> entries, Action<string> onClose)
	{
		// The rows of an earlier showing go first.
		for (int i = itemsList.childCount - 1; i >= 0; i--)
			Destroy(itemsList.GetChild(i).gameObject);

		// Keys are copied to a list so they can be indexed, and rows follow the dictionary's
		// enumeration order.
		List<string> keys = new List<string>(entries.Keys);
		for (int i = 0; i < keys.Count; i++)
		{
			CreateEntry(keys[i], entries[keys[i]]);
		}

		onCloseAction = onClose;

		Title = title;
		Showing = true;

		CenterWindow();
		BringToFocus();
		ForceAttention(true);
	}

	public void HandleTap(ItemPickerEntry entry)
	{
		// A tap that arrives after the window has closed is ignored, so it can't invoke the
		// callback again.
		if (!Showing)
			return;

		if(onCloseAction != null)
		{
			onCloseAction(entry.ID);
		}

		Showing = false;
	}

	private ItemPickerEntry CreateEntry(string id, string label)
	{
		GameObject go = Instantiate(itemPrefab);
		go.SetActive(true);
		go.transform.SetParent(itemsList, false);

		ItemPickerEntry item = go.GetComponent<ItemPickerEntry>();
		item.Setup(id, label, this);

		return item;
	}

	public void HandleSearch(string text)
	{
		ItemPickerEntry item = null;
		for (int i = 0; i < itemsList.childCount; i++)
		{
			item = itemsList.GetChild(i).GetComponent<ItemPickerEntry>();
			// Non-matching rows are deactivated; an empty search shows all rows.
			item.gameObject.SetActive(item.AcceptableSearch(text));
		}
	}
}
