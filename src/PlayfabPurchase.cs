using UnityEngine;

/// <summary>
/// Stand-in for the PlayFab purchase service, which is not here: nothing is bought, so every product is unpaid.
/// </summary>
public class PlayfabPurchase : MonoBehaviour
{
	static PlayfabPurchase s_instance = null;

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
