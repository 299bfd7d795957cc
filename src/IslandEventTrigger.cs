/*
 * Fills a dropdown with every island event from DataStorage and raises the chosen one through
 * EventManager. Option 0 is a Select placeholder, so option i+1 maps to ids[i]. Each label holds
 * the two-digit event index, the localized title and the title key. After a pick, the dropdown
 * returns to the placeholder and the window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Perception;

public class IslandEventTrigger : FloatingWindow
{
	[SerializeField]
	private Dropdown pick;

	private bool lockInput = false;
	private List<string> ids = new List<string>();

	protected override void HandleOpening()
	{
		lockInput = true;
		ids.Clear();

		pick.ClearOptions();
		pick.options.Add(new Dropdown.OptionData("Select..."));

		for(int i = 0; i < DataStorage.IslandEvents.Count; i++)
		{
			ids.Add(DataStorage.IslandEvents[i].id);

			string key = DataStorage.IslandEvents[i].id.Replace(" ", string.Empty);
			key += "_title";
			// For event 3 with id "Big Storm", the key is BigStorm_title and the label reads 03.,
			// then the localized title, then (BigStorm_title).
			pick.options.Add(new Dropdown.OptionData(
				i.ToString("D2") + "." + Utils.Localize(key) + " (" + key + ")"));
		}

		pick.value = 0;

		lockInput = false;
	}

	public void HandlePick(int index)
	{
		if (lockInput)
			return;

		lockInput = true;
		if (index <= 0)
			return;

		// Removes the placeholder offset: dropdown index 1 is ids[0].
		int idIndex = index - 1;
		if (idIndex >= ids.Count)
			return;

		EventManager.Game.OnIslandEventTriggered(ids[idIndex]);

		// The reset to the placeholder runs under the lock so it isn't handled as a pick.
		pick.value = 0;
		ToggleClose();

		lockInput = false;
	}
}
