using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One collection in the collections menu: its name and the collectibles of it found so far. A
/// collectible is found once it is in the inventory.
/// </summary>
public class CollectionDisplay : MonoBehaviour
{
	[SerializeField] private Text m_name = null;
	[SerializeField] private Text m_found = null;

	/// <summary>
	/// Shows the collection; null hides the display.
	/// </summary>
	public void Init(CollectibleCollectionDefinition collection)
	{
		gameObject.SetActive(collection != null);
		if (collection == null)
		{
			return;
		}
		m_name.text = Utils.Localize("Collection_" + collection.id);
		List<string> found = new List<string>();
		for (int i = 0; i < collection.items.Count; i++)
		{
			if (GameSave.GetInventoryItem(collection.items[i]) != null)
			{
				found.Add(Utils.Localize("Collectible_" + collection.items[i]));
			}
		}
		m_found.text = found.Count + "/" + collection.items.Count + " " + string.Join(", ", found.ToArray());
	}
}
