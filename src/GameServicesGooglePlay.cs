/// <summary>
/// Stand-in for Google Play's game services, which are not here: the player is not signed in.
/// </summary>
public class GameServicesGooglePlay : GameServices
{
}
