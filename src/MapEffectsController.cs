/// <summary>
/// The island's weather effects: how strong the volcano's smoke is and how hard it rains.
/// </summary>
public static class MapEffectsController
{
	/// <summary>
	/// The volcano's activity, 0 to 100.
	/// </summary>
	public static float VolcanoAmount { get; set; }
}
