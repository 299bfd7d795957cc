/*
 * Sends the entered text as the argument of the Deeplinking cloud script request and shows the
 * reply in an alert. HandleTap subscribes HandleResult before sending and then closes the window.
 * HandleResult unsubscribes itself after the first reply, and OnDestroy unsubscribes in case no
 * reply came.
 */
using UnityEngine;
using UnityEngine.UI;
using Perception;

public class Deeplinker : FloatingWindow
{
	[SerializeField]
	private InputField deepLink;

	private void OnDestroy()
	{
		EventManager.Cloud.CloudScriptResponse -= HandleResult;
	}

	public void HandleTap()
	{
		EventManager.Cloud.CloudScriptResponse += HandleResult;
		EventManager.Cloud.OnCloudScriptRequest("Deeplinking", deepLink.text);

		ToggleClose();
	}

	private void HandleResult(string function, object args)
	{
		CheatsMain.SShowAlert(
			"CloudScript",
			"Function: " + function + "\nargs:\n" + args.ToString(),
			false,
			new Vector2(420, 380),
			new string[] { "OK" },
			null,
			null,
			Perception.AlertType.NoScroll);

		EventManager.Cloud.CloudScriptResponse -= HandleResult;
	}
}
