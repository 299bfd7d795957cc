/// <summary>
/// The lab's storage on the island, where the pieces of the necklace are kept; its LabStorageSave
/// remembers which pieces it holds.
/// </summary>
public class LabStorage : InteractiveObject
{
	private LabStorageSave saveRef;

	public override string ObjectType
	{
		get { return "LabStorage"; }
	}

	public override bool Savable()
	{
		return true;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave(id);
		saveRef = save as LabStorageSave;
		if (saveRef == null)
		{
			saveRef = new LabStorageSave();
			saveRef.id = id;
			save = saveRef;
		}
	}

	/// <summary>
	/// The second piece of the necklace, won from the daily rewards, is put in the storage.
	/// </summary>
	public void HandleGetNecklacePart2()
	{
		saveRef.hasNecklacePart2 = true;
		Save();
	}
}
