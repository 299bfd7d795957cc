using System;
using System.Collections.Generic;

/// <summary>
/// One page of the crafting menu: the ids of its crafting items, in order. The page named
/// "combo" holds crafted items.
/// </summary>
[Serializable]
public class CraftingPage
{
	public string pageName = string.Empty;

	public List<string> items = new List<string>();
}
