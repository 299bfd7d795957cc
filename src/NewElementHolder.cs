using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a crafted item for a while, marked new when it is the first of its kind.
/// </summary>
public class NewElementHolder : MonoBehaviour
{
	[SerializeField]
	private Text title;
	[SerializeField]
	private Text newText;
	[SerializeField]
	private Image itemImage;

	private float hideTime;

	public void Show(string id, bool isNew, float time)
	{
		CraftingItemDefinition item = DataStorage.GetCraftingItem(id);
		title.text = Utils.Localize(string.IsNullOrEmpty(item.name) ? "Resource_" + id : item.name);
		itemImage.sprite = AssetLoader.GetSprite(item.sprite, this);
		newText.text = Utils.Localize("Crafting_New");
		newText.gameObject.SetActive(isNew);
		gameObject.SetActive(true);
		hideTime = Time.time + time;
	}

	private void Update()
	{
		if (Time.time >= hideTime)
		{
			gameObject.SetActive(false);
			itemImage.sprite = null;
			AssetLoader.ReturnAsset(this);
		}
	}
}
