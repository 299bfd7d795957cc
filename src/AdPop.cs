/*
 * Shows a "please wait" popup while an ad runs, mutes sound for that time, and turns ad network
 * events into a server request, analytics and a caller callback. ShowAd mutes the sound, keeps the
 * callback, reports the request and asks for the ad. A passive request keeps the popup hidden. On
 * a successful play, the played handler records the ad and sends "AdWatched" to cloud script. For
 * placement ADC003 under the new formula, it first adds a tech point reward worked out from the
 * lowest research level. It subscribes to the cloud response only then, and the response handler
 * unsubscribes itself, grants rewards and settles the callback. Failures either close quietly or
 * offer a retry through AlertPop, which reuses the saved placement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Newtonsoft.Json;


/// <summary>
/// Awake stores the newest instance in s_instance. ShowAd, Show and Hide use it without a null
/// check, so they need Awake to have run first.
/// </summary>
public class AdPop : MonoBehaviour
{
    /// <summary>
    /// Update rewrites this every frame while the popup is active.
    /// </summary>
    [SerializeField]
    private Text textMessage;

    private static AdPop s_instance = null;


    /// <summary>
    /// returns the current instance, can be null if not Exists()
    /// </summary>
    public static AdPop Instance => s_instance;

    /// <summary>
    /// does an instance exist
    /// </summary>
    /// <returns></returns>
    public static bool Exists()
    {
        return s_instance != null;
    }

    /// <summary>
    /// destroys the instance if it exists
    /// </summary>
    public static void Destroy()
    {
        if (s_instance == null)
            return;

        GameObject.Destroy(s_instance.gameObject);
    }

    /// <summary>
    /// Set by ShowAd. The dismiss and fail handlers read it so that they still act while the popup
    /// is inactive, because a passive ad never activates it.
    /// </summary>
    private bool adPassive;

    /// <summary>
    /// Grows by four units per unscaled second; Update takes it modulo 4 to animate the dots.
    /// </summary>
    float curT;

    /// <summary>
    /// Returns DateTime(0) when there is no instance, and also when no play has succeeded yet.
    /// Otherwise it returns the server time of the last successful play.
    /// </summary>
    public static DateTime AdLastPlayedTime()
    {
        if (s_instance == null)
            return new DateTime(0);

        return s_instance.adLastPlayedTime;
    }

    /// <summary>
    /// Set by ShowAd and cleared right after it is called, so one server response settles it once.
    /// A second ShowAd replaces it and the earlier callback is never called.
    /// </summary>
    Action<bool> result;

    /// <summary>
    /// Both kinds of request mute the sound, even though only an active one shows the popup. A
    /// passive request is reported as AD_REQUESTED and an active one as AD_VIEWED.
    /// </summary>
    public static void ShowAd(string id, bool passive = false, Action<bool> result = null)
    {
        if (!passive)
            s_instance.gameObject.SetActive(true);

        s_instance.Mute();
        // A localization key; Update localizes it on every frame.
        s_instance.curMessage = "AP_LoadingAd";
        s_instance.result = result;
        s_instance.adPassive = passive;

        if (passive)
            AnalyticSystem.ReportEvent("VVO2.ADS.AD_REQUESTED", new Dictionary<string, object>() { { "network", "supersonic" }, { "placement", id } });
        else
            AnalyticSystem.ReportEvent("VVO2.ADS.AD_VIEWED", new Dictionary<string, object>() { { "network", "supersonic" }, { "placement", id } });

        GameController.LockRestart();
        VeltaliaAdEvents.OnPlayAdRequest(id, new Dictionary<string, object>());
    }

    /// <summary>
    /// Placement id of the most recent failed ad; the Retry button requests it again.
    /// </summary>
    string curCampaign = string.Empty;
    string curMessage = string.Empty;

    /// <summary>
    /// The showing event goes out only when the popup is inactive, so repeated calls do not report
    /// it twice. Unlike ShowAd, this does not mute.
    /// </summary>
    public static void Show(string message)
    {
        if (!s_instance.gameObject.activeInHierarchy)
        {
            EventManager.System.OnAlertPopShowing("adpop");
        }
        s_instance.gameObject.SetActive(true);
        s_instance.curMessage = message;
    }

    /// <summary>
    /// The dismissed event fires only if the popup was active, but the sound is unmuted in every
    /// case.
    /// </summary>
    public static void Hide()
    {
        if (s_instance.gameObject.activeInHierarchy)
        {
            EventManager.System.OnAlertPopDismissed("adpop", 0);
        }
        s_instance.gameObject.SetActive(false);
        s_instance.Unmute();
    }

    /// <summary>
    /// adLastPlayedId and adLastPlayedExtra are saved at a successful play and read later by the
    /// cloud response handler for its cap report.
    /// </summary>
    string adLastPlayedId;
    Dictionary<string, object> adLastPlayedExtra;
    /// <summary>
    /// The campaign type suffix and the network are set at a successful play and used in the
    /// AD_COMPLETE event.
    /// </summary>
    string campaignType = string.Empty;
    string campaignNetwork = string.Empty;
    DateTime adLastPlayedTime = new DateTime(0);

    /// <summary>
    /// The popup starts hidden and lives across scene loads. The cloud response subscription is
    /// added per play, not here.
    /// </summary>
    private void Awake()
    {
        s_instance = this;
        gameObject.SetActive(false);
        GameObject.DontDestroyOnLoad(gameObject);
        VeltaliaAdEvents.AdFailedResponse += VeltaliaAdEvents_AdFailedResponse;
        VeltaliaAdEvents.AdDismissed += VeltaliaAdEvents_AdDismissed;
        VeltaliaAdEvents.AdPlayedResponse += VeltaliaAdEvents_AdPlayedResponse;
    }

    /// <summary>
    /// Also drops the cloud response handler, in case a play is still waiting for its answer.
    /// </summary>
    private void OnDestroy()
    {
        s_instance = null;
        VeltaliaAdEvents.AdFailedResponse -= VeltaliaAdEvents_AdFailedResponse;
        VeltaliaAdEvents.AdDismissed -= VeltaliaAdEvents_AdDismissed;
        VeltaliaAdEvents.AdPlayedResponse -= VeltaliaAdEvents_AdPlayedResponse;
        EventManager.Cloud.CloudScriptResponse -= HandleCloudScriptResponse;
    }

    /// <summary>
    /// A play with success false does nothing here, and the stored callback is not called. The
    /// extra dictionary must be non-null.
    /// </summary>
    private void VeltaliaAdEvents_AdPlayedResponse(string id, bool success, Dictionary<string, float> rewards, Dictionary<string, object> extra)
    {
        if (success)
        {
            this.campaignType = string.Empty;

            // "interstitial" maps to "_SI" and "rewarded video" maps to "_RV"; any other type
            // leaves the AD_COMPLETE event without a suffix.
            if (extra.ContainsKey("type") && (extra["type"] as string) == "interstitial")
            {
                this.campaignType = "_SI";
            }
            else if (extra.ContainsKey("type") && (extra["type"] as string) == "rewarded video")
            {
                this.campaignType = "_RV";
            }

            this.campaignNetwork = extra.ContainsKey("network") ? extra["network"] as string : string.Empty;

            // These are stored before the cloud request because the response handler reads them.
            // adLastPlayedExtra is the same dictionary that may get "rewards" below.
            adLastPlayedId = id;
            adLastPlayedExtra = extra;
            adLastPlayedTime = GameSystem.GetRealServerDateTime();
            
            // Closes a retry alert left open by an earlier failure.
            AlertPop.Hide("AdFail");

            if (!GameSwrveBridge.techAdRes.useOldStyle)
            {
                // Picks the skill with the lowest research level, checking research, farming,
                // healing, construction and crafting in that order. A tie on level goes to the
                // cheaper cost, and an exact tie keeps the earlier skill.
                if (id == "ADC003")
                {
                    //in new formula we'll give them whatever we told them they'd get for watching
                    int reward = 0;
                    //and lets send along some rewards data to update the next amount in our db
                    int lowestLevel = GameSave.GetResearchState(SkillType.research);
                    int lowestCost = TechHolder.GetTechCost(SkillType.research, lowestLevel);
                    int level = GameSave.GetResearchState(SkillType.farming);
                    int cost = TechHolder.GetTechCost(SkillType.farming, level);

                    // Example: research at level 2 costing 500 and farming at level 2 costing 300
                    // gives farming. Healing at level 1 costing 800 then wins on level alone.
                    if ((level == lowestLevel && lowestCost > cost) || level < lowestLevel)
                    {
                        lowestLevel = level;
                        lowestCost = cost;
                    }

                    level = GameSave.GetResearchState(SkillType.healing);
                    cost = TechHolder.GetTechCost(SkillType.healing, level);

                    if ((level == lowestLevel && lowestCost > cost) || level < lowestLevel)
                    {
                        lowestLevel = level;
                        lowestCost = cost;
                    }

                    level = GameSave.GetResearchState(SkillType.construction);
                    cost = TechHolder.GetTechCost(SkillType.construction, level);

                    if ((level == lowestLevel && lowestCost > cost) || level < lowestLevel)
                    {
                        lowestLevel = level;
                        lowestCost = cost;
                    }

                    level = GameSave.GetResearchState(SkillType.crafting);
                    cost = TechHolder.GetTechCost(SkillType.crafting, level);

                    if ((level == lowestLevel && lowestCost > cost) || level < lowestLevel)
                    {
                        lowestLevel = level;
                        lowestCost = cost;
                    }

                    // Levels 0 to 3 use divisors level1 to level4, and any other level uses
                    // level5. For example, cost 500 at level 1 with level2 of 4 gives a reward of
                    // 125.
                    switch (lowestLevel)
                    {
                        case 0:
                            reward = Mathf.CeilToInt(lowestCost / GameSwrveBridge.techAdRes.level1);
                            break;
                        case 1:
                            reward = Mathf.CeilToInt(lowestCost / GameSwrveBridge.techAdRes.level2);
                            break;
                        case 2:
                            reward = Mathf.CeilToInt(lowestCost / GameSwrveBridge.techAdRes.level3);
                            break;
                        case 3:
                            reward = Mathf.CeilToInt(lowestCost / GameSwrveBridge.techAdRes.level4);
                            break;
                        default:
                            reward = Mathf.CeilToInt(lowestCost / GameSwrveBridge.techAdRes.level5);
                            break;
                    }

                    // Writes the reward into the extra dictionary as the JSON string
                    // {"TP":reward}, replacing any existing value, before it is sent to the
                    // server.
                    if (extra.ContainsKey("rewards"))
                        extra["rewards"] = JsonConvert.SerializeObject(new Dictionary<string, float>() { { "TP", reward } });
                    else
                        extra.Add("rewards", JsonConvert.SerializeObject(new Dictionary<string, float>() { { "TP", reward } }));
                }
            }

            // Each successful play adds one subscription, and the first "AdWatched" response
            // removes it.
            EventManager.Cloud.CloudScriptResponse += HandleCloudScriptResponse;
            EventManager.Cloud.OnCloudScriptRequest("AdWatched", extra);
        }
    }

    /// <summary>
    /// Responses for other functions are ignored. arguments must be a PlayFab JsonObject, and it
    /// goes through a string to become an AdWatchedReturn. If that result is null, the handler is
    /// already unsubscribed and the callback is never called.
    /// </summary>
    private void HandleCloudScriptResponse(string function, object arguments)
    {
        if (function == "AdWatched")
        {
            EventManager.Cloud.CloudScriptResponse -= HandleCloudScriptResponse;
            PlayFab.Json.JsonObject js = (PlayFab.Json.JsonObject)arguments;

            string jsonString = js.ToString();

            AdWatchedReturn arm = PlayFab.Json.JsonWrapper.DeserializeObject<AdWatchedReturn>(jsonString);

            if (arm != null)
            {
                // An error message wins over the success flag and ends in result(false).
                if (!string.IsNullOrEmpty(arm.error))
                {
                    EventManager.Cloud.OnGameServerError("Ad Error", arm.error, jsonString);

                    if (result != null)
                    {
                        result(false);
                        result = null;
                    }
                }
                else if (arm.success)
                {
                    int lsTotal = 0;
                    int tpTotal = 0;
                    int fdTotal = 0;
                    string sendDetailString = string.Empty;
                    // Currency keys are matched ignoring case, and zero amounts and unknown keys
                    // are skipped. For example, {TP:50, LS:0} with items ["x"] gives
                    // ",techpoints50,x", leading comma kept.
                    if (arm.currencies != null)
                    {
                        List<string> currenciesKeys = new List<string>(arm.currencies.Keys);

                        for (int i = 0; i < currenciesKeys.Count; ++i)
                        {
                            if (arm.currencies[currenciesKeys[i]] != 0)
                            {
                                switch (currenciesKeys[i].ToLower())
                                {
                                    case "ls":
                                        sendDetailString += ",lavastones" + arm.currencies[currenciesKeys[i]].ToString();
                                        lsTotal += arm.currencies[currenciesKeys[i]];
                                        break;
                                    case "tp":
                                        sendDetailString += ",techpoints" + arm.currencies[currenciesKeys[i]].ToString();
                                        tpTotal += arm.currencies[currenciesKeys[i]];
                                        break;
                                    case "fd":
                                        sendDetailString += ",food" + arm.currencies[currenciesKeys[i]].ToString();
                                        fdTotal += arm.currencies[currenciesKeys[i]];
                                        break;
                                }
                            }
                        }
                    }

                    for (int i = 0; i < arm.items.Count; ++i)
                    {
                        sendDetailString += "," + arm.items[i];
                    }


                    // The view counter is raised before its totals are sent as user properties.
                    GameSave.AdViewed();
                    AnalyticSystem.UpdateUserProperties(new Dictionary<string, string>() { { "adsViewed", GameSave.NumAdsViewed.ToString() }, { "adsViewedLifetime", GameSave.NumAdsViewedLifetime.ToString() } });
                    AnalyticSystem.ReportEvent("VVO2.ADS.AD_COMPLETE"+campaignType, new Dictionary<string, object>() { { "network", campaignNetwork }, { "placement", arm.id }, {"reward", sendDetailString} });

                    // The reward menu appears only when the sum of all three currencies is
                    // positive.
                    if (lsTotal + tpTotal + fdTotal > 0)
                    {
                        RewardMenu.ShowReward(true, lsTotal, tpTotal, fdTotal);
                    }

                    if (result != null)
                    {
                        Debug.Log("ADTEST result is true");
                        result(true);
                        result = null;
                    }

                    // Refreshes currencies and inventory after a granted reward.
                    EventManager.Cloud.OnCurrenciesAndServerInventoryRequest();
                }
                else
                {
                    // A response with no error and success false still settles the callback as
                    // failed.
                    if (result != null)
                    {
                        result(false);
                        result = null;
                    }
                }

                // Runs after any server outcome; reports when this play used up a daily or session
                // cap, with the "network" of the saved extra, empty when that key is absent.
                switch(VeltaliaAdSystem.CanPlay(adLastPlayedId))
                {
                    case VeltaliaAdSystem.CanPlayResult.MaxInterstitialPerDayReached:
                        AnalyticSystem.ReportEvent("VVO2.ADS.DAILY_AD_CAP_REACHED", new Dictionary<string, object>() { { "network", adLastPlayedExtra.ContainsKey("network") ? adLastPlayedExtra["network"] : string.Empty }, { "placement", adLastPlayedId }, { "dailyCap", VeltaliaAdSystem.AdControl.maxInterstitialPerDay } });
                        break;
                    case VeltaliaAdSystem.CanPlayResult.MaxInterstitialPerSessionReached:
                        AnalyticSystem.ReportEvent("VVO2.ADS.SESSION_AD_CAP_REACHED", new Dictionary<string, object>() { { "network", adLastPlayedExtra.ContainsKey("network") ? adLastPlayedExtra["network"] : string.Empty }, { "placement", adLastPlayedId }, { "dailyCap", VeltaliaAdSystem.AdControl.maxInterstitialPerSession } });
                        break;
                    case VeltaliaAdSystem.CanPlayResult.MaxVideoPerDayReached:
                        AnalyticSystem.ReportEvent("VVO2.ADS.DAILY_AD_CAP_REACHED", new Dictionary<string, object>() { { "network", adLastPlayedExtra.ContainsKey("network") ? adLastPlayedExtra["network"] : string.Empty }, { "placement", adLastPlayedId }, { "dailyCap", VeltaliaAdSystem.AdControl.maxVideoPerDay } });
                        break;
                    case VeltaliaAdSystem.CanPlayResult.MaxVideoPerSessionReached:
                        AnalyticSystem.ReportEvent("VVO2.ADS.SESSION_AD_CAP_REACHED", new Dictionary<string, object>() { { "network", adLastPlayedExtra.ContainsKey("network") ? adLastPlayedExtra["network"] : string.Empty }, { "placement", adLastPlayedId }, { "dailyCap", VeltaliaAdSystem.AdControl.maxVideoPerSession } });
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Dismissal of an ad that did not open this popup is ignored; a passive ad, which opens none,
    /// gives the sound back.
    /// </summary>
    private void VeltaliaAdEvents_AdDismissed(string id, Dictionary<string, object> extra)
    {
        if (!this.gameObject.activeInHierarchy && !adPassive)
            return;

        Unmute();

        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// This also hides a passive ad's popup, which is a no-op because it was never shown.
    /// </summary>
    private void VeltaliaAdEvents_AdFailedResponse(string id, string error, Dictionary<string, object> extra)
    {
        //ignore the first test onFailures and idle adpop
        if (!this.gameObject.activeInHierarchy && !adPassive)
            return;

        this.gameObject.SetActive(false);

        this.curCampaign = id;

        // A local variable that shadows the field of the same name; the field keeps the value from
        // the last successful play.
        string campaignType = string.Empty;

        if (extra.ContainsKey("type") && (extra["type"] as string) == "interstitial")
        {
            campaignType = "_SI";
        }
        else if (extra.ContainsKey("type") && (extra["type"] as string) == "rewarded video")
        {
            campaignType = "_RV";
        }


        // Failures flagged with the string "true" under failed_by_timeout are not reported to
        // analytics.
        if (!(extra.ContainsKey("failed_by_timeout") && (extra["failed_by_timeout"] as string) == "true"))
            AnalyticSystem.ReportEvent("VVO2.ADS.AD_FAILED" + campaignType, new Dictionary<string, object>() { { "network", extra.ContainsKey("network") ? extra["network"] : string.Empty }, { "placement", id }, { "error", error } });

        // && binds tighter than ||, so this reads as "passive, or interstitial". Those failures
        // close quietly and restore the sound, and only other failures offer a retry.
        if (adPassive || (extra.ContainsKey("type")) && (extra["type"] as string) == "interstitial")
        {
            this.gameObject.SetActive(false);
            Unmute();
            return;
        }

        // Sent with priority, so it replaces any alert already open. Button 0 is Retry and button
        // 1 is Nevermind, and the sound stays muted while the alert is up.
        AlertPop.Show("AdFail", "AP_AdFail_Title", Utils.Localize("AP_AdFail_Msg", error), new string[] { "AP_Retry", "AP_Nevermind" }, AlertButtonPressed, true);
    }

    /// <summary>
    /// The callback may receive other alert ids, so it only acts on "AdFail".
    /// </summary>
    private void AlertButtonPressed(string id, int button)
    {
        if (id != "AdFail")
        {
            return;
        }

        if (button == 0)
        {
            // Shown before the request, so a failure that answers at once is not taken for an
            // idle popup's.
            this.gameObject.SetActive(true);
            // Retry keeps adPassive and the stored callback, so the original caller still gets the
            // outcome of the repeated play.
            VeltaliaAdEvents.OnPlayAdRequest(this.curCampaign, new Dictionary<string, object>());
        }
        else
        {
            // Nevermind closes the popup and gives the sound back, but the stored callback is not
            // called.
            this.gameObject.SetActive(false);
            Unmute();
            return;
        }
    }

    /// <summary>
    /// Looks up the SoundController on each call and does nothing if the scene has none.
    /// </summary>
    private void Mute()
    {
        SoundController sc = GameObject.FindObjectOfType<SoundController>();

        if (sc != null)
            sc.Mute();
    }
    private void Unmute()
    {
        SoundController sc = GameObject.FindObjectOfType<SoundController>();

        if (sc != null)
            sc.UnMute();
    }

    /// <summary>
    /// Runs only while the popup is active. The dot count equals curT % 4 rounded up, so it cycles
    /// from 0 to 4 once per second. For example, curT 6.5 leaves 2.5, which adds 3 dots.
    /// </summary>
    private void Update()
    {
        curT += Time.unscaledDeltaTime * 4;

        string message = Utils.Localize(curMessage);

        for (int i = 0; i < curT % 4; ++i)
        {
            message += ".";
        }

        message +=  "\n" + Utils.Localize("AP_PleaseWait");

        textMessage.text = message;
    }
}
