using System;

/// <summary>
/// An event that can happen on the island; its title is the key of the id without spaces plus
/// "_title".
/// </summary>
[Serializable]
public class IslandEventDefinition
{
	public string id = string.Empty;
}
