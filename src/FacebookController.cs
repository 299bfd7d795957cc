using UnityEngine;

/// <summary>
/// Stand-in for the Facebook sign-in service, which is not here: the player is not signed in.
/// </summary>
public class FacebookController : MonoBehaviour
{
	static FacebookController s_instance = null;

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
