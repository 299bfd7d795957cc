/// <summary>
/// The game's own test network: it "plays" an ad at once, showing nothing, and reports it
/// finished.
/// </summary>
public class TestAdNetwork : VeltaliaBaseAdNetwork
{
	protected override bool AdAvailable(string adType)
	{
		return true;
	}
}
