using System;

/// <summary>
/// An item that villagers gather or craft. An empty name means the key "Resource_" + id.
/// </summary>
[Serializable]
public class CraftingItemDefinition
{
	public string id = string.Empty;

	public string name = string.Empty;

	public string sprite = string.Empty;

	public string gameSprite = string.Empty;

	public int chapter;
}
