using UnityEngine;

/// <summary>
/// Stand-in for the platform's game services (sign-in, achievements), which are not here: the player is not signed in.
/// </summary>
public class GameServices : MonoBehaviour
{
	static GameServices s_instance = null;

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
