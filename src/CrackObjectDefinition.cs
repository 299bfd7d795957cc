/*
 * Serializable data holder for an id plus chance and timing values.
 */
using System;

[Serializable]
public class CrackObjectDefinition
{
	public string id = string.Empty;

	public int chance;

	public float time;

	public float activeFor;

	public int simChance;

	public float simTime;
}
