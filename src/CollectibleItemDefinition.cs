using System;

/// <summary>
/// A collectible the player finds on the island; its name is the key "Collectible_" + id.
/// </summary>
[Serializable]
public class CollectibleItemDefinition
{
	public string id = string.Empty;

	public string sprite = string.Empty;
}
