/// <summary>
/// Stand-in for the offerwall ad service, which is not here: it has no offers.
/// </summary>
public class OfferwallController : Service<OfferwallController>
{
}
