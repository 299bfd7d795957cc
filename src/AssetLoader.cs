using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's art and sound by name for an owner. One copy of each asset is kept while any
/// owner holds it; ReturnAsset releases what an owner holds. Art that is not here is a blank
/// placeholder named after the asset.
/// </summary>
public static class AssetLoader
{
	static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();
	static readonly Dictionary<Object, HashSet<string>> s_owners = new Dictionary<Object, HashSet<string>>(ReferenceEqualityComparer.Instance);

	public static Sprite GetSprite(string name, Object owner)
	{
		return GetAsset<Sprite>(name, owner);
	}

	public static T GetAsset<T>(string path, Object owner) where T : Object, new()
	{
		string key = typeof(T).Name + ":" + path;
		Object asset;
		if (!s_assets.TryGetValue(key, out asset))
		{
			asset = Resources.Load<T>(path);
			if (asset == null)
			{
				asset = new T();
				asset.name = path;
			}
			s_assets[key] = asset;
		}

		HashSet<string> held;
		if (!s_owners.TryGetValue(owner, out held))
		{
			held = new HashSet<string>();
			s_owners[owner] = held;
		}
		held.Add(key);
		return (T)asset;
	}

	/// <summary>
	/// The owner no longer holds its assets; an asset that no owner holds is unloaded.
	/// </summary>
	public static void ReturnAsset(Object owner)
	{
		HashSet<string> held;
		if (!s_owners.TryGetValue(owner, out held))
		{
			return;
		}
		s_owners.Remove(owner);
		foreach (string key in held)
		{
			if (!IsHeld(key))
			{
				Resources.UnloadAsset(s_assets[key]);
				s_assets.Remove(key);
			}
		}
	}

	static bool IsHeld(string key)
	{
		foreach (HashSet<string> held in s_owners.Values)
		{
			if (held.Contains(key))
			{
				return true;
			}
		}
		return false;
	}
}
