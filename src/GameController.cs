/// <summary>
/// Keeps the game's current state, worked out again whenever something it rests on changes: a
/// tutorial running, or the boat bringing villagers.
/// </summary>
public static class GameController
{
	static GameState s_state = GameState.Normal;
	static bool s_dropoff;
	static bool s_restartLocked;

	public static GameState CurrentGameState
	{
		get { return s_state; }
	}

	public static void UpdateGameState()
	{
		GameState state = 0;
		if (Tutorial.TutorialController.AnyTutorialActive())
		{
			state |= GameState.Tutorial;
		}
		if (s_dropoff)
		{
			state |= GameState.Dropoff;
		}
		s_state = state == 0 ? GameState.Normal : state;
	}

	/// <summary>
	/// The drop-off boat tells whether it is bringing villagers.
	/// </summary>
	public static void UpdateGameState(bool dropoff)
	{
		s_dropoff = dropoff;
		UpdateGameState();
	}

	/// <summary>
	/// Keeps the game from restarting from here on (an ad and its reward are under way).
	/// </summary>
	public static void LockRestart()
	{
		s_restartLocked = true;
	}
}
