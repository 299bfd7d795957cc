using System;
using System.Collections.Generic;

/// <summary>
/// The crafting items that combine into the crafting item named by id, the seconds the craft
/// takes and the crafting research level it needs.
/// </summary>
[Serializable]
public class CraftingCombinationDefinition
{
	public string id = string.Empty;

	public List<string> items = new List<string>();

	public float time;

	public int level;
}
