/*
 * One row of the inventory editor, holding an item's id, type and count in public fields that the
 * editor reads and writes directly. Its label shows a localized name built from the type and id
 * plus the count, or a yellow placeholder while either is empty. The toggle and delete buttons
 * forward to the editor passed in Setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryItemEntry : MonoBehaviour
{
	private InventoryEditor editor;
	[SerializeField]
	private Text name;
	public string id;
	public string type;
	public int count;

	public void Setup(string id, string type, int count, InventoryEditor editor)
	{
		this.editor = editor;
		this.id = id;
		this.type = type;
		this.count = count;
		UpdateName();
	}

	public void UpdateName()
	{
		if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
			name.text = "<color=yellow>new item</color>";
		else
			name.text = Utils.Localize(Utils.FirstLetterToUpper(type) + "_" + id) + 
				" x" + count.ToString();
	}

	public void HandleTap(bool isOn)
	{
		// Only a toggle turning on selects this row; turning off does nothing.
		if (isOn)
			editor.SetCurrent(this);
	}

	public void HandleDelete()
	{
		editor.HandleDelete(this);
	}
}
