using UnityEngine;

/// <summary>
/// An overlay that counts as active while its object is.
/// </summary>
public class ActiveOverlay<T> : MonoBehaviour where T : ActiveOverlay<T>
{
	static T s_instance = null;

	void OnEnable()
	{
		s_instance = (T)this;
	}

	void OnDisable()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	public static bool IsActive()
	{
		return s_instance != null;
	}
}
