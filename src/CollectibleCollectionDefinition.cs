using System;
using System.Collections.Generic;

/// <summary>
/// A set of collectibles shown together in the collections menu.
/// </summary>
[Serializable]
public class CollectibleCollectionDefinition
{
	public string id = string.Empty;

	public List<string> items = new List<string>();
}
