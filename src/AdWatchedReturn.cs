using System.Collections.Generic;

/// <summary>
/// The game server's answer to "AdWatched": the campaign, and the currencies and items it granted,
/// or the error.
/// </summary>
public class AdWatchedReturn
{
	public string id;
	public bool success;
	public string error;
	public Dictionary<string, int> currencies;
	public List<string> items;
}
