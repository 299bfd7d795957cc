/// <summary>
/// The island's garden: once cleaned and with a tree planted, berries can be gathered from it.
/// Its state is its GardenSave.
/// </summary>
public class GardenSpot : InteractiveObject
{
	private GardenSave Save
	{
		get { return GameSave.InteractiveObjects.GetObject(Identifier) as GardenSave; }
	}

	public bool GetCleaned()
	{
		return Save != null && Save.cleaned;
	}

	public bool GetTreePlanted()
	{
		return Save != null && Save.treePlanted;
	}
}
