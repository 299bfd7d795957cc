/// <summary>
/// Shows the player each collectible the first time one is found.
/// </summary>
public static class CollectiblesManager
{
	public static void ItemAcquired(string id)
	{
		string flag = "NC_" + id;
		if (DataStorage.CollectibleItems.Find(item => item.id == id) == null || GameSave.HasTriggeredOnce(flag))
		{
			return;
		}
		GameSave.TriggerOnce(flag);
		NewCollectibleMenu.ShowItem(id);
	}
}
