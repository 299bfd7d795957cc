/// <summary>
/// The starter pack offer, opened by the remote-config popup triggers.
/// </summary>
public class StarterPackOfferMenu : MenuBase
{
	public static void Display()
	{
		MenuController.Show("StarterPackOfferMenu");
	}
}
