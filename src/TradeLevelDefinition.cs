/*
 * Serializable per-level trade settings: integer item values by generation, crafting tech
 * requirement, item ids.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TradeLevelDefinition
{
	public int level;

	public int baseItems;

	public int firstGenItems;

	public int secondGenItems;

	public int thirdGenItems;

	public int craftingTechRequired;

	public List<string> items = new List<string>();
}
