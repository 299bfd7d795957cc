/*
 * Edits a state index through a dropdown whose last option is "N/A", and stores in stringValue the
 * chosen option index, or "-1" for "N/A".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ObjectEditorStateVariable : ObjectEditorVariable
{
	[SerializeField] private Dropdown dropdown;

	protected List<string> states = new List<string>();

	protected override void HandleChanged()
	{
		if(dropdown.options[dropdown.value].text == "N/A")
		{
			stringValue = "-1";
		}
		else
		{
			stringValue = dropdown.value.ToString();
		}
	}
	
	protected override bool HasChange()
	{
		if(dropdown.options[dropdown.value].text == "N/A")
		{
			return stringValue != "-1";
		}
		else
			return stringValue != dropdown.value.ToString();
	}
	
	protected override void SetChanged(string value)
	{
		int v = -1;
		// A failed parse sets v to 0, so empty or unparsable text selects index 0 and only "-1"
		// searches for "N/A". With the states Closed and Open, "-1" selects index 2.
		int.TryParse(value, out v);

		if(v == -1)
		{
			for(int i = 0; i < dropdown.options.Count; i++)
			{
				if(dropdown.options[i].text == "N/A")
				{
					v = i;
					break;
				}
			}
		}

		dropdown.value = v;
	}

	public void SetupStates(params string[] states)
	{
		this.states = new List<string>(states);
		this.states.Add("N/A");
		dropdown.ClearOptions();
		// The options are the states with the appended "N/A" last, so a state's index is its value.
		dropdown.AddOptions(new List<string>(this.states));
	}
}
