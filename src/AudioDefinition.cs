using System;
using System.Collections.Generic;

/// <summary>
/// The game's sounds, and how many players the sound controller keeps for each collection.
/// </summary>
[Serializable]
public class AudioDefinition
{
	public int UI_Count;
	public int Alert_Count;
	public int Normal_Count;
	public int Ambient_Count;
	public List<SoundDefinition> def = new List<SoundDefinition>();
}
