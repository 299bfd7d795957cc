using System;

/// <summary>
/// The villager ages, in game years, that may work on an island object.
/// </summary>
[Serializable]
public class ObjectRequirementsDefinition
{
	public int minAge;

	public int maxAge;
}
