/// <summary>
/// Keeps the game's current state, worked out again whenever something it rests on changes: a
/// tutorial running, or the boat bringing villagers.
/// </summary>
public static class GameController
{
	static GameState s_state = GameState.Normal;
	static bool s_dropoff;

	public static GameState CurrentGameState
	{
		get { return s_state; }
	}

	/// <summary>
	/// Set while something in flight (an ad and its server round trip) must not see the game
	/// restart.
	/// </summary>
	public static bool RestartLocked { get; private set; }

	public static void LockRestart()
	{
		RestartLocked = true;
	}

	public static bool HasGameState(GameState state)
	{
		return (s_state & state) != 0;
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
}
