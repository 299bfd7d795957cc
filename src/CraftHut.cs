/// <summary>
/// The island's craft hut: villagers repair it in steps like any repairable hut, and crafting opens
/// once it is fixed. Its repair progress is kept in its CraftHutSave, which holds no fire, so it
/// does not catch fire.
/// </summary>
public class CraftHut : RepairableHut
{
	public override string ObjectType
	{
		get { return "CraftHut"; }
	}

	public override bool CatchesFireChapter2()
	{
		return false;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		CraftHutSave craftSave = GameSave.InteractiveObjects.GetObject(id) as CraftHutSave;
		base.LoadInteractiveObjectSave(id);
		if (craftSave != null)
		{
			((BreedingHutSave)save).progress = craftSave.progress;
			UpdateState();
		}
	}

	public override void Save()
	{
		CraftHutSave craftSave = new CraftHutSave();
		craftSave.id = Identifier;
		craftSave.progress = GetProgress();
		GameSave.InteractiveObjects.SetObject(craftSave);
	}
}
