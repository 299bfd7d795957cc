/*
 * Serializable trade entry: item ids, award, tech requirement, flags, weight defaulting to 100,
 * valueOverride defaulting to -1.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TradeDefinition
{
	public string id = string.Empty;

	public bool uniqueTrade;

	public bool uniqueAward;

	public List<string> items = new List<string>();

	public int techRequirement;

	public int valueOverride = -1;

	public string award = string.Empty;

	public int weight = 100;
}
