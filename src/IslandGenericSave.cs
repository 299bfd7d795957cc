using System;

/// <summary>
/// The island's own part of the save: the story chapter and the rain.
/// </summary>
[Serializable]
public class IslandGenericSave
{
	public int chapter;

	public float rainIntensity;

	/// <summary>
	/// Writes this part back into the save after a change.
	/// </summary>
	public void SendToSave()
	{
		GameSave.SaveIsland();
	}
}
