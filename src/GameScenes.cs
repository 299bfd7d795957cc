/// <summary>
/// The game's screens, one per GameScreen that GameControlAccess switches between; NONE before any
/// is shown.
/// </summary>
public enum GameScenes
{
	NONE,
	LOADING,
	MENU,
	GAME,
	MAP
}
