/*
 * Pressing the button logs the input field's text and sends it unchanged as a cloud script request
 * named Deeplinking.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwrveDeepLinkTest : MonoBehaviour 
{
    public InputField input;

    public SwrveDeepLinkTest()
    {

    }

    public void OnButtonPressed()
    {
        string deepLink = input.text;
        Debug.Log("deep link text is " + deepLink);
        EventManager.Cloud.OnCloudScriptRequest("Deeplinking", deepLink);
    }
}
