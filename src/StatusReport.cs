using UnityEngine;

/// <summary>
/// A status message an island object reports when it is tapped, raised through
/// EventManager.Game.OnStatusUpdate.
/// </summary>
public class StatusReport
{
	public string id;
	public Sprite icon;
	public string message;
	public InteractiveObject source;
	public Sprite sourceIcon;

	public StatusReport(string id, Sprite icon, string message, InteractiveObject source = null, Sprite sourceIcon = null)
	{
		this.id = id;
		this.icon = icon;
		this.message = message;
		this.source = source;
		this.sourceIcon = sourceIcon;
	}
}
