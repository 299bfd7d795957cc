/*
 * Shows or hides a promo button based on a server time kept in PlayerPrefs. Display stores the
 * current server time and shows the button. OpenPromoUrl stores the earliest DateTime, hides the
 * button and opens the link. At load, CanDisplay turns the stored time into elapsed hours and
 * keeps the button only within set windows.
 */
using UnityEngine;
using System;

public class FishTycoonPromoButton : MonoBehaviour
{
    private static FishTycoonPromoButton s_instance = null;

    private const string PREFNAME_DISPLAYTIME = "FishTycoonPromoDisplayTime";

    public static void Display()
    {
        if (s_instance == null)
            return;

        s_instance.DisplayImp();
    }

    public static void OpenPromoUrl(string url)
    {
        if (s_instance == null)
            return;

        s_instance.OpenPromoUrlImp(url);
    }

    public void SelectButton()
    {
        AnalyticSystem.ReportEvent("VVO2.CROSSPROMO.FISH_COLLECTED");
    }

    void Awake()
    {
        s_instance = this;
        EventManager.Load.GameLoaded += HandleGameLoaded;
        // The menu screen wakes it only as the game loads, after GameLoaded has gone by.
        HandleGameLoaded();
    }

    void OnDestroy()
    {
        s_instance = null;
        EventManager.Load.GameLoaded -= HandleGameLoaded;
    }

    void HandleGameLoaded()
    {
        // Deactivating keeps the object alive and Awake does not run again, so s_instance stays
        // set and Display can still turn the button back on.
        gameObject.SetActive(CanDisplay());
    }

    void DisplayImp()
    {
        // While the button is already shown, the stored time is not moved forward.
        if (gameObject.activeSelf)
            return;

        PlayerPrefs.SetString(PREFNAME_DISPLAYTIME, GameSystem.GetRealServerDateTime().ToString());
        PlayerPrefs.Save();
        gameObject.SetActive(true);
    }

    void OpenPromoUrlImp(string url)
    {
        // DateTime(0) lies far more than 96 hours back, so later loads keep the button hidden
        // until Display runs again.
        PlayerPrefs.SetString(PREFNAME_DISPLAYTIME, new DateTime(0).ToString());
        PlayerPrefs.Save();
        gameObject.SetActive(false);
        Application.OpenURL(url);
    }

    bool CanDisplay()
    {
        if (PlayerPrefs.HasKey(PREFNAME_DISPLAYTIME) == false)
            return false;

        string dateTimeString = PlayerPrefs.GetString(PREFNAME_DISPLAYTIME);
        DateTime dateTime;
        // A missing key or a string that does not parse hides the button.
        if (DateTime.TryParse(dateTimeString, out dateTime))
        {
            double t = (GameSystem.GetRealServerDateTime() - dateTime).TotalHours;
            // The button shows up to 24 hours after the stored time and again from 72 to 96 hours:
            // 10 or 80 hours shows it, 50 or 100 hides it. A stored time ahead of the server gives
            // a negative count and shows it.
            if (t <= 24.0)
            {
                return true;
            }
            else if (t >= 72.0 && t <= 96.0)
            {
                return true;
            }
            else
                return false;
        }
        else
            return false;
    }
}
