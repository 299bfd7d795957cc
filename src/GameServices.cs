/// <summary>
/// Stand-in for the platform's game services (sign-in, achievements), which are not here: the player is not signed in.
/// </summary>
public class GameServices : Service<GameServices>
{
}
