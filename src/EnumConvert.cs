using System;
using System.Collections.Generic;

/// <summary>
/// Conversions between the game's enums and the names the definitions use.
/// </summary>
public static class EnumConvert
{
	/// <summary>
	/// The name the definitions give a single state.
	/// </summary>
	public static string ToStringName(this GameState state)
	{
		return state.ToString();
	}

	/// <summary>
	/// Each single state held in a combination, in the enum's order.
	/// </summary>
	public static GameState[] SplitFlags(GameState states)
	{
		List<GameState> result = new List<GameState>();
		foreach (GameState state in Enum.GetValues(typeof(GameState)))
		{
			if ((states & state) == state)
			{
				result.Add(state);
			}
		}
		return result.ToArray();
	}
}
