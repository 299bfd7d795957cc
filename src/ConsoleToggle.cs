/*
 * Sets up the cheat console in non-release builds and opens it on a gesture. In release builds the
 * object destroys itself in Awake. Otherwise it instantiates the prefab under itself, sizes it to
 * its own rect and finds the main window inside it by path. Update then opens that window when
 * three or more touches are down, or when L, D and W are held together.
 */
using UnityEngine;
using Perception;

public class ConsoleToggle : MonoBehaviour
{
	[SerializeField]
	private GameObject prefab;

	private FloatingWindow mainWindow;

	private void Awake()
	{
		if (!DataStorage.IsRelease)
		{
			GameObject go = Instantiate(prefab);
			go.transform.SetParent(this.transform, false);

			RectTransform rt = go.GetComponent<RectTransform>();
			RectTransform myRT = this.GetComponent<RectTransform>();

			rt.anchorMax = Vector2.one;
			rt.anchorMin = Vector2.zero;
			rt.sizeDelta = myRT.sizeDelta;
			rt.anchoredPosition = myRT.anchoredPosition;

			rt.hasChanged = true;

			// The window is found by this fixed child path inside the prefab, so renaming those
			// children breaks the lookup.
			mainWindow = go.transform.Find("Editor/Region/MainCheatWindow").GetComponent<FloatingWindow>();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	private void Update()
	{
		if (!DataStorage.IsRelease)
		{
			if (mainWindow.Showing)
				return;

			if (Input.touchCount >= 3)
			{
				mainWindow.Showing = true;
			}

			if (Input.GetKey(KeyCode.L) && Input.GetKey(KeyCode.D) && Input.GetKey(KeyCode.W))
			{
				mainWindow.Showing = true;
			}
		}
	}
}
