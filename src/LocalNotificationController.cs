/// <summary>
/// Stand-in for the device's local notifications, which are not here: the game has no permission to notify.
/// </summary>
public class LocalNotificationController : Service<LocalNotificationController>
{
}
