using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Hands out assets by name as the game's asset bundles would. There are no bundles here: an asset
/// is loaded from Resources by its name, one that is not there is a blank placeholder of the type
/// asked for, and the request is answered at once.
/// </summary>
public static class AssetBundleManager
{
	public static AssetBundleRequest GetAssetAsync(string name, Type type)
	{
		Object asset = Resources.Load(name, type);
		if (asset == null)
		{
			asset = (Object)Activator.CreateInstance(type);
			asset.name = name;
		}
		return new AssetBundleRequest(asset);
	}
}
