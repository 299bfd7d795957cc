using System;

/// <summary>
/// The villager ages, in game years, that may work on an island object, and the village research
/// level it needs.
/// </summary>
[Serializable]
public class ObjectRequirementsDefinition
{
	public int minAge;

	public int maxAge;

	public int researchLevel;
}
