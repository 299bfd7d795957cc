using System;
using System.Collections.Generic;

/// <summary>
/// Build-wide values: whether this is a release build (no cheat console) and the most of each
/// currency the player can hold, and the tech points that each research level costs.
/// </summary>
[Serializable]
public class MainControlDefinition
{
	public bool IsRelease;

	public Dictionary<string, int> CurrenciesMaximum = new Dictionary<string, int>();

	public TechSet TechCosts = new TechSet();
}
