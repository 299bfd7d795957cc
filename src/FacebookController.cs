/// <summary>
/// Stand-in for the Facebook sign-in service, which is not here: the player is not signed in.
/// </summary>
public class FacebookController : Service<FacebookController>
{
}
