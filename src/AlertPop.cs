using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// One pending or current alert, kept so it can be shown again later from the queue.
/// </summary>
[System.Serializable]
public class AlertQueue
{
    public string id;
    public string title;
    public string message;
    public int width;
    public string[] buttons;
    public Color[] buttonsColor;
    public Action<string, int> onClose;

    public AlertQueue(string id, string title, string message, string[] buttons, int width, Color[] buttonColors, Action<string, int> onClose)
    {
        this.id = id;
        this.title = title;
        this.message = message;
        this.buttons = buttons;
        this.buttonsColor = buttonColors;
        this.onClose = onClose;
        this.width = width;
    }
}

public class AlertPop : MonoBehaviour
{

    [SerializeField]
    List<RectTransform> m_buttonList;
    [SerializeField]
    Text m_textTitle;
    [SerializeField]
    Text m_textMessage;
    [SerializeField]
    List<Text> m_buttonTexts;
    [SerializeField]
    RectTransform m_window;

    /// <summary>
    /// Alerts wait in m_alertQueue while one is showing; index 0 is shown next.
    /// </summary>
    bool m_isShowing = false;
    Action<string, int> m_onCloseAction;
    AlertQueue currentAlert;
    List<AlertQueue> m_alertQueue = new List<AlertQueue>();
    /// <summary>
    /// Close time in Time.time, -1 while open; IsShowing still reports true for one second after a
    /// close.
    /// </summary>
    float m_closedAt = -1;
    static AlertPop s_instance = null;

    //makes it show up for 1 second after closing (so pressing close and have it immediately on the next page doesn't look strange)
    string m_currentId = string.Empty;

    /// <summary>
    /// The first Start claims the instance and hides the popup; a later call on the same object
    /// does nothing.
    /// </summary>
    void Start()
    {
        if (s_instance != this)
        {
            s_instance = this;
            Hide();
        }
    }

    void OnDestroy()
    {
        s_instance = null;
    }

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

    public static bool IsShowing()
    {
        if (s_instance == null)
            return false;

        // For one second after closing, e.g. closed at 10.0 and asked at 10.6, this still returns
        // true.
        if (s_instance.m_closedAt > 0 && Time.time - s_instance.m_closedAt < 1)
            return true;

        return s_instance.m_isShowing;
    }

    /// <summary>
    /// shows a yesNo alert pop
    /// </summary>
    /// <param name="id">tagged with the given id so that the closing action knows which was which</param>
    /// <param name="title">title of the alert</param>
    /// <param name="message">message to show</param>
    /// <param name="onClose">optional, on close action</param>
    /// <param name="priority">optional, gives the option if it should be pushed later in the queue or not</param>
    public static void ShowYesNo(string id, string title, string message, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        string[] buttons = { "AP_Yes", "AP_No" };
        Color[] colors = { Color.green, Color.red };

        s_instance.show(id, title, message, buttons, colors, onClose, priority, width);
    }

    /// <summary>
    /// shows a confirmCancel alert pop
    /// </summary>
    /// <param name="id">tagged with the given id so that the closing action knows which was which</param>
    /// <param name="title">title of the alert</param>
    /// <param name="message">message to show</param>
    /// <param name="onClose">optional, on close action</param>
    /// <param name="priority">optional, gives the option if it should be pushed later in the queue or not</param>
    public static void ShowConfirmCancel(string id, string title, string message, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        string[] buttons = { "AP_Confirm", "AP_Cancel" };
        Color[] colors = { Color.green, Color.red };

        s_instance.show(id, title, message, buttons, colors, onClose, priority, width);
    }

    /// <summary>
    /// shows a simple alert
    /// </summary>
    /// <param name="id">tagged with the given id so that the closing action knows which was which</param>
    /// <param name="title">title of the alert</param>
    /// <param name="message">message to show</param>
    /// <param name="onClose">optional, on close action</param>
    /// <param name="priority">optional, gives the option if it should be pushed later in the queue or not</param>
    public static void ShowAlert(string id, string title, string message, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        string[] buttons = { "AP_Okay" };
        Color[] colors = { Color.green };

        s_instance.show(id, title, message, buttons, colors, onClose, priority, width);
    }

    /// <summary>
    /// shows an alert with no buttons... more of a loading expression, should call Hide with the given id to hide
    /// </summary>
    /// <param name="id">tagged with the given id so that the closing action knows which was which</param>
    /// <param name="title">title of the alert</param>
    /// <param name="message">message to show</param>
    /// <param name="onClose">optional, on close action</param>
    /// <param name="priority">optional, gives the option if it should be pushed later in the queue or not</param>
    public static void ShowBlocker(string id, string title, string message, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        string[] buttons = new string[0];
        Color[] colors = new Color[0];

        s_instance.show(id, title, message, buttons, colors, onClose, priority, width);
    }

    /// <summary>
    /// Every button gets green; a null button list shows an alert with no buttons.
    /// </summary>
    public static void Show(string id, string title, string message, string[] buttons = null, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        if (buttons == null)
        {
            buttons = new string[] { };
        }

        Color[] colors = new Color[buttons.Length];

        for (int i = 0; i < colors.Length; i++)
            colors[i] = Color.green;

        s_instance.show(id, title, message, buttons, colors, onClose, priority, width);
    }

    /// <summary>
    /// hides only the id'ed alert pop
    /// </summary>
    /// <param name="id"></param>
    public static void Hide(string id)
    {
        // Also removes queued alerts with this id, so they are never shown later. They are removed
        // before the current alert hides, which pulls the next one from the queue.
        if (s_instance == null)
            return;

        for (int i = 0; i < s_instance.m_alertQueue.Count; i++)
        {
            if (s_instance.m_alertQueue[i].id == id)
            {
                s_instance.m_alertQueue.RemoveAt(i);
                i--;
            }
        }

        if (s_instance.m_isShowing && s_instance.m_currentId == id)
        {
            s_instance.InternalHide();
        }
    }

    /// <summary>
    /// hides the alert pop
    /// </summary>
    public static void Hide()
    {
        if (s_instance == null)
            return;

        s_instance.InternalHide();
    }

    /// <summary>
    /// shows the alert pop
    /// </summary>
    /// <param name="id">tagged with the given id so that the closing action knows which was which</param>
    /// <param name="title">title of the alert</param>
    /// <param name="message">message to show</param>
    /// <param name="buttons">buttons to show, will drop to close if null or not set</param>
    /// <param name="onClose">action to do on closing of the alert</param>
    /// <param name="priority">should the alert go into the queue first or should it wait?</param>
    public static void Show(string id, string title, string message, string[] buttons = null, Color[] buttonsColor = null, Action<string, int> onClose = null, bool priority = false, int width = 600)
    {
        if (s_instance == null)
            return;

        if (buttons == null)
        {
            buttons = new string[] { };
        }

        s_instance.show(id, title, message, buttons, buttonsColor, onClose, priority, width);
    }

    /// <summary>
    /// Needs at least as many prefab buttons as requested; otherwise the alert is dropped with only
    /// an error logged.
    /// </summary>
    public void show(string id, string title, string message, string[] buttons, Color[] buttonsColor, Action<string, int> onClose, bool priority, int width = 600)
    {
        if (s_instance == null)
            Start();

        if (m_buttonList.Count < buttons.Length)
        {
            DebugTool.LogError("Trying to display more buttons than we've designed!\nAdd more to the alert pop prefab.");
            return;
        }

        // With priority, the open alert is pushed to the front of the queue and the new one
        // replaces it at once; otherwise the new one waits at the back. With none open, the new
        // one shows at once and any queued alerts wait for it to close.
        if (m_isShowing)
        {
            if (priority)
            {
                m_alertQueue.Insert(0, currentAlert);
            }
            else
            {
                AlertQueue aq = new AlertQueue(id, title, message, buttons, width, buttonsColor, onClose);
                m_alertQueue.Add(aq);
                return;
            }
        }

        // Only text starting with "AP_" is treated as a localization key; other text is shown as
        // given.
        if (title.StartsWith("AP_"))
        {
            m_textTitle.text = Utils.Localize(title);
        }
        else
        {
            m_textTitle.text = title;
        }

        Vector2 size = m_window.sizeDelta;
        // Width is capped at 1000.
        size.x = Mathf.Min(1000, width);
        m_window.sizeDelta = size;

        if (message.StartsWith("AP_"))
        {
            m_textMessage.text = Utils.Localize(message);
        }
        else
        {
            m_textMessage.text = message;
        }

        m_currentId = id;
        m_onCloseAction = onClose;
        currentAlert = new AlertQueue(id, title, message, buttons, width, buttonsColor, onClose);

        for (int i = 0; i < m_buttonList.Count; ++i)
        {
            if (i < buttons.Length)
            {
                m_buttonList[i].gameObject.SetActive(true);

                if (buttons[i].StartsWith("AP_"))
                {
                    m_buttonTexts[i].text = Utils.Localize(buttons[i]).ToUpper();
                }
                else
                {
                    m_buttonTexts[i].text = buttons[i].ToUpper();
                }

                if (buttonsColor != null && i < buttonsColor.Length)
                {
                    m_buttonList[i].GetComponent<Image>().color = buttonsColor[i];
                }
            }
            else
            {
                m_buttonList[i].gameObject.SetActive(false);
            }
        }

        m_closedAt = -1;
        m_isShowing = true;
        gameObject.SetActive(true);
        EventManager.System.OnAlertPopShowing(m_currentId);

        // Rebuilt now so the window fits its new text and buttons in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_window);
    }

    /// <summary>
    /// The button was pressed on the currently shown alert and this alert should process it
    /// </summary>
    /// <param name="button">button tapped index</param>
    public void ButtonTap(int button)
    {
        ButtonTapped(m_currentId, button);
    }

    /// <summary>
    /// Hiding first lets the next queued alert appear before the callback runs; the callback is
    /// still the tapped alert's own, with this id.
    /// </summary>
    void ButtonTapped(string id, int button)
    {
        if (m_isShowing == false)
        {
            DebugTool.LogError("Button got tapped when not showing alert?");
            return;
        }

        Action<string, int> onClose = m_onCloseAction;
        Hide(id);

        if (onClose != null)
            onClose(id, button);

        EventManager.System.OnAlertPopDismissed(id, button);
    }

    //for use in things like tech, if a request comes in and there is an alert open it forces it to the back of the line
    //stops the the alert from confusing requests
    public static void Pause()
    {
        if (s_instance == null)
            return;

        s_instance.pause();
    }

    public static void Resume()
    {
        if (s_instance == null)
            return;

        s_instance.ProcessQueue();
    }

    /// <summary>
    /// Puts the current alert back at the front so Resume shows it again. With nothing open it does
    /// nothing.
    /// </summary>
    void pause()
    {
        if (m_isShowing == false)
            return;

        m_isShowing = false;
        m_closedAt = Time.time;
        gameObject.SetActive(false);
        m_alertQueue.Insert(0, currentAlert);
    }

    void InternalHide()
    {
        m_isShowing = false;
        m_closedAt = Time.time;
        gameObject.SetActive(false);

        ProcessQueue();
    }

    void ProcessQueue()
    {
        if (m_isShowing == false && m_alertQueue.Count > 0)
        {
            AlertQueue aq = m_alertQueue[0];
            m_alertQueue.RemoveAt(0);
            // Queued alerts come back with their own button colors, and with no priority.
            Show(aq.id, aq.title, aq.message, aq.buttons, aq.buttonsColor, aq.onClose, false, aq.width);
        }
    }
}
