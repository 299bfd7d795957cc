using System;
using System.Collections.Generic;

/// <summary>
/// The crafting items that combine into the crafting item named by id.
/// </summary>
[Serializable]
public class CraftingCombinationDefinition
{
	public string id = string.Empty;

	public List<string> items = new List<string>();
}
