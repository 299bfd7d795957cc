/// <summary>
/// The island's garden: once cleaned and with a tree planted, berries can be gathered from it.
/// Its state is its GardenSave.
/// </summary>
public class GardenSpot : InteractiveObject
{
	public override string ObjectType
	{
		get { return "Garden"; }
	}

	public override bool Savable()
	{
		return true;
	}

	public bool GetCleaned()
	{
		GardenSave garden = save as GardenSave;
		return garden != null && garden.cleaned;
	}

	public bool GetTreePlanted()
	{
		GardenSave garden = save as GardenSave;
		return garden != null && garden.treePlanted;
	}
}
