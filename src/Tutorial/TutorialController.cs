/*
 * Runs the tutorial system as one scene component. Once the game has loaded it sorts tutorial
 * definitions by trigger type, then listens for flags, events, currency changes and villager-count
 * changes, and creates a tutorial instance for each definition whose conditions pass. Registered
 * instances are ticked every frame, and while any are registered a counted save lock is held.
 * Public methods let tutorial code drive the shared UI: highlight targets, target locks with proxy
 * copies and arrows, counted input and map blocks, and one message panel animated by coroutines,
 * with a replay button for the last replayable message. Static entry points reach the single
 * instance stored in Awake; most of them return a neutral default when it is absent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial {
    /// <summary>
    /// Awake overwrites s_instance, so if a second controller wakes up, the static entry points use
    /// that one from then on.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and cleared in OnDestroy. Static members other than ForceRewardAll check it
        /// for null before doing anything.
        /// </summary>
        private static TutorialController s_instance = null;

        /// <summary>
        /// Registered instances in registration order. Each successful RegisterTutorial adds one
        /// entry and one save-lock count, and each UnregisterTutorial call releases one count.
        /// </summary>
        private List<TutorialInstance> m_tutorials = new List<TutorialInstance>();
        /// <summary>
        /// TutorialTarget components added by SetTarget. A destroyed component compares equal to
        /// null under Unity's overload, and SetTarget prunes such entries while it searches.
        /// </summary>
        private List<TutorialTarget> m_targets = new List<TutorialTarget>();

        /// <summary>
        /// Its height is the denominator in PercentageMessageCovering.
        /// </summary>
        [SerializeField] private RectTransform m_canvasRect;

        /// <summary>
        /// Nesting counter for the save lock. SaveController is only called when the count moves
        /// from 0 to 1 or from 1 to 0.
        /// </summary>
        private int m_saveLock = 0;

        /// <summary>
        /// The animator's "Open" bool decides whether the panel counts as shown. The "Opened" and
        /// "Reclosing" state names are checked by HandleDismiss and _SetMessage.
        /// </summary>
        [SerializeField] private Animator m_animator = null;
        [SerializeField] private Text m_message = null;
        [SerializeField] private RectTransform m_messageHolder = null;
        /// <summary>
        /// Shown after a message that still has replay text is closed by _Dismiss.
        /// InternalCanInteract always lets it through, even when interaction is forced.
        /// </summary>
        [SerializeField] private GameObject m_replayMessage = null;

        /// <summary>
        /// Maps a speaker key to a portrait object. _SetMessage activates only the entry whose key
        /// equals the speaker, so an unknown speaker leaves every portrait hidden.
        /// </summary>
        [SerializeField] private TinyDictionary.StringGameObject m_speakers = null;

        /*
         * Registering here is important for optimization, because it would be wasteful to check
         * all the data every single frame for events and flags. So these lists act as a subscriber list
         * used to fire off tutorials that should start due to events and flags.
         */
        //Tutorials that happen from an event
        private List<TutorialDefinition> m_eventTutorials = new List<TutorialDefinition>();
        //Tutorials that should trigger from any type of flag event
        private List<TutorialDefinition> m_triggerTutorials = new List<TutorialDefinition>();
        /*
         * Tutorials that always fire off on startup
         * Note: TutorialFlag with id "TutorialDisable" allows disabling all tutorials from starting
         */
        private List<TutorialDefinition> m_autoTutorials = new List<TutorialDefinition>();
        /*
         * Tutorials with custom triggers, such as currency or villager count
         */
        private List<TutorialDefinition> m_otherTutorials = new List<TutorialDefinition>();

        /// <summary>
        /// Set by a touch or click in Update and consumed in the same frame, so one input yields at
        /// most one HandleDismiss call.
        /// </summary>
        private bool m_dismissMessage = false;

        /// <summary>
        /// Holds the tutorial id whose message is shown, not the text. It is set one frame into
        /// _SetMessage and cleared one frame into _Dismiss. While it is non-empty, taps can dismiss
        /// and PercentageMessageCovering reports a value.
        /// </summary>
        private string m_currentTutorialMessage = string.Empty;
        /// <summary>
        /// The replay fields are filled only for messages shown with onlyOnce false. Code
        /// dismissals and onlyOnce messages clear them.
        /// </summary>
        private string m_replayableMessage = string.Empty;
        private string m_replayableMessageTutorial = string.Empty;
        private string m_replayableSpeaker = string.Empty;

        /// <summary>
        /// Only one messaging coroutine runs at a time: SetMessage and DismissMessage stop the
        /// stored one before starting their own.
        /// </summary>
        private Coroutine m_messageRoutine = null;

        private void Awake()
        {
            s_instance = this;

            // The blocker starts hidden to match m_blockRequest starting at zero.
            m_inputBlocker.SetActive(false);
            m_replayMessage.SetActive(false);

            //Listen to tutorial calls
            EventManager.Load.GameLoaded += HandleGameLoaded;
            // These are static events, so each handler added here must be removed in OnDestroy;
            // otherwise the events would keep a reference to a destroyed controller.
            EventManager.Game.FlagTriggered += HandleTrigger;
            EventManager.System.EventTriggered += HandleEvent;
            EventManager.System.CurrencyUpdated += HandleCurrencyUpdated;
            EventManager.Game.VillagersUpdated += HandleVillagerCount;
        }

        private void OnDestroy()
        {
            s_instance = null;

            //Stop all listening
            EventManager.Load.GameLoaded -= HandleGameLoaded;
            EventManager.Game.FlagTriggered -= HandleTrigger;
            EventManager.System.EventTriggered -= HandleEvent;
            EventManager.System.CurrencyUpdated -= HandleCurrencyUpdated;
            EventManager.Game.VillagersUpdated -= HandleVillagerCount;

            // Walking from the end keeps the loop valid if Unregister removes the entry from
            // m_tutorials. Clear then drops whatever remains.
            for(int t = m_tutorials.Count - 1; t >= 0; t--)
            {
                m_tutorials[t].Unregister();
            }
            m_tutorials.Clear();
        }

        private void Update()
        {
            //Update all active tutorials
            for(int i = 0; i < m_tutorials.Count; i++)
            {
                // Instances are ticked before input is read, so a message an instance sets this
                // frame does not become dismissable until _SetMessage has run.
                m_tutorials[i].ProcessUpdate();
            }

            //Process messaging
            if(m_tutorials.Count > 0 && !string.IsNullOrEmpty(m_currentTutorialMessage) && !AlertPop.IsShowing())
            {
                // Only a touch in the Began phase counts. A finger already resting on the screen
                // does not dismiss again every frame.
                if(Input.touchCount > 0)
                {
                    for(int i = 0; i < Input.touchCount; i++)
                    {
                        if(Input.GetTouch(i).phase == TouchPhase.Began)
                        {
                            m_dismissMessage = true;
                            break;
                        }
                    }
                }

                if(!m_dismissMessage)
                {
                    // Mouse fallback, checked only when no new touch was seen this frame.
                    if(Input.GetMouseButtonDown(0))
                    {
                        m_dismissMessage = true;
                    }
                }

                if(m_dismissMessage)
                {
                    // The flag is reset before HandleDismiss. HandleDismiss ignores the tap unless
                    // the animator is in "Opened", so taps during an open or close animation are
                    // dropped rather than queued.
                    m_dismissMessage = false;

                    HandleDismiss();
                }
            }
        }

        #region Tutorial handling

        /// <summary>
        /// Force-completes every registered instance, walking from the end in case completion
        /// removes entries. It then performs a code dismissal, which also drops the replay text and
        /// hides the replay button.
        /// </summary>
        public static void SkipTutorial()
        {
            if(s_instance == null) return;

            for(int i = s_instance.m_tutorials.Count - 1; i >= 0; i--)
            {
                s_instance.m_tutorials[i].ForceComplete();
            }
            s_instance.DismissMessage(true);
        }

        /// <summary>
        /// Unlike OnDestroy it does not clear m_tutorials afterwards, so entries stay unless
        /// Unregister removes them itself.
        /// </summary>
        public static void ForceCleanAll()
        {
            if(s_instance == null) return;

            for(int i = s_instance.m_tutorials.Count - 1; i >= 0; i--)
            {
                s_instance.m_tutorials[i].Unregister();
            }

            s_instance.DismissMessage(true);
        }

        /// <summary>
        /// Grants the Give and Resource rewards of every step in every tutorial definition,
        /// whatever the player's progress. It reads only DataStorage and GameSave, so it works
        /// without a controller instance.
        /// </summary>
        public static void ForceRewardAll()
        {
            List<TutorialDefinition> list = DataStorage.Tutorials;
            for (int i = 0; i < list.Count; i++)
            {
                List<TutorialStepDefinition> steps = list[i].steps;
                for(int t = 0; t < steps.Count; t++)
                {
                    int amount = 0;
                    switch(steps[t].type)
                    {
                        // Only the three prefixes below are paid out; any other Give action grants
                        // nothing. For example, "LS_50" gives Substring(3) = "50", so 50 of
                        // currency "LS" is granted. "LS_x" fails to parse, TryParse sets amount to
                        // 0, and nothing is granted.
                        case "Give":
                            if(steps[t].action.StartsWith("LS_"))
                            {
                                int.TryParse(steps[t].action.Substring(3), out amount);
                                if(amount > 0)
                                {
                                    GameSave.GainCurrency("LS", amount, "from_tutorial");
                                    AnalyticSystem.VirtualCurrencyGiven("LS", amount);
                                }
                            }
                            else if(steps[t].action.StartsWith("TP_"))
                            {
                                int.TryParse(steps[t].action.Substring(3), out amount);
                                if(amount > 0)
                                {
                                    GameSave.GainCurrency("TP", amount, "from_tutorial");
                                    AnalyticSystem.VirtualCurrencyGiven("TP", amount);
                                }
                            }
                            else if(steps[t].action.StartsWith("FD_"))
                            {
                                int.TryParse(steps[t].action.Substring(3), out amount);
                                if(amount > 0)
                                {
                                    GameSave.GainCurrency("FD", amount, "from_tutorial");
                                    AnalyticSystem.VirtualCurrencyGiven("FD", amount);
                                }
                            }
                            break;
                        case "Resource":
                            // The last underscore-separated part is the amount. For "A_B_5", mats
                            // is {"A","B","5"}, so amount is 5 and the item is "A_B". A bare "A"
                            // is one token and grants 1 of "A". For "A_x" the parse fails, amount
                            // stays 0, and nothing is granted.
                            string[] mats = steps[t].action.Split('_');
                            if(mats.Length == 1) amount = 1;
                            else if(mats.Length > 1) int.TryParse(mats[mats.Length-1], out amount);

                            if(amount > 0)
                            {
                                // Strips the last part and its underscore from the whole action,
                                // so item names that contain underscores survive intact.
                                string item = mats.Length > 1 ? steps[t].action.Substring(0, steps[t].action.Length - mats[mats.Length-1].Length - 1) : steps[t].action;
                                GameSave.GainItem(item, "resource", amount);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Lets outside code re-run the load-time scan, for example after the game state has
        /// changed and halted tutorials might now be allowed.
        /// </summary>
        public static void PerformCheck()
        {
            if(s_instance == null) return;

            s_instance.CheckForTutorials();
        }

        /// <summary>
        /// Returns IsActive of the first instance with that id. A registered but inactive instance
        /// gives false, the same as an absent one.
        /// </summary>
        public static bool TutorialActive(string id)
        {
            if(s_instance == null) return false;

            return s_instance.InternalTutorialActive(id);
        }

        public static bool HasTutorial(string id)
        {
            if(s_instance == null) return false;

            return s_instance.InternalHasTutorial(id);
        }

        /// <summary>
        /// Returns the first registered instance with the id, or null when there is none or no
        /// controller exists.
        /// </summary>
        public static TutorialInstance GetTutorialInstance(string id)
        {
            if(s_instance == null) return null;

            return s_instance.InternalGetTutorialInstance(id);
        }

        public static bool AnyTutorialActive()
        {
            if(s_instance == null) return false;

            return s_instance.InternalAnyActive();
        }

        #endregion

        #region Touch Lock

        /// <summary>
        /// Everything is touchable when no tutorial is active. Otherwise, only locked entries
        /// restrict touch. For example, if lock A is locked and lock B is unlocked, touching A's
        /// source returns true, while touching B's source finds A locked and unmatched and returns
        /// false.
        /// </summary>
        public static bool CanTouch(GameObject go)
        {
            if(s_instance == null || !AnyTutorialActive()) return true;

            //See if this one is allowed
            bool anyLocked = false;
            for(int i = 0; i < s_instance.m_targetLocks.Count; i++)
            {
                if(s_instance.m_targetLocks[i].locked)
                {
                    if(s_instance.m_targetLocks[i].source == go || s_instance.m_targetLocks[i].proxy == go)
                    {
                        // One matching locked entry is enough, even if other locks exist.
                        return true;
                    }
                    anyLocked = true;
                }
            }

            return !anyLocked;
        }

        //Called from things like BuildOption so that it doesn't just send them back to the shop, but can stay in open for tutorial trigger
        public static bool CanInteract(GameObject go)
        {
            if(s_instance == null || !AnyTutorialActive()) return true;

            return s_instance.InternalCanInteract(go);
        }

        /// <summary>
        /// Stricter than CanTouch in one way and looser in another. It restricts only when some
        /// active instance reports ForcedInteraction. When it does restrict, it matches any lock's
        /// source or proxy, whether or not that lock is locked.
        /// </summary>
        private bool InternalCanInteract(GameObject go)
        {
            if(go == m_replayMessage) return true;

            bool forced = false;
            for(int i = 0; i < m_tutorials.Count; i++)
            {
                if(m_tutorials[i].IsActive && m_tutorials[i].ForcedInteraction())
                {
                    forced = true;
                    break;
                }
            }
            if(!forced) return true;

            for(int i = 0; i < s_instance.m_targetLocks.Count; i++)
            {
                if(s_instance.m_targetLocks[i].source == go || s_instance.m_targetLocks[i].proxy == go)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region System call states
        //Game has loaded, turn on listenings
        private void HandleGameLoaded()
        {
            // Each non-null definition goes into exactly one bucket. "retrigger" shares the
            // trigger bucket, so it fires on its flag like "trigger" and is also eligible again at
            // load through CheckForTutorials. Every unrecognised triggerType lands in
            // m_otherTutorials, which CheckForTrigger matches by prefix, as in "LS_more".
            TutorialDefinition tutorial = null;
            for (int i = 0; i < DataStorage.Tutorials.Count; i++)
            {
                tutorial = DataStorage.Tutorials[i];
                if(tutorial == null)
                {
                    continue;
                }

                switch(tutorial.triggerType)
                {
                    case "event":
                        m_eventTutorials.Add(tutorial);
                        break;
                    case "trigger":
                    case "retrigger":
                        m_triggerTutorials.Add(tutorial);
                        break;
                    case "auto":
                        m_autoTutorials.Add(tutorial);
                        break;
                    default:
                        m_otherTutorials.Add(tutorial);
                        break;
                }
            }

            //Perform initial check
            CheckForTutorials();
        }

        //Suspend saving while tutorials are running
        private void LockSave()
        {
            // Only the first of nested locks calls SaveController. Three registrations therefore
            // make one LockSave call and raise the count to 3.
            if(m_saveLock == 0)
            {
                SaveController.LockSave("tutorial");
            }
            m_saveLock++;
        }

        //Allow this to be unlocked now if that's the case
        private void UnlockSave()
        {
            // Extra unlocks at zero are ignored, so the count never goes negative.
            if(m_saveLock > 0)
            {
                m_saveLock--;

                if(m_saveLock == 0)
                {
                    SaveController.UnlockSave("tutorial");
                }
            }
        }

        //Register a new tutorial (this is public so quests can do it as well)
        public void RegisterTutorial(TutorialInstance tutorial)
        {
            // A repeat registration of the same reference returns before LockSave, so it never
            // takes a second save count.
            if(m_tutorials.Contains(tutorial)) return;

            m_tutorials.Add(tutorial);

            LockSave();

            // Called after the list changes so the game state is recomputed with this tutorial
            // counted.
            GameController.UpdateGameState();
        }

        //Unregister a tutorial
        public void UnregisterTutorial(TutorialInstance tutorial)
        {
            // Cleanup and UnlockSave run even when the instance was not in the list. UnlockSave's
            // floor at zero keeps the counter from going negative.
            int index = m_tutorials.IndexOf(tutorial);
            if(index >= 0)
            {
                m_tutorials.RemoveAt(index);
            }

            CleanTutorial(tutorial);

            UnlockSave();

            GameController.UpdateGameState();
        }

        //Cleanup broken/aborted tutorials and release targets/locks/messages
        private void CleanTutorial(TutorialInstance tutorial)
        {
            // Closes the panel only if it currently shows this tutorial's message, and releases
            // this tutorial's claim on every tracked target. Target locks are not touched here;
            // they go through ReleaseTargetLock.
            if(tutorial == null) return;

            //Hide messages
            if(ShowingMessageForTutorial(tutorial.ID))
            {
                DismissMessage(true);
            }

            //Release targets
            for(int i = 0; i < m_targets.Count; i++)
            {
                m_targets[i].ReleaseTutorial(tutorial.ID);
            }
        }

        //See if a tutorial is currently active
        private bool InternalTutorialActive(string id)
        {
            // Only the first instance with a matching id is consulted.
            for(int i = 0; i < m_tutorials.Count; i++)
            {
                if(m_tutorials[i].ID == id) return m_tutorials[i].IsActive;
            }
            return false;
        }

        //See if a tutorial exists
        private bool InternalHasTutorial(string id)
        {
            for(int i = 0; i < m_tutorials.Count; i++)
            {
                if(m_tutorials[i].ID == id) return true;
            }
            return false;
        }

        private TutorialInstance InternalGetTutorialInstance(string id)
        {
            for (int i = 0; i < m_tutorials.Count; i++)
            {
                if(m_tutorials[i].ID == id) return m_tutorials[i];
            }
            return null;
        }

        //See if any tutorial is active
        private bool InternalAnyActive()
        {
            for(int i = 0; i < m_tutorials.Count; i++)
            {
                if(m_tutorials[i].IsActive) return true;
            }

            return false;
        }

        //See if a tutorial can play now
        public bool CanPerformTutorial(TutorialDefinition tutorial, List<string> aboutToTrigger)
        {
            // Checks run in a fixed order and the first failure returns false: global disable
            // flag, halt states of the saved current step, tutorial-level halt states, allowed
            // states, completion, required flags, excluded flags, required tutorials, and ignored
            // tutorials.
            if(GameSave.HasTriggeredOnce("TutorialDisable")) return false;

            //Check game state houses
            GameState[] states = EnumConvert.SplitFlags(GameController.CurrentGameState);

            TutorialSave saved = GameSave.GetTutorial(tutorial.id);
            // The saved step is range-checked before it indexes steps, so a save that points past
            // the definition skips the step-level halt check.
            if(saved != null && saved.active && saved.step >= 0 && saved.step < tutorial.steps.Count)
            {
                if(tutorial.steps[saved.step].haltOnStates.Count > 0)
                {
                    for(int i = 0; i < states.Length; i++)
                    {
                        if(tutorial.steps[saved.step].haltOnStates.Contains(states[i].ToStringName()))
                        {
                            return false;
                        }
                    }
                }
            }

            if(tutorial.haltOnStates.Count > 0)
            {
                for(int i = 0; i < states.Length; i++)
                {
                    if(tutorial.haltOnStates.Contains(states[i].ToStringName()))
                    {
                        return false;
                    }
                }
            }

            // Every current state must appear in allowedStates. If allowed is {"A"} and the
            // current states are A and B, B is missing and the tutorial cannot run. An empty list
            // allows every state.
            if(tutorial.allowedStates.Count > 0)
            {
                for(int i = 0; i < states.Length; i++)
                {
                    if(!tutorial.allowedStates.Contains(states[i].ToStringName()))
                    {
                        return false;
                    }
                }
            }

            //Check tutorial save for completion
            if(GameSave.TutorialCompleted(tutorial.id)) return false;

            //Check flag includes
            for(int i = 0; i < tutorial.flagInclude.Count; i++)
            {
                if(!GameSave.HasTriggeredOnce(tutorial.flagInclude[i]))
                {
                    return false;
                }
            }

            //Check flag excludes
            for(int i = 0; i < tutorial.flagExclude.Count; i++)
            {
                if(GameSave.HasTriggeredOnce(tutorial.flagExclude[i]))
                {
                    return false;
                }
            }

            //Check if other tutorials are done as well
            for(int i = 0; i < tutorial.tutorialRequired.Count; i++)
            {
                if(!GameSave.TutorialCompleted(tutorial.tutorialRequired[i])) return false;
            }

            //Check if other tutorials are not done as well
            for(int i = 0; i < tutorial.tutorialIgnored.Count; i++)
            {
                // aboutToTrigger holds ids already accepted in the current batch. A candidate that
                // ignores an earlier candidate is therefore rejected in list order, as is one that
                // ignores a tutorial already running.
                if(aboutToTrigger.Contains(tutorial.tutorialIgnored[i]) || InternalTutorialActive(tutorial.tutorialIgnored[i])) return false;
            }

            return true;
        }

        //Check for auto-type tutorials that may be available on load
        private void CheckForTutorials()
        {
            // Runs in three passes: resume saved in-progress tutorials that are not registered
            // yet, collect auto and retrigger candidates, then create instances for the collected
            // ids.
            if(GameSave.HasTriggeredOnce("TutorialDisable")) return;

            GameState[] states = EnumConvert.SplitFlags(GameController.CurrentGameState);

            //Resume active tutorials
            List<TutorialSave> saves = GameSave.Tutorials.GetObjects();
            List<string> haltedTut = new List<string>();
            for(int i = 0; i < saves.Count; i++)
            {
                // Only saves that are active, not done, and not already registered are resumed.
                // Saves whose definition no longer exists are skipped below.
                if(saves[i].active && !saves[i].done && !InternalHasTutorial(saves[i].id))
                {
                    TutorialDefinition tut = DataStorage.GetTutorial(saves[i].id);

                    bool isHalted = false;

                    if(tut == null) continue;
                    // The saved step is compared with the step count before it is used as an
                    // index.
                    if(saves[i].step < tut.steps.Count && tut.steps[saves[i].step].haltOnStates.Count > 0)
                    {
                        for(int t = 0; t < states.Length; t++)
                        {
                            if(tut.steps[saves[i].step].haltOnStates.Contains(states[t].ToStringName()))
                            {
                                // An id can be added more than once here; haltedTut is only ever
                                // queried with Contains, so repeats do no harm.
                                haltedTut.Add(tut.id);
                                isHalted = true;
                            }
                        }
                    }
                    if(isHalted) continue;

                    if(tut.haltOnStates.Count > 0)
                    {
                        for(int t = 0; t < states.Length; t++)
                        {
                            if(tut.haltOnStates.Contains(states[t].ToStringName()))
                            {
                                haltedTut.Add(tut.id);
                                isHalted = true;
                            }
                        }
                    }
                    if(isHalted) continue;

                    if(tut.allowedStates.Count > 0)
                    {
                        for(int t = 0; t < states.Length; t++)
                        {
                            if(!tut.allowedStates.Contains(states[t].ToStringName()))
                            {
                                haltedTut.Add(tut.id);
                                isHalted = true;
                            }
                        }
                    }
                    if(isHalted) continue;

                    // Resumed tutorials bypass CanPerformTutorial, so flag, completion and ignore
                    // rules are not re-applied to them. Only the three state checks above can hold
                    // them back.
                    TutorialInstance.CreateInstance(saves[i].id, this);
                }
            }

            List<string> loadStarted = new List<string>();

            //Auto tutorials start
            for(int i = 0; i < m_autoTutorials.Count; i++)
            {
                // A tutorial whose saved run was halted above is not started fresh as an auto
                // tutorial either.
                if(!haltedTut.Contains(m_autoTutorials[i].id) && CanPerformTutorial(m_autoTutorials[i], loadStarted))
                {
                    loadStarted.Add(m_autoTutorials[i].id);
                }
            }

            //Re-triggerables
            for(int i = 0; i < m_triggerTutorials.Count; i++)
            {
                // A retrigger tutorial starts at load only if its triggerFrom flag has fired at
                // least once before, and only after the usual checks pass.
                if(m_triggerTutorials[i].triggerType == "retrigger" && GameSave.HasTriggeredOnce(m_triggerTutorials[i].triggerFrom) && !haltedTut.Contains(m_triggerTutorials[i].id) && CanPerformTutorial(m_triggerTutorials[i], loadStarted))
                {
                    loadStarted.Add(m_triggerTutorials[i].id);
                }
            }

            //Start tutorials
            for(int i = 0; i < loadStarted.Count; i++)
            {
                // Skips ids that the resume pass already registered, so no tutorial gets two
                // instances.
                if(!InternalHasTutorial(loadStarted[i]))
                {
                    TutorialInstance.CreateInstance(loadStarted[i], this);
                }
            }
        }

        /*
         * Events
         */
        //Handle events from system (fires off tutorials)
        private void HandleEvent(string eventName, Dictionary<string, string> parameters)
        {
            // Matches the event name against triggerFrom. Candidates are collected first and
            // started afterwards, so tutorialIgnored can see the earlier candidates of the same
            // event.
            List<string> toStartTutorials = new List<string>();

            //Event tutorials
            for(int i = 0; i < m_eventTutorials.Count; i++)
            {
                if(m_eventTutorials[i].triggerFrom == eventName && CanPerformTutorial(m_eventTutorials[i], toStartTutorials))
                {
                    toStartTutorials.Add(m_eventTutorials[i].id);
                }
            }

            //Start tutorials found
            for(int i = 0; i < toStartTutorials.Count; i++)
            {
                if(!InternalHasTutorial(toStartTutorials[i]))
                {
                    TutorialInstance.CreateInstance(toStartTutorials[i], this);
                }
            }
        }

        //Handles any trigger off from system
        private void HandleTrigger(string flag, bool alreadyTriggered)
        {
            // Both "trigger" and "retrigger" definitions start when triggerFrom equals the flag
            // name.
            List<string> toStartTutorials = new List<string>();

            //Trigger tutorials
            for(int i = 0; i < m_triggerTutorials.Count; i++)
            {
                if(m_triggerTutorials[i].triggerFrom == flag && CanPerformTutorial(m_triggerTutorials[i], toStartTutorials))
                {
                    toStartTutorials.Add(m_triggerTutorials[i].id);
                }
            }

            //Start tutorials found
            for(int i = 0; i < toStartTutorials.Count; i++)
            {
                if(!InternalHasTutorial(toStartTutorials[i]))
                {
                    TutorialInstance.CreateInstance(toStartTutorials[i], this);
                }
            }
        }

        //Handles when currency is updated
        private void HandleCurrencyUpdated(string currency, int amount)
        {
            CheckForTrigger(currency);
        }

        private void HandleVillagerCount()
        {
            CheckForTrigger("Villager");
        }

        /// <summary>
        /// type is a currency code or "Villager". Candidates are the custom-trigger definitions
        /// whose triggerType starts with it, and each is kept only if its threshold comparison
        /// holds.
        /// </summary>
        private void CheckForTrigger(string type)
        {
            List<string> toStartTutorials = new List<string>();

            List<TutorialDefinition> tutorialsToCheck = new List<TutorialDefinition>();
            for (int i = 0; i < m_otherTutorials.Count; i++)
            {
                if(m_otherTutorials[i].triggerType.StartsWith(type))
                {
                    tutorialsToCheck.Add(m_otherTutorials[i]);
                }
            }

            //Remove the ones that haven't hit the amount yet
            float current = 0.0F;
            float threshold = 0.0F;

            // current stays 0 for a type outside these cases.
            switch(type)
            {
                case "LS":
                case "FD":
                case "TP":
                    current = GameSave.GetCurrency(type);
                    break;
                case "Villager":
                    current = VillagerManager.instance.VillagersCount();
                    break;
            }

            // Walks backwards so that RemoveAt does not skip the next entry. The comparator is the
            // part after the first underscore, and triggerFrom holds the threshold.
            for(int i = tutorialsToCheck.Count - 1; i >= 0; i--)
            {
                string[] parts = tutorialsToCheck[i].triggerType.Split('_');

                if(float.TryParse(tutorialsToCheck[i].triggerFrom, out threshold))
                {
                    switch(parts[1])
                    {
                        // "less" keeps the tutorial while current is at or below the threshold.
                        // With threshold 100, current 80 is kept and current 120 is removed.
                        case "less":
                            if(threshold < current)
                            {
                                tutorialsToCheck.RemoveAt(i);
                            }
                            break;
                        // "more" keeps it once current reaches the threshold. With threshold 100,
                        // current 80 is removed, while 100 and 120 are kept.
                        case "more":
                            if(threshold > current)
                            {
                                tutorialsToCheck.RemoveAt(i);
                            }
                            break;
                        default:
                            // An unknown comparator word drops the tutorial.
                            tutorialsToCheck.RemoveAt(i);
                            break;
                    }
                }
            }

            //Do active checks
            for(int i = 0; i < tutorialsToCheck.Count; i++)
            {
                // Threshold matches still pass through the full CanPerformTutorial checks, using
                // the same batching as the event handlers.
                if(CanPerformTutorial(tutorialsToCheck[i], toStartTutorials))
                {
                    toStartTutorials.Add(tutorialsToCheck[i].id);
                }
            }

            //Start tutorials found
            for(int i = 0; i < toStartTutorials.Count; i++)
            {
                if(!InternalHasTutorial(toStartTutorials[i]))
                {
                    TutorialInstance.CreateInstance(toStartTutorials[i], this);
                }
            }
        }
        #endregion

        #region Targeting

        //Target an object for the specified tutorial action
        public void SetTarget(string tutorial, string id, string secondary, GameObject go, string highlight, bool forcedInput, bool forceUI)
        {
            // Reuses the TutorialTarget already on go, or adds one and tracks it. Setup receives
            // the component's own SourceObject, whereas SetTargetLock passes the original object
            // when it sets up a proxy.
            if(go == null) return;

            TutorialTarget target = null;
            // Destroyed components are pruned only among the entries scanned before the match,
            // because the loop stops at the match.
            for(int i = m_targets.Count - 1; i >= 0; i--)
            {
                if(m_targets[i] == null)
                {
                    m_targets.RemoveAt(i);
                }
                else if(m_targets[i].gameObject == go)
                {
                    target = m_targets[i];
                    break;
                }
            }

            if(target == null)
            {
                target = go.AddComponent<TutorialTarget>();
                m_targets.Add(target);
            }
            target.Setup(tutorial, id, secondary, highlight, forcedInput, this, target.SourceObject, forceUI, false);
        }

        //Release the object from the specific tutorial
        public void ReleaseTarget(string tutorial, GameObject go)
        {
            // Releases only this tutorial's claim. The component stays on the object and stays in
            // m_targets.
            if(go == null) return;

            TutorialTarget target = go.GetComponent<TutorialTarget>();
            if(target != null)
            {
                target.ReleaseTutorial(tutorial);
            }
        }

        /// <summary>
        /// Only stops tracking the component; it does not destroy it.
        /// </summary>
        public void RemoveTarget(TutorialTarget target)
        {
            int index = m_targets.IndexOf(target);
            if(index >= 0)
            {
                m_targets.RemoveAt(index);
            }
        }

        //Processes the target path and returns the list of gameobjects it was asking for
        public List<GameObject> ProcessTarget(string target)
        {
            // A "//" prefix means a scene path, so "//Canvas/Button" calls
            // GameObject.Find("Canvas/Button") and yields at most one object. Any other string is
            // parsed by the island as a villager target, with null results dropped. Without an
            // island the list comes back empty.
            List<GameObject> returnValue = new List<GameObject>();

            if(target.StartsWith("//"))
            {
                //GameObject find
                GameObject found = GameObject.Find(target.Substring(2));
                if(found != null)
                {
                    returnValue.Add(found);
                }
            }
            else
            {
                //Find a villager and it's children
                InteractiveObject villager = null;
                if(Island.instance != null)
                {
                    List<InteractiveObject> results = Island.instance.ParseVillagerTarget(target, null, ref villager);
                    for(int i = 0; i < results.Count; i++)
                    {
                        if(results[i] != null)
                        {
                            returnValue.Add(results[i].gameObject);
                        }
                    }
                }
            }

            return returnValue;
        }
        #endregion

        #region Messaging
        public bool ShowingMessageForTutorial(string tutorial)
        {
            // Compares the tutorial id, not the text. The check is also false while the panel is
            // closed, even if the id is still set.
            return m_animator.GetBool("Open") && m_currentTutorialMessage == tutorial;
        }

        public void SetMessage(string tutorial, string speaker, string message, bool onlyOnce)
        {
            // A pending message or dismissal is abandoned, so the newest call wins.
            if(m_messageRoutine != null) StopCoroutine(m_messageRoutine);
            m_messageRoutine = StartCoroutine(_SetMessage(tutorial, speaker, message, onlyOnce));
        }

        private System.Collections.IEnumerator _SetMessage(string tutorial, string speaker, string message, bool onlyOnce)
        {
            // Waits one frame before changing any state, giving callers in the same frame a chance
            // to replace this message.
            yield return null;

            // An empty speaker falls back to the "villain" portrait key.
            if(string.IsNullOrEmpty(speaker))
                speaker = "villain";

            //Setup message
            m_currentTutorialMessage = tutorial;

            /*
             * Set the replayable only if requested.
             * Some tutorial messages don't need replayability, like when you can already navigate that screen,
             *  or you're in a tutorial that doesn't want replayability
             */
            if(!onlyOnce)
            {
                m_replayableSpeaker = speaker;
                m_replayableMessage = message;
                m_replayableMessageTutorial = tutorial;
            }
            else
            {
                m_replayableSpeaker = string.Empty;
                m_replayableMessage = string.Empty;
                m_replayableMessageTutorial = string.Empty;
            }
            // The replay button stays hidden while a new message is being shown.
            m_replayMessage.SetActive(false);

            //Wait for arrows to have updated
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            //Animate to setup message
            if(m_animator.GetBool("Open"))
            {
                // When the panel is already open, "Reopen" is triggered. The loops wait for the
                // "Reclosing" state to begin and then to end, so the text and portrait are swapped
                // while the panel is closed.
                m_animator.SetTrigger("Reopen");

                // Wait for the animation to start before continuing
                // Otherwise the current state animation might still be playing the Opened state
                while(!m_animator.GetCurrentAnimatorStateInfo(0).IsName("Reclosing"))
                {
                    yield return null;
                }

                while(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Reclosing"))
                {
                    yield return null;
                }
            }

            //Do analytic
            EventManager.Tutorial.OnMessageShown(tutorial, onlyOnce, message);

            // Message data stores line breaks as the two characters backslash and n, and this
            // turns them into real newlines.
            m_message.text = message.Replace("\\n", "\n");
            List<string> speakers = m_speakers.Keys();
            for(int i = 0; i < speakers.Count; i++)
            {
                m_speakers[speakers[i]].gameObject.SetActive(speakers[i] == speaker);
            }

            // The coroutine handle is cleared once the panel opens, so a later SetMessage or
            // DismissMessage finds nothing to stop.
            m_animator.SetBool("Open", true);
            m_messageRoutine = null;
        }

        private System.Collections.IEnumerator _Dismiss()
        {
            yield return null;

            // Clearing the id one frame in stops Update from treating further taps as dismissals.
            m_currentTutorialMessage = string.Empty;

            //Do analytic
            EventManager.Tutorial.OnMessageDismissed();

            //Wait for arrows to have updated
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            if(m_animator.GetBool("Open"))
            {
                m_animator.SetBool("Open", false);

                // The replay button appears only if replay text survives. DismissMessage(true)
                // clears that text synchronously, before this coroutine passes its first frame, so
                // code dismissals keep the button hidden.
                if(!string.IsNullOrEmpty(m_replayableMessage))
                {
                    m_replayMessage.SetActive(true);
                }
            }
        }

        public void ReplayMessage()
        {
            // Replays with onlyOnce false, so the message stays replayable after it is dismissed
            // again.
            if(string.IsNullOrEmpty(m_replayableMessage)) return;

            SetMessage(m_replayableMessageTutorial, m_replayableSpeaker, m_replayableMessage, false);
        }

        /// <summary>
        /// fromCode dismissals, from skipping, cleanup or code, also drop the replay text and hide
        /// the replay button. Tap dismissals keep it.
        /// </summary>
        public void DismissMessage(bool fromCode = false)
        {
            // Stopping a pending _SetMessage means a message that has not opened yet never
            // appears.
            if(m_messageRoutine != null) StopCoroutine(m_messageRoutine);
            m_messageRoutine = null;

            m_messageRoutine = StartCoroutine(_Dismiss());

            if(fromCode)
            {
                m_replayableMessage = string.Empty;
                m_replayableMessageTutorial = string.Empty;
                m_replayableSpeaker = string.Empty;
                m_replayMessage.SetActive(false);
            }
        }

        public void HandleDismiss()
        {
             //Dismissal from self
            if(m_animator.GetBool("Open"))
            {
                // Taps count only in the "Opened" state. During "Reclosing" or the opening
                // animation they do nothing.
                if(m_animator.GetCurrentAnimatorStateInfo(0).IsName("Opened"))
                {
                    DismissMessage();
                }
            }
        }
        #endregion

        #region Input/Map Locking

        public static bool MapInputLocked()
        {
            if(s_instance == null) return false;

            // True while any LockMap call is still unmatched. This counter has no visual of its
            // own.
            return s_instance.m_mapBlockRequest > 0;
        }

        [SerializeField] private GameObject m_inputBlocker;

        private int m_blockRequest;

        /// <summary>
        /// Counted like the save lock. For example, Lock, Lock, Unlock still blocks input, and the
        /// second Unlock hides the blocker.
        /// </summary>
        public void LockInput()
        {
            if(m_blockRequest == 0)
            {
                m_inputBlocker.SetActive(true);
            }
            m_blockRequest++;
        }

        public void UnlockInput()
        {
            // Unlocks beyond the lock count are ignored.
            if(m_blockRequest > 0)
            {
                m_blockRequest--;

                if(m_blockRequest == 0)
                {
                    m_inputBlocker.SetActive(false);
                }
            }
        }

        private int m_mapBlockRequest;

        public void LockMap()
        {
            m_mapBlockRequest++;
        }

        public void UnlockMap()
        {
            if(m_mapBlockRequest > 0)
            {
                m_mapBlockRequest--;
            }
        }
        #endregion

        #region Lockdown

        /// <summary>
        /// SetTargetLock only adds an entry when no lock exists for the source, so it keeps at most
        /// one entry per source object.
        /// </summary>
        private List<TargetLock> m_targetLocks = new List<TargetLock>();

        /// <summary>
        /// Parent for the proxy copies of locked UI targets.
        /// </summary>
        [SerializeField] private Transform m_lockHolder;

        /// <summary>
        /// source is the real object, proxy is a copy placed over it, and arrow is optional. id
        /// lets other locks' arrows name this one as their secondary.
        /// </summary>
        public class TargetLock
        {
            public GameObject source;
            public GameObject proxy;
            public bool locked;
            public TutorialArrow arrow;
            public string id;

            /// <summary>
            /// The arrow may be null when the highlight string names no direction.
            /// </summary>
            public static TargetLock Create(bool locked, string id, GameObject source, GameObject proxy, TutorialArrow arrow)
            {
                return new TargetLock
                {
                    locked = locked,
                    source = source,
                    proxy = proxy,
                    arrow = arrow,
                    id = id
                };
            }
        }

        private bool InternalHasTargetLock(GameObject target)
        {
            for(int i = 0; i < m_targetLocks.Count; i++)
            {
                if(m_targetLocks[i].source == target)
                {
                    return true;
                }
            }
            return false;
        }

        private TargetLock InternalGetTargetLock(GameObject target)
        {
            for(int i = 0; i < m_targetLocks.Count; i++)
            {
                if(m_targetLocks[i].source == target)
                {
                    return m_targetLocks[i];
                }
            }
            return null;
        }

        public void SetTargetLock(bool locked, string id, GameObject target, string tutorial, string highlight, string secondary, bool forceUI)
        {
            //See if we have a lock first
            TargetLock existing = InternalGetTargetLock(target);

            // For an existing lock, only the change from unlocked to locked on a UI target builds
            // a new proxy. Its arrow and id stay as they were. Changing from locked to unlocked
            // keeps the current proxy.
            if(existing != null)
            {
                //Setup lock state properly
                if(locked && !existing.locked)
                {
                    if(target.GetComponent<Selectable>() != null || forceUI)
                    {
                        // The proxy of an earlier lock, kept while unlocked, gives way to the new one.
                        if(existing.proxy != null)
                        {
                            Destroy(existing.proxy);
                        }

                        // Instantiate copies every component of the target. The TutorialTarget
                        // fetched just below is therefore the copy of the one SetTarget attached,
                        // so the target must already have one.
                        GameObject proxy = Instantiate(target, m_lockHolder);
                        CanvasToCanvasPositioner proxyPosition = proxy.AddComponent<CanvasToCanvasPositioner>();
                        // The positioner receives the original's RectTransform and a zero offset,
                        // so the proxy is placed relative to the original.
                        proxyPosition.Setup(target.GetComponent<RectTransform>(), Vector2.zero);

                        TutorialTarget proxyTarget = proxy.GetComponent<TutorialTarget>();
                        proxyTarget.Setup(tutorial, id, secondary, highlight, false, this, target, forceUI, true);
                        existing.proxy = proxy;
                    }
                }

                existing.locked = locked;
                return;
            }
            else
            {
                if(target.GetComponent<Selectable>() != null || forceUI)
                {
                    // A new UI lock gets a proxy only when it starts locked. Its arrow always uses
                    // the UI prefab.
                    if(locked)
                    {
                        GameObject proxy = Instantiate(target, m_lockHolder);
                        CanvasToCanvasPositioner proxyPosition = proxy.AddComponent<CanvasToCanvasPositioner>();
                        proxyPosition.Setup(target.GetComponent<RectTransform>(), Vector2.zero);

                        TutorialTarget proxyTarget = proxy.GetComponent<TutorialTarget>();
                        proxyTarget.Setup(tutorial, id, secondary, highlight, false, this, target, forceUI, true);
                        existing = TargetLock.Create(locked, id, target, proxy, HandleArrow(true, target.transform, highlight, secondary));
                    }
                    else
                    {
                        existing = TargetLock.Create(locked, id, target, null, HandleArrow(true, target.transform, highlight, secondary));
                    }

                    m_targetLocks.Add(existing);

                    // Stops before the entry just added. Each earlier arrow that names the new id
                    // as its secondary is pointed at the new target, and the new arrow is pointed
                    // at any earlier lock whose id it names.
                    for(int i = 0; i < m_targetLocks.Count - 1; i++)
                    {
                        if(m_targetLocks[i].arrow != null && m_targetLocks[i].arrow.IsSecondary(id))
                        {
                            m_targetLocks[i].arrow.SetupSecondary(target.transform);
                        }

                        if(existing.arrow != null && existing.arrow.IsSecondary(m_targetLocks[i].id))
                        {
                            existing.arrow.SetupSecondary(m_targetLocks[i].source.transform);
                        }
                    }
                }
                else
                {
                    // Non-UI targets never get a proxy. Their arrow uses the UI prefab only if the
                    // object has a RectTransform.
                    existing = TargetLock.Create(locked, id, target, null, HandleArrow(target.GetComponent<RectTransform>() != null, target.transform, highlight, secondary));
                    m_targetLocks.Add(existing);

                    for(int i = 0; i < m_targetLocks.Count - 1; i++)
                    {
                        if(m_targetLocks[i].arrow != null && m_targetLocks[i].arrow.IsSecondary(id))
                        {
                            m_targetLocks[i].arrow.SetupSecondary(target.transform);
                        }

                        if(existing.arrow != null && existing.arrow.IsSecondary(m_targetLocks[i].id))
                        {
                            existing.arrow.SetupSecondary(m_targetLocks[i].source.transform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes every lock whose source is the target, destroying its proxy, its arrow object
        /// and the TutorialTarget on the source. The loop runs backwards so RemoveAt is safe. The
        /// destroyed component then reads as null in m_targets until SetTarget prunes it.
        /// </summary>
        public void ReleaseTargetLock(GameObject target)
        {
            //simply stop forcing touch state on it
            for(int i = m_targetLocks.Count - 1; i >= 0; i--)
            {
                if(m_targetLocks[i].source == target)
                {
                    if(m_targetLocks[i].proxy != null)
                    {
                        Destroy(m_targetLocks[i].proxy);
                    }

                    if(m_targetLocks[i].arrow != null)
                    {
                        Destroy(m_targetLocks[i].arrow.gameObject);
                    }

                    if(m_targetLocks[i].source.GetComponent<TutorialTarget>() != null)
                    {
                        Destroy(m_targetLocks[i].source.GetComponent<TutorialTarget>());
                    }

                    m_targetLocks.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Counts locks whether or not they are currently locked.
        /// </summary>
        public static bool HasTargetLock(GameObject target)
        {
            if(s_instance == null) return false;

            return s_instance.InternalHasTargetLock(target);
        }
        #endregion

        #region Arrow Display
        [SerializeField] private GameObject m_normalArrow;

        [SerializeField] private GameObject m_uiArrow;

        [SerializeField] private Transform m_arrowHolder;

        /// <summary>
        /// Maps the highlight string to a direction. Any other string, including empty, creates no
        /// arrow and returns null. The prefab is cloned, activated, and parented with
        /// worldPositionStays false so it keeps its local layout under the holder.
        /// </summary>
        private TutorialArrow HandleArrow(bool ui, Transform follow, string highlight, string secondary)
        {
            TutorialArrow.Direction direction = TutorialArrow.Direction.FromCenter;
            switch(highlight)
            {
                case "Up":
                    direction = TutorialArrow.Direction.Up;
                    break;
                case "Down":
                    direction = TutorialArrow.Direction.Down;
                    break;
                case "Left":
                    direction = TutorialArrow.Direction.Left;
                    break;
                case "Right":
                    direction = TutorialArrow.Direction.Right;
                    break;
                case "FromCenter":
                    direction = TutorialArrow.Direction.FromCenter;
                    break;
                case "FromSecondary":
                    direction = TutorialArrow.Direction.FromSecondary;
                    break;
                case "FromSecondaryFlipped":
                    direction = TutorialArrow.Direction.FromSecondaryFlipped;
                    break;
                default:
                    return null;
            }

            GameObject arrow = null;
            TutorialArrow tutArrow = null;

            if(ui)
            {
                arrow = Instantiate(m_uiArrow);
            }
            else
            {
                arrow = Instantiate(m_normalArrow);
            }

            arrow.SetActive(true);
            arrow.transform.SetParent(m_arrowHolder, false);

            tutArrow = arrow.GetComponent<TutorialArrow>();
            // The third argument is the opposite of ui, so world arrows and UI arrows are set up
            // differently.
            tutArrow.Setup(follow, direction, !ui, secondary);
            return tutArrow;
        }
        #endregion

        public static bool IsListeningForFlag(string flag)
        {
            if(s_instance == null) return false;

            // Asks every registered instance, active or not, and stops at the first that reports
            // it is listening.
            for(int i = 0; i < s_instance.m_tutorials.Count; i++)
            {
                if(s_instance.m_tutorials[i].IsListeningForFlag(flag))
                {
                    return true;
                }
            }
            return false;
        }

        public static float PercentageMessageCovering()
        {
            // Returns 0 when no message is current or the holder has no height.
            if(s_instance == null || string.IsNullOrEmpty(s_instance.m_currentTutorialMessage)) return 0.0F;

            if(s_instance.m_messageHolder.rect.height <= 0)
            {
                return 0.0F;
            }

            // Returns the fraction of the canvas height the message holder covers. A holder 300
            // high on a canvas 1200 high gives 0.25.
            return s_instance.m_messageHolder.rect.height / s_instance.m_canvasRect.rect.height;
        }
    }
}
