/*
 * One row of the server inventory list. It shows the item's localized name, or a yellow
 * placeholder when the ID is empty, and passes its instance ID to the editor for deletion.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerInventoryItemEntry : MonoBehaviour
{
	ServerInventoryEditor editor;

	[SerializeField] Text name;

	public string id, instanceID;

	public void Setup(string id, string instanceID,  ServerInventoryEditor editor)
	{
		this.editor = editor;
		this.id = id;
		this.instanceID = instanceID;

		UpdateName();
	}

	public void UpdateName()
	{
		if (string.IsNullOrEmpty(id))
		{
			name.text = "<color=yellow>new item</color>";
		}
		else
		{
			name.text = Utils.Localize(id);
		}
	}

	public void HandleDelete()
	{
		editor.HandleDelete(instanceID);
	}
}
