using UnityEngine;

/// <summary>
/// The display over the island (currencies, buttons); it can be hidden and shown again.
/// </summary>
public class HudDisplay : MonoBehaviour
{
	static HudDisplay s_instance = null;

	void Awake()
	{
		s_instance = this;
	}

	void OnDestroy()
	{
		if (s_instance == this)
		{
			s_instance = null;
		}
	}

	/// <summary>
	/// True while no display is shown.
	/// </summary>
	public static bool IsHidden()
	{
		return s_instance == null || !s_instance.gameObject.activeSelf;
	}

	public static void Show()
	{
		if (s_instance != null)
		{
			s_instance.gameObject.SetActive(true);
		}
	}

	public static void Hide()
	{
		if (s_instance != null)
		{
			s_instance.gameObject.SetActive(false);
		}
	}
}
