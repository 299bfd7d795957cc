using UnityEngine;

/// <summary>
/// A service GlobalCreator makes once and keeps across scene loads; Exists tells whether it is
/// up.
/// </summary>
public class Service<T> : MonoBehaviour where T : Service<T>
{
	static T s_instance = null;

	public static bool Exists()
	{
		return s_instance != null;
	}

	protected virtual void Awake()
	{
		s_instance = (T)this;
		DontDestroyOnLoad(gameObject);
	}

	protected virtual void OnDestroy()
	{
		s_instance = null;
	}
}
