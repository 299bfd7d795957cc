using UnityEngine;

/// <summary>
/// The screen shown during a transition between screens; it is active while its object is.
/// </summary>
public class TransitionScreen : MonoBehaviour
{
	static TransitionScreen s_instance = null;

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
