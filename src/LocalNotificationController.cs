using UnityEngine;

/// <summary>
/// Stand-in for the device's local notifications, which are not here: the game has no permission to notify.
/// </summary>
public class LocalNotificationController : MonoBehaviour
{
	static LocalNotificationController s_instance = null;

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		s_instance = null;
	}
}
