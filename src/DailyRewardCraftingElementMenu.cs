/*
 * Shows the popup for a crafting item won from the daily rewards. ShowResource queues it with the
 * item id and amount, Showing fills in the sprite, localized name and amount, and Hiding hands the
 * sprite back to AssetLoader.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popup of the crafting element won from the daily rewards: its picture, name and amount.
/// </summary>
public class DailyRewardCraftingElementMenu : MenuBase
{
	[SerializeField] private Image m_itemImage = null;
	[SerializeField] private Text m_itemName = null;
	[SerializeField] private Text m_amount = null;

	public static void ShowResource(string itemId, int amount)
	{
		MenuController.Show("DailyRewardCraftingElementMenu", new object[] { itemId, amount }, false);
	}

	public override void Showing(object[] parameters)
	{
		base.Showing(parameters);
		string itemId = (string)parameters[0];
		CraftingItemDefinition item = DataStorage.GetCraftingItem(itemId);
		// An unknown id leaves whatever sprite the image already had.
		if (item != null)
		{
			m_itemImage.sprite = AssetLoader.GetSprite(item.sprite, this);
		}
		m_itemName.text = Utils.Localize("Resource_" + itemId);
		m_amount.text = parameters[1].ToString();
	}

	public override void Hiding(bool stillQueued)
	{
		base.Hiding(stillQueued);
		// Assets are returned only on the last hide, not while the popup is still queued.
		if (!stillQueued)
		{
			AssetLoader.ReturnAsset(this);
		}
	}
}
