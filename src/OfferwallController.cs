using UnityEngine;

/// <summary>
/// Stand-in for the offerwall ad service, which is not here: it has no offers.
/// </summary>
public class OfferwallController : MonoBehaviour
{
	static OfferwallController s_instance = null;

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
