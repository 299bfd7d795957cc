/*
 * Shows and edits three currency balances held by GameSave, keyed by the codes FD, LS and TP.
 * Refresh copies each balance into its field when the window opens. Apply writes back only the
 * fields that parse as integers, so a blank or non-numeric field leaves its balance unchanged.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Perception;

public class CurrencyEditor : FloatingWindow
{
	[SerializeField]
	private InputField food;
	[SerializeField]
	private InputField lavastone;
	[SerializeField]
	private InputField techpoints;

	protected override void HandleOpening()
	{
		Refresh();
	}

	public void Refresh()
	{
		food.text = GameSave.GetCurrency("FD").ToString();
		lavastone.text = GameSave.GetCurrency("LS").ToString();
		techpoints.text = GameSave.GetCurrency("TP").ToString();
	}

	public void Apply()
	{
		int value = 0;

		if (Int32.TryParse(food.text, out value))
		{
			GameSave.SetCurrency("FD", value);
		}
		if (Int32.TryParse(lavastone.text, out value))
		{
			GameSave.SetCurrency("LS", value);
		}
		if (Int32.TryParse(techpoints.text, out value))
		{
			GameSave.SetCurrency("TP", value);
		}
	}
}
