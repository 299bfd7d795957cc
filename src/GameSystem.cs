using System;

/// <summary>
/// The game's running state: the screen being shown, the clocks and the input lock.
/// </summary>
public static class GameSystem
{
	static int s_inputLocks;
	static DateTime s_clockStart;
	static float s_clockStartTime = -1f;

	public static GameScreen ActiveGameControl { get; private set; }

	/// <summary>
	/// Hides the screen shown so far, shows the given one and raises the scene-change events.
	/// </summary>
	public static void SetGameControl(GameScreen screen)
	{
		GameScreen old = ActiveGameControl;
		if (old == screen)
		{
			return;
		}
		GameScenes oldScene = old != null ? old.GameScene : GameScenes.NONE;
		if (old != null)
		{
			old.Hide();
		}
		ActiveGameControl = screen;
		GameScenes newScene = GameScenes.NONE;
		if (screen != null)
		{
			screen.Show();
			newScene = screen.GameScene;
		}
		EventManager.System.OnSceneChanged(newScene, oldScene);
		EventManager.System.OnSceneFullyChanged(newScene, oldScene);
	}

	/// <summary>
	/// The server's clock. There is no game server here, so it is this machine's clock, in UTC.
	/// </summary>
	public static DateTime GetRealServerDateTime()
	{
		return DateTime.UtcNow;
	}

	/// <summary>
	/// The game's clock, in UTC: this machine's clock when the game starts, then running on with
	/// the engine's time, and never such that the village's clock is behind the village's last
	/// processed time in the save.
	/// </summary>
	public static DateTime GetGameDateTime()
	{
		float time = UnityEngine.Time.realtimeSinceStartup;
		if (s_clockStartTime < 0f || time < s_clockStartTime)
		{
			s_clockStart = DateTime.UtcNow;
			s_clockStartTime = time;
		}
		DateTime now = s_clockStart.AddSeconds(time - s_clockStartTime);
		if (now + GameSave.VillageTimeSkipped < GameSave.VillagerLastSave)
		{
			s_clockStart = now = GameSave.VillagerLastSave - GameSave.VillageTimeSkipped;
			s_clockStartTime = time;
		}
		return now;
	}

	/// <summary>
	/// The village's clock, which runs with the game's clock, ahead of it by the village time
	/// skipped; ages are counted on it.
	/// </summary>
	public static DateTime GetVillageDateTime()
	{
		return GetGameDateTime() + GameSave.VillageTimeSkipped;
	}

	/// <summary>
	/// The village date the given number of game years ago.
	/// </summary>
	public static DateTime GetVillageDateTimeFromYears(float years)
	{
		return GetVillageDateTime().AddSeconds(-years * GameSettings.gameYearToRealSeconds);
	}

	/// <summary>
	/// Game years from the given village date until now.
	/// </summary>
	public static float GetYearsSinceVillageDateTime(DateTime date)
	{
		return (float)(GetVillageDateTime() - date).TotalSeconds * GameSettings.realSecondsToGameYear;
	}

	/// <summary>
	/// Each lock holds input until it is matched by an unlock.
	/// </summary>
	public static void InputLock()
	{
		s_inputLocks++;
	}

	public static void InputUnlock()
	{
		if (s_inputLocks > 0)
		{
			s_inputLocks--;
		}
	}
}
