/// <summary>
/// The heron sale, opened by the remote-config popup triggers.
/// </summary>
public class HeronSaleMenu : MenuBase
{
	public static void Display()
	{
		MenuController.Show("HeronSaleMenu");
	}
}
