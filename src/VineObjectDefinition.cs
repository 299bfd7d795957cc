using System;

/// <summary>
/// Serializable record of an id, a time value and a midnight flag.
/// </summary>
[Serializable]
public class VineObjectDefinition
{
	public string id = string.Empty;

	public float time;

	public bool midnight;
}
