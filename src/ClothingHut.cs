/// <summary>
/// The clothing hut on the island; its save keeps the state of its braids.
/// </summary>
public class ClothingHut : InteractiveObject
{
	/// <summary>
	/// The braids' state, stored as a number.
	/// </summary>
	public enum BraidState
	{
	}
}
