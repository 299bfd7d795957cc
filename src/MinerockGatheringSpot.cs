/// <summary>
/// From chapter 2, charcoal replaces the base item when a roll out of 100 reaches 25 while charcoal
/// trails that item, or 60 otherwise.
/// </summary>
public class MinerockGatheringSpot : ResourceGatheringSpot
{
	protected override string GetItem()
	{
		if (GameSave.IslandGenericSave.chapter >= 2)
		{
			if (GameSave.GetItemCount("charcoal_resource") < GameSave.GetItemCount(base.GetItem()))
			{
				if (RandomController.GetInt(100) >= 25)
				{
					return "charcoal_resource";
				}
			}
			else if (RandomController.GetInt(100) >= 60)
			{
				return "charcoal_resource";
			}
		}
		return base.GetItem();
	}
}
