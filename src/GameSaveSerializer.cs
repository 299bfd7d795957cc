using System;
using System.Collections.Generic;

/// <summary>
/// The whole game save as one document, the form a save state is kept in.
/// </summary>
public static class GameSaveSerializer
{
	[Serializable]
	public class GameSaveData
	{
		public string id = string.Empty;

		public Dictionary<string, string> data = new Dictionary<string, string>();

		public Dictionary<string, int> currencies = new Dictionary<string, int>();
	}
}
