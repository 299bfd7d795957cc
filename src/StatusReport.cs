/// <summary>
/// A status message an island object reports when it is tapped, raised through
/// EventManager.Game.OnStatusUpdate.
/// </summary>
public class StatusReport
{
}
