/*
 * One picker row that holds an id and shows a label. Taps go to the picker passed in Setup, and
 * AcceptableSearch decides whether the row matches the search text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemPickerEntry : MonoBehaviour
{
	private ItemPicker picker;
	[SerializeField]
	private Text label;
	private string id;

	public string ID
	{
		get
		{
			return id;
		}
	}

	public void Setup(string id, string label, ItemPicker picker)
	{
		this.id = id;
		this.label.text = label;
		this.picker = picker;
	}

	public void HandleTap()
	{
		picker.HandleTap(this);
	}

	public bool AcceptableSearch(string text)
	{
		if (string.IsNullOrEmpty(text))
			return true;

		// Case-insensitive substring match on id or label: the text OAK matches an id oak_log or a
		// label Oak Log.
		return id.ToLower().Contains(text.ToLower()) || label.text.ToLower().Contains(text.ToLower());
	}
}
