using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The crafting menu's offer to unlock a table for its cost in lavastones.
/// </summary>
public class CraftingUpgradePrompt : MonoBehaviour
{
	[SerializeField]
	private Text info;
	[SerializeField]
	private Text cost;

	private string id;
	private CraftingTable table;

	/// <summary>
	/// The id names the offer, and its text.
	/// </summary>
	public void Show(string id, CraftingTable table)
	{
		this.id = id;
		this.table = table;
		info.text = Utils.Localize("Crafting_" + id);
		cost.text = table.UpgradeCost.ToString();
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Unlocks the table if its cost can be spent; the offer stays open if not.
	/// </summary>
	public void HandleBuy()
	{
		if (GameSave.UseCurrency("LS", table.UpgradeCost, "crafting_" + id, gameObject))
		{
			table.Unlock();
			gameObject.SetActive(false);
		}
	}

	public void HandleClose()
	{
		gameObject.SetActive(false);
	}
}
