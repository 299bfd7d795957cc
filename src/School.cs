/// <summary>
/// The school on the island; its save keeps the state of its bookcase.
/// </summary>
public class School : InteractiveObject
{
	/// <summary>
	/// The bookcase's state, stored as a number.
	/// </summary>
	public enum BookcaseState
	{
	}
}
