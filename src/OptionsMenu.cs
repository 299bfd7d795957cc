using System.IO;
using UnityEngine;

/// <summary>
/// The options menu.
/// </summary>
public class OptionsMenu : MenuBase
{
	/// <summary>
	/// Wipes the player's profile, the saved game the client keeps in the data folder, and starts
	/// the game afresh. Saving stays locked so this session writes nothing after the wipe; the
	/// next session's save controller starts unlocked.
	/// </summary>
	public static void DoResetProfile()
	{
		SaveController.LockSave("reset profile");

		string path = Application.persistentDataPath + "/data/";
		if (Directory.Exists(path))
		{
			Directory.Delete(path, true);
		}

		GameControlAccess.ResetGame();
	}
}
