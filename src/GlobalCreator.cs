/*
 * Gates startup on a stored terms acceptance. Start reads the "acceptedTerms" PlayerPrefs flag and
 * either runs Initialize at once or shows a localized two-button prompt through AlertPop.
 * HandleAlertButton, the prompt's callback, either opens the privacy page and shows the prompt
 * again, or stores acceptance and runs Initialize; any other button also shows the prompt again.
 * Initialize creates each global manager or prefab only when no instance is found, raises the
 * global-initialized event, and then destroys this creator object.
 */
using UnityEngine;

public class GlobalCreator : MonoBehaviour
{
    [SerializeField] GameObject m_gasPrefab;
    [SerializeField] GameObject m_swrveComponentPrefab;

	[SerializeField] AlertPop m_alertPop;

	void HandleAlertButton(string alertId, int button)
	{
		// Callbacks for other alert ids are ignored; only the "gdpr" prompt is handled here.
		if(alertId == "gdpr"){
	        if (button == 0)
	        {
	            // Opening the page does not count as acceptance, so the prompt is shown again and
	            // the user still has to choose.
	            Application.OpenURL("http://studio.example/privacy_legal.php");
	            DebugTool.LogError("gdpr USER TERMS PROMPT");
	            ShowTermsPrompt();
	        }
	        else if (button == 1)
	        {
	            // Saving right away persists the acceptance, so the next Start skips the prompt
	            // and goes straight to Initialize.
	            PlayerPrefs.SetInt("acceptedTerms", 1);
	            PlayerPrefs.Save();
	            DebugTool.LogError("gdpr USER ACCEPTED TERMS");
	            Initialize();
	        }
	        else
	        {
	            ShowTermsPrompt();
	        }
        }
    }

	void ShowTermsPrompt()
	{
		var buttons = new string[] {Utils.Localize("gdprButton1"), Utils.Localize("gdprButton2")};
		// Button indexes follow this array, so index 0 is the first label (open page) and index 1
		// is the second (accept), matching the branches in HandleAlertButton.
		m_alertPop.show("gdpr", Utils.Localize("gdprTitle"), Utils.Localize("gdprDesc"), buttons, new [] {Color.white, Color.white}, HandleAlertButton, true, 800);
	}

    void Start()
    {
        if(PlayerPrefs.GetInt("acceptedTerms", 0) == 1)
        {
            Initialize();
        }
        else
        {
            ShowTermsPrompt();
        }
    }

    /// <summary>
    /// Every creation below is guarded by an existence check, so running Initialize again, for
    /// example from another creator in a reloaded scene, does not duplicate managers.
    /// </summary>
    void Initialize()
    {
        if (!ProgressTracking.Exists())
        {
            new GameObject("QueryWatch", typeof(ProgressTracking));
        }

         if (FindObjectOfType(typeof(SwrveComponent)) == null)
         {
        	var swrveComponent = Instantiate(m_swrveComponentPrefab);
         	// The instance is renamed to drop the "(Clone)" suffix that Instantiate adds, and
         	// DontDestroyOnLoad keeps it alive across scene loads.
         	swrveComponent.transform.name = "SwrveComponent";
         	DontDestroyOnLoad (swrveComponent);
         }

        if (!OfferwallController.Exists())
        {
            new GameObject("OfferwallController", typeof(OfferwallController));
        }

        if (!GameSwrveBridge.Exists())
        {
            new GameObject("GameSwrveBridge", typeof(GameSwrveBridge));
        }

        if (!BackButtonController.Exists())
        {
            new GameObject("BackButtonController", typeof(BackButtonController));
        }

        if (!AnalyticSystem.Exists())
        {
            new GameObject("AnalyticSystem", typeof(AnalyticSystem));
        }

        if (!DataStorage.Exists())
        {
            new GameObject("Definitions", typeof(DataStorage));
        }

        if (!SaveUpgradeController.Exists())
        {
            new GameObject("SaveUpgradeController", typeof(SaveUpgradeController));
        }

        if (!SoundController.Exists())
        {
        	new GameObject("SoundController", typeof(SoundController));
        }

        if (!FacebookController.Exists())
        {
            new GameObject("FacebookController", typeof(FacebookController));
        }

        if (!SaveController.Exists())
        {
            new GameObject("SaveController", typeof(SaveController));
        }

        if (!GameSave.Exists())
        {
            new GameObject("GameSave", typeof(GameSave));
        }

        if (!LocalNotificationController.Exists())
        {
            new GameObject("LocalNotifications", typeof(LocalNotificationController));
        }

        if (!LocalClientPlugin.Exists())
        {
            new GameObject("PlayFabClientPlugin", typeof(LocalClientPlugin));
        }

        if (!PlayfabPurchase.Exists())
        {
            new GameObject("PlayFabPurchases", typeof(PlayfabPurchase));
        }

        if (!GameServices.Exists())
        {
            new GameObject("GameServices", typeof(GameServicesGooglePlay));
        }

        if (!GooglePlayStore.Exists())
        {
            // Resources.Load resolves this path relative to a Resources folder, so the prefab must
            // be stored at Stores/GooglePlayStore inside one.
            var prefab = Resources.Load("Stores/GooglePlayStore");
            GameObject.Instantiate(prefab);
        }

        // This object is found by name rather than by type, so the rename below is needed; without
        // it the lookup would miss the "(Clone)" object and a second one would be created.
        if(GameObject.Find("GasImplementation") == null)
        {
			GameObject gasImplementation = Instantiate(m_gasPrefab);
			gasImplementation.transform.name = "GasImplementation";
        }

        // The event fires only after all the objects above exist, so listeners can use them.
        EventManager.Load.OnGlobalCreatorInitialized();
        // The creator's work is one-shot, so it removes itself once setup is done.
        Destroy(gameObject);
    }
}
