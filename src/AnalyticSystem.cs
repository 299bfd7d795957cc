using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the game's analytics service, which is not here: reports go nowhere but the debug
/// log.
/// </summary>
public class AnalyticSystem : MonoBehaviour
{
	static AnalyticSystem s_instance = null;

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		s_instance = null;
	}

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
