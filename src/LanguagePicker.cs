/*
 * Lists the languages reported by the localization library in a dropdown and switches the current
 * language on a pick. HandleOpening fills ids and options in the same order, so option i names
 * ids[i]. It preselects the current language under lockInput, so that doesn't count as a pick.
 * HandlePick sets LocalizationManager.CurrentLanguage and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using I2.Loc;
using Perception;

public class LanguagePicker : FloatingWindow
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

		ids = new List<string>(LocalizationManager.GetAllLanguages(true));

		for(int i = 0; i < ids.Count; i++)
		{
			// The label is the language code, a space, then the language name.
			string option = LocalizationManager.GetLanguageCode(ids[i]) + " " + ids[i];
			pick.options.Add(new Dropdown.OptionData(option));
		}

		// If no language matches the current one, pick.value is not set here.
		for(int i = 0; i < ids.Count; i++)
		{
			if(ids[i] == LocalizationManager.CurrentLanguage)
			{
				pick.value = i;
			}
		}

		lockInput = false;
	}

	public void HandlePick(int index)
	{
		if (lockInput)
			return;

		lockInput = true;
		if (index < 0)
			return;

		if (index >= ids.Count)
			return;

		LocalizationManager.CurrentLanguage = ids[index];
		ToggleClose();

		lockInput = false;
	}
}
