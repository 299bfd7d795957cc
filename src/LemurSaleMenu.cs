/// <summary>
/// The lemur sale, opened by the remote-config popup triggers.
/// </summary>
public class LemurSaleMenu : MenuBase
{
	public static void Display()
	{
		MenuController.Show("LemurSaleMenu");
	}
}
