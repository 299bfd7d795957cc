/// <summary>
/// The island's craft hut: villagers repair it in steps, and crafting opens once it is fixed.
/// </summary>
public class CraftHut : InteractiveObject
{
	/// <summary>
	/// Fixed once its saved progress reaches the steps its properties ask for.
	/// </summary>
	public bool IsFixed()
	{
		CraftHutSave save = GameSave.InteractiveObjects.GetObject(Identifier) as CraftHutSave;
		ObjectPropertiesDefinition properties = DataStorage.GetObjectProperties(Identifier);
		return save != null && properties != null && save.progress >= properties.stepsToCompleted;
	}
}
