using System;
using System.Collections.Generic;

/// <summary>
/// The first names given to new villagers.
/// </summary>
[Serializable]
public class VillagerNameCollectionDefinition
{
	public List<string> MaleNames = new List<string>();

	public List<string> FemaleNames = new List<string>();
}
