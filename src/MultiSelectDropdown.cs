using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A dropdown of which several options can be chosen at once: choosing an option toggles it in or
/// out of the chosen values.
/// </summary>
public class MultiSelectDropdown : MonoBehaviour
{
	public List<int> values = new List<int>();

	public void ClearSelection()
	{
		values.Clear();
	}

	/// <summary>
	/// Chooses the value, or takes it out of the choice when it is chosen already.
	/// </summary>
	public void ToggleValue(int value)
	{
		if (!values.Remove(value))
		{
			values.Add(value);
		}
	}
}
