namespace Perception
{
	/// <summary>
	/// How an alert window lays out its message: centred without scrolling, or in a scroll view
	/// that scrolls freely or only vertically.
	/// </summary>
	public enum AlertType
	{
		NoScroll,
		FreeScroll,
		VerticalScroll
	}
}
