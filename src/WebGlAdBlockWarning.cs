/*
 * Shows an ad-block alert through AlertPop; the context menu lets it be triggered from the
 * inspector.
 */
using UnityEngine;

public class WebGlAdBlockWarning : MonoBehaviour
{
	[ContextMenu("Adblock Test")]
	void AdblockDetectedHandler()
	{
		AlertPop.ShowAlert("isadblock", "AdBlock", "Ad blocking has been detected. Please allow ads to receive bonus coins and gems for watching short videos.", null, false, 600);
	}

}
