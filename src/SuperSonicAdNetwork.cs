/// <summary>
/// Stand-in for the network that wraps the outside SuperSonic ad service, which is not here: it
/// has no ad to show, so each request goes on to the next network.
/// </summary>
public class SuperSonicAdNetwork : VeltaliaBaseAdNetwork
{
}
