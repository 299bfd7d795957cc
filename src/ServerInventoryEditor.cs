/*
 * Shows the server inventory held in GameSave as a list of rows and deletes items through a cloud
 * script. A delete asks for confirmation, shows a wait alert, subscribes HandleResponse and sends
 * a RevokeInventoryItem request. The response closes the alert and requests fresh currencies and
 * inventory. The inventory update then rebuilds the list. Each handler unsubscribes itself when it
 * runs, and OnDisable removes both if the window is disabled first.
 */
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class ServerInventoryEditor : FloatingWindow
{
	[SerializeField] GameObject m_itemPrefab;
	[SerializeField] Transform m_itemList;
	[SerializeField] ToggleGroup m_itemGroup;

	bool m_lockInput = false;

	/// <summary>
	/// The wait alert of a running delete; whichever handler runs first closes it and clears this
	/// field.
	/// </summary>
	AlertWindow m_alert = null;

	protected override void HandleOpening()
	{
		Refresh();
	}

	public void Refresh()
	{
		// Clears all rows and rebuilds them, one per item in GameSave.ServerInventory, in list
		// order.
		for (int i = m_itemList.childCount - 1; i >= 0; i--)
			Destroy(m_itemList.GetChild(i).gameObject);

		ServerInventoryItem item = null;
		for (int i = 0; i < GameSave.ServerInventory.Count; i++)
		{
			item = GameSave.ServerInventory[i];
			CreateEntry(item);
		}
	}

	private ServerInventoryItemEntry CreateEntry(ServerInventoryItem item)
	{
		GameObject obj = Instantiate(m_itemPrefab);
		obj.SetActive(true);
		obj.transform.SetParent(m_itemList, false);

		ServerInventoryItemEntry entry = obj.GetComponent<ServerInventoryItemEntry>();
		// Only the item ID and the instance ID reach the row; deletes are keyed by the instance
		// ID.
		entry.Setup(item.ItemId, item.ItemInstanceId, this);

		return entry;
	}

	private void OnDisable()
	{
		EventManager.Cloud.CloudScriptResponse -= HandleResponse;
		EventManager.Cloud.ServerInventoryUpdated -= HandleInventory;
	}

	public void HandleAddItem()
	{
	}

	public void HandleDelete(string instanceID)
	{
		CheatsMain.SShowAlert(
			"Confirm",
			"Are you sure you want to delete this item?",
			true,
			new Vector2(240f, 128f),
			new string[] { "Confirm", "Cancel" }, null,
			(b) => {
				// Only the first button (Confirm, index 0) starts the delete; Cancel does nothing.
				if (b == 0)
				{
					StartDelete(instanceID);
				}
			},
			AlertType.NoScroll);
	}

	void StartDelete(string instanceID)
	{
		m_alert = CheatsMain.SShowAlert(
			"Deleting Item...",
			"Please wait while item is being removed",
			true,
			new Vector2(240f, 128f),
			null, null, null,
			AlertType.NoScroll);

		EventManager.Cloud.CloudScriptResponse += HandleResponse;
		EventManager.Cloud.OnCloudScriptRequest("RevokeInventoryItem", instanceID);
	}

	/// <summary>
	/// Runs for the first cloud script response of any function; it unsubscribes at once, and only
	/// a revoke or "Deeplinking" response triggers the inventory reload.
	/// </summary>
	void HandleResponse(string function, object arg)
	{
		if (m_alert != null)
		{
			// ButtonTap(0) is how the wait alert, created without buttons, gets closed.
			m_alert.ButtonTap(0);
			m_alert = null;
		}

		EventManager.Cloud.CloudScriptResponse -= HandleResponse;
		if (function == "RevokeInventoryItem" || function == "Deeplinking")
		{
			EventManager.Cloud.ServerInventoryUpdated += HandleInventory;
			EventManager.Cloud.OnCurrenciesAndServerInventoryRequest();
		}
	}

	void HandleInventory()
	{
		if (m_alert != null)
		{
			m_alert.ButtonTap(0);
			m_alert = null;
		}

		EventManager.Cloud.ServerInventoryUpdated -= HandleInventory;
		Refresh();
	}
}
