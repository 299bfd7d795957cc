using UnityEngine;

/// <summary>
/// Stand-in for the Google Play store, which is not here: it sells nothing, so every product is unpaid.
/// </summary>
public class GooglePlayStore : MonoBehaviour
{
	static GooglePlayStore s_instance = null;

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
