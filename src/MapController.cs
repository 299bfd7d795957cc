/// <summary>
/// The island's map as the villagers' path searches use it: set up for searching, it is ready and
/// says so with MapReady; unloaded, it is not ready until set up again.
/// </summary>
public static class MapController
{
	static bool s_ready = false;

	public static bool IsReady()
	{
		return s_ready;
	}

	public static void Unload()
	{
		s_ready = false;
	}

	public static void SetupSearch()
	{
		s_ready = true;
		EventManager.Game.OnMapReady();
	}
}
