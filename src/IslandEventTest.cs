/*
 * On button press, logs the typed text and triggers the island event with that ID.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandEventTest : MonoBehaviour
{
	public InputField input;

    public void OnButtonPressed()
    {
		string id = input.text;
		Debug.Log("island event id is " + id);
		EventManager.Game.OnIslandEventTriggered(id);
	}
}
