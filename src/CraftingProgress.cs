using System;
using System.Collections.Generic;

/// <summary>
/// A craft under way at a crafting table (its id): the items it makes, when it started and how
/// many seconds it takes.
/// </summary>
[Serializable]
public class CraftingProgress : SaveObjectDictionaryValue<int>
{
	public DateTime started;

	public float time;

	public List<string> items = new List<string>();
}
