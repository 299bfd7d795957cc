using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a crafting resource the first time it is found: its sprite and name. The island object
/// that was found stays shown while the menu is up and goes when the menu closes.
/// </summary>
public class NewCraftingElementMenu : MenuBase
{
	[SerializeField]
	private Image m_itemImage;

	[SerializeField]
	private Text m_itemName;

	private GameObject m_presented;

	/// <summary>
	/// The found object, the resource's id and its sprite travel as the show parameters.
	/// </summary>
	public static void ShowResource(GameObject presented, string itemId, string spriteId)
	{
		MenuController.Show("NewCraftingElementMenu", new object[] { presented, itemId, spriteId }, false);
	}

	public override void Showing(object[] parameters)
	{
		base.Showing(parameters);
		m_presented = (GameObject)parameters[0];
		m_itemImage.sprite = AssetLoader.GetSprite((string)parameters[2], this);
		m_itemName.text = Utils.Localize("Resource_" + (string)parameters[1]);
	}

	public override void Hiding(bool stillQueued)
	{
		base.Hiding(stillQueued);
		if (!stillQueued)
		{
			AssetLoader.ReturnAsset(this);
			if (m_presented != null)
			{
				Destroy(m_presented);
			}
			m_presented = null;
		}
	}
}
