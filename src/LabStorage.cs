/// <summary>
/// The lab's storage on the island, where the pieces of the necklace are kept; its LabStorageSave
/// remembers which pieces it holds.
/// </summary>
public class LabStorage : InteractiveObject
{
	/// <summary>
	/// The second piece of the necklace, won from the daily rewards, is put in the storage.
	/// </summary>
	public void HandleGetNecklacePart2()
	{
		LabStorageSave save = GameSave.InteractiveObjects.GetObject(Identifier) as LabStorageSave;
		if (save == null)
		{
			save = new LabStorageSave();
			save.id = Identifier;
		}
		save.hasNecklacePart2 = true;
		GameSave.InteractiveObjects.SetObject(save);
	}
}
