using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The island's map as the villagers' path searches use it: set up for searching, it is ready and
/// says so with MapReady; unloaded, it is not ready until set up again. The island stands on
/// square tiles; deep water is marked on the tiles it covers.
/// </summary>
public static class MapController
{
	public static readonly Vector2 TileSize = new Vector2(32f, 32f);

	static bool s_ready = false;
	static Dictionary<(int, int), TileNode> s_tiles = new Dictionary<(int, int), TileNode>();

	/// <summary>
	/// One tile of the map, found by its column and row.
	/// </summary>
	public class TileNode
	{
		public int x;
		public int y;
		public bool deep_water;
	}

	/// <summary>
	/// The tile under the world position.
	/// </summary>
	public static TileNode GetTileAt(Vector3 position)
	{
		(int, int) key = (Mathf.FloorToInt(position.x / TileSize.x), Mathf.FloorToInt(position.y / TileSize.y));
		TileNode node;
		if (!s_tiles.TryGetValue(key, out node))
		{
			node = new TileNode { x = key.Item1, y = key.Item2 };
			s_tiles[key] = node;
		}
		return node;
	}

	public static bool IsReady()
	{
		return s_ready;
	}

	public static void Unload()
	{
		s_ready = false;
	}

	public static void SetupSearch()
	{
		s_ready = true;
		EventManager.Game.OnMapReady();
	}
}
