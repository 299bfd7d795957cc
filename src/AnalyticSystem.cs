using System.Collections.Generic;

/// <summary>
/// Stand-in for the game's analytics service, which is not here: reports go nowhere but the debug
/// log.
/// </summary>
public class AnalyticSystem : Service<AnalyticSystem>
{
	public static void ReportEvent(string name, Dictionary<string, object> parameters = null)
	{
		DebugTool.Log("Analytics event " + name);
	}

	public static void UpdateUserProperties(Dictionary<string, string> properties)
	{
		DebugTool.Log("Analytics user properties " + properties.Count);
	}

	public static void VirtualCurrencyGiven(string currency, int amount)
	{
		DebugTool.Log("Analytics currency given " + currency + " " + amount);
	}
}
