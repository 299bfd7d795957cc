/*
 * Maps named system events to UnityEvents assigned in the inspector, and holds methods that open
 * purchase offers. While enabled, it listens to EventManager.System.EventTriggered and invokes the
 * handler of the first trigger whose name matches exactly; event parameters are not used. The
 * public methods check saved purchases and flags before displaying an offer menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class SwrvePopupTrigger
{
    [SerializeField] private string _triggerName;

    [SerializeField] private UnityEvent _handler;

    /**
     * Trigger name, used to figure out which handler you registered.
     */
    public string TriggerName => _triggerName;

    /**
     * Unity event method invoked when trigger handled.
     */
    public UnityEvent Handler => _handler;
}

public class SwrvePopupTriggers : MonoBehaviour
{
    [SerializeField] private List<SwrvePopupTrigger> _triggers;

    private void OnEnable()
    {
        // Pairing this with OnDisable keeps one subscription per enable, so disabled objects do
        // not react.
        EventManager.System.EventTriggered += HandleEvent;
    }

    private void OnDisable()
    {
        EventManager.System.EventTriggered -= HandleEvent;
    }

    private void HandleEvent(string eventName, Dictionary<string, string> parameters)
    {
        // With duplicate names only the first listed trigger fires; no match yields null and
        // nothing is invoked.
        var unityEvent = _triggers.Where(t => t.TriggerName == eventName).Select(t => t.Handler).FirstOrDefault();
        unityEvent?.Invoke();
    }

    public void OnStartGame()
    {
        bool pastFirstGame = GameSave.HasTriggeredOnce("TutorialDisable") || !Tutorial.TutorialController.AnyTutorialActive();
        bool hadSession = GameSave.Sessions > 1;
        bool madePurchase = GameSave.IAPs.Contains("com.alterel.vvo2.starter1") || GameSave.IAPs.Contains("com.alterel.vvo2.starter4");
        const string starterPackPromptKey = "StarterPackPrompt";
        var starterPackPromptShown = GameSave.HasTriggeredOnce(starterPackPromptKey);
        // The starter offer needs a finished first game, more than one session, neither starter
        // purchase and no earlier showing. The flag is set before displaying, so later calls skip
        // the offer.
        if (pastFirstGame && hadSession && !madePurchase && !starterPackPromptShown)
        {
            GameSave.TriggerOnce(starterPackPromptKey);
            StarterPackOfferMenu.Display();
        }
    }

    /**
     * This is really for Lemur ONLY.
     */
    public void OnLemurPreviewDone()
    {
        // Lower-casing stored ids makes the prefix match case-insensitive; the offer shows on each
        // call until a matching purchase exists.
        var any = GameSave.IAPs.Any(iap => iap.ToLower().StartsWith("com.alterel.vvo2.lemur"));
        if (!any)
        {
            LemurSaleMenu.Display();
        }
    }

    /**
     * This is really for Heron ONLY.
     */
    public void OnHeronPreviewDone()
    {
        var any = GameSave.IAPs.Any(iap => iap.ToLower().StartsWith("com.alterel.vvo2.heron"));
        if (!any)
        {
            HeronSaleMenu.Display();
        }
    }
}
