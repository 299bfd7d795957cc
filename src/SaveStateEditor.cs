/*
 * Lists save-state files in a SaveStates folder under the persistent data path and lets the user
 * pick, rename, add, delete and load them. Refresh creates one SaveStateEntry per file whose name
 * parses as an integer. Entries call back into SetCurrent, HandleDelete and, through the name
 * field, UpdateName. Apply puts the chosen entry's JSON into the static ToLoad and resets the
 * game.
 */
using System.Collections.Generic;
using System.IO;
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class SaveStateEditor : FloatingWindow
{
	/// <summary>
	/// Holds the JSON of the chosen save state once Apply runs; null until then, and null again if
	/// the chosen entry had no file.
	/// </summary>
	public static string ToLoad = null;

	[SerializeField] GameObject itemPrefab;
	[SerializeField] Transform itemsList;
	[SerializeField] InputField nameEntry;
	[SerializeField] Button applyButton;

	SaveStateEntry currentEntry = null;
	bool lockInput = false;
	/// <summary>
	/// IDs already used by entries, so HandleAddItem can pick the lowest free one.
	/// </summary>
	List<int> ids = new List<int>();

	protected override void HandleOpening()
	{
		Refresh();
	}

	public void Refresh()
	{
		// ids is not cleared here, so each Refresh appends the file IDs again; duplicates do not
		// change which ID HandleAddItem picks.
		for(int i = itemsList.childCount - 1; i >= 0; i--)
			Destroy(itemsList.GetChild(i).gameObject);

		string path = 
			Application.persistentDataPath + 
			Path.DirectorySeparatorChar + 
			"SaveStates" + 
			Path.DirectorySeparatorChar;

		if (Directory.Exists(path) == false) Directory.CreateDirectory(path);

		DirectoryInfo di = new DirectoryInfo(path);
		FileInfo[] files = di.GetFiles();

		for (int i = 0; i < files.Length; i++)
		{
			int id = -1;
			// A file whose name is not a plain integer, such as "3.json", gets no entry.
			if(int.TryParse(files[i].Name, out id) == false)
				continue;

			ids.Add(id);
			CreateEntry(id);
		}

		SetCurrent(null);
	}

	public void HandleDelete(SaveStateEntry item)
	{
		if (item == null) return;

		CheatsMain.SShowAlert(
			"Confirm",
			"Are you sure you want to delete this SaveState? This can't be undone!",
			true,
			new Vector2(240f, 128f),
			new string[] { "Confirm", "Cancel" }, null,
			(b) => {
				// Only the first button (Confirm, index 0) deletes the file and the row; the ID
				// stays in ids.
				if (b == 0)
				{
					string path = 
						Application.persistentDataPath + 
						Path.DirectorySeparatorChar + 
						"SaveStates" + 
						Path.DirectorySeparatorChar +
						item.FileID;
					File.Delete(path);
					if (currentEntry == item)
					{
						SetCurrent(null);
					}
					Destroy(item.gameObject);
				}
			},
			AlertType.NoScroll);
	}

	public void HandleAddItem()
	{
		// Picks the lowest unused ID: with ids 0, 1 and 3 it returns 2. No file exists for the new
		// ID until its name is edited.
		int id = 0;
		while (ids.Contains(id)) id++;
		CreateEntry(id).GetComponent<Toggle>().isOn = true;
		ids.Add(id);
	}

	public void SetCurrent(SaveStateEntry item)
	{
		currentEntry = item;

		// While lockInput is set, UpdateName returns at once, so a change event raised by setting
		// nameEntry.text here does not rename the entry.
		lockInput = true;
		if (currentEntry == null)
		{
			nameEntry.text = string.Empty;
			nameEntry.interactable = false;
			applyButton.interactable = false;
		}
		else
		{
			nameEntry.text = currentEntry.ID;
			nameEntry.interactable = true;
			applyButton.interactable = true;
		}
		lockInput = false;
	}

	public void UpdateName(string text)
	{
		if (lockInput || currentEntry == null) return;
		lockInput = true;
		currentEntry.UpdateName(text);
		lockInput = false;
	}

	SaveStateEntry CreateEntry(int id)
	{
		GameObject obj = Instantiate(itemPrefab);
		obj.SetActive(true);
		obj.transform.SetParent(itemsList, false);

		SaveStateEntry item = obj.GetComponent<SaveStateEntry>();
		item.Setup(id, this);

		return item;
	}

	public void Apply()
	{
		if (currentEntry != null)
		{
			ToLoad = currentEntry.Data;
			GameControlAccess.ResetGame();
		}
	}
}
