using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Brings a loaded save up to the current save version before the game reads it, then hands its
/// entries on.
/// </summary>
public class SaveUpgradeController : MonoBehaviour
{
	public const string VersionKey = "saveVersion";

	static SaveUpgradeController s_instance = null;

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		EventManager.Save.UpgradeGameSaveRequest += HandleUpgradeRequest;
	}

	void OnDestroy()
	{
		EventManager.Save.UpgradeGameSaveRequest -= HandleUpgradeRequest;
		s_instance = null;
	}

	/// <summary>
	/// The entries of every older version read as they are in the current one, so upgrading a
	/// save is stamping it with the current version, which is then saved with it. A save from a
	/// newer version is read as it is.
	/// </summary>
	void HandleUpgradeRequest(int version, Dictionary<string, SaveValue> values)
	{
		if (version > DataStorage.SaveVersion)
		{
			DebugTool.LogError("Save version " + version + " is newer than this game's " + DataStorage.SaveVersion);
		}
		else if (version < DataStorage.SaveVersion || !values.ContainsKey(VersionKey))
		{
			values[VersionKey] = new SaveValue(DataStorage.SaveVersion, true, false);
		}
		EventManager.Save.OnGameSaveLoaded(values);
	}
}
