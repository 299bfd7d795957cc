using UnityEngine;

/// <summary>
/// The overlay shown while a scene loads; it is active while its object is.
/// </summary>
public class SceneLoadControl : MonoBehaviour
{
	static SceneLoadControl s_instance = null;

	void OnEnable()
	{
		s_instance = this;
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
