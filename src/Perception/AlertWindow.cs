/*
 * Modal alert built on FloatingWindow. The convenience overloads fill in preset button labels and
 * colors (Yes/No, Confirm/Cancel, Okay, or none) and a default 240 × 128 size, and all of them end
 * in the private show. show sizes the window with each axis capped at 768, activates the text
 * holder that matches the AlertType, fills or hides the button slots, and stores the close
 * callback. A tap arrives through ButtonTap, closes the window and passes the tapped button's
 * index to that callback. SetMessage rewrites the text in whichever holder the last show selected.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Perception
{
    public class AlertWindow : FloatingWindow
    {
        /// <summary>
        /// Button slots and m_buttonTexts are paired by index, so m_buttonTexts needs at least as
        /// many entries as the buttons being shown.
        /// </summary>
        [SerializeField] List<RectTransform> m_buttonList;
        [SerializeField] Text m_textFreeScroll, m_textVert, m_textCentered;
        [SerializeField] List<Text> m_buttonTexts;
        [SerializeField] RectTransform m_window;
        [SerializeField] GameObject m_holderVertScroll, m_holderFreeScroll, m_holderCentered;

        /// <summary>
        /// Replaced on every show and may be null, in which case a tap only closes the window.
        /// </summary>
        Action<int> m_onCloseAction = null;
        /// <summary>
        /// Remembers the layout chosen by the last show, so SetMessage writes to the text that is
        /// actually visible.
        /// </summary>
        AlertType m_type = AlertType.NoScroll;

        //Helpers

        public void ShowYesNo(string title, string message, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            ShowYesNo(title, message, new Vector2(240, 128), blocker, onClose, type);
        }

        public void ShowYesNo(string title, string message, Vector2 size, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            string[] buttons = new string[] { "Yes", "No" };
            Color[] colors = new[] { Color.green, Color.red };

            show(title, message, buttons, colors, onClose, type, blocker, size);
        }

        public void ShowConfirmCancel(string title, string message, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            ShowConfirmCancel(title, message, new Vector2(240, 128), blocker, onClose, type);
        }

        public void ShowConfirmCancel(string title, string message, Vector2 size, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            string[] buttons = new string[] { "Confirm", "Cancel" };
            Color[] colors = new[] { Color.green, Color.red };

            show(title, message, buttons, colors, onClose, type, blocker, size);
        }

        public void ShowAlert(string title, string message, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            ShowAlert(title, message, new Vector2(240, 128), blocker, onClose, type);
        }

        public void ShowAlert(string title, string message, Vector2 size, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            string[] buttons = new string[] { "Okay" };
            Color[] colors = new[] { Color.green };

            show(title, message, buttons, colors, onClose, type, blocker, size);
        }

        /// <summary>
        /// Passes empty label and color arrays, so every button slot is hidden and no tap can come
        /// from the window's own buttons.
        /// </summary>
        public void ShowBlocker(string title, string message, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            ShowBlocker(title, message, new Vector2(240, 128), blocker, onClose, type);
        }

        public void ShowBlocker(string title, string message, Vector2 size, bool blocker = false, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            string[] buttons = new string[] { };
            Color[] colors = new Color[] { };

            show(title, message, buttons, colors, onClose, type, blocker, size);
        }

        public void Show(string title, string message, bool blocker = false, string[] buttons = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            Show(title, message, new Vector2(240, 128), blocker, buttons, onClose, type);
        }

        /// <summary>
        /// A null label array becomes empty, and every shown button gets a white color.
        /// </summary>
        public void Show(string title, string message, Vector2 size, bool blocker = false, string[] buttons = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            if(buttons == null)
            {
                buttons = new string[0];
            }

            Color[] colors = new Color[buttons.Length];
            for(int i = 0; i < colors.Length; i++)
            {
                colors[i] = Color.white;
            }

            show(title, message, buttons, colors, onClose, type, blocker, size);
        }

        public void Show(string title, string message, bool blocker = false, string[] buttons = null, Color[] buttonsColor = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            Show(title, message, new Vector2(240, 128), blocker, buttons, buttonsColor, onClose, type);
        }

        /// <summary>
        /// A null buttons argument is turned into an empty array here, so show can read its length.
        /// </summary>
        public void Show(string title, string message, Vector2 size, bool blocker = false, string[] buttons = null, Color[] buttonsColor = null, Action<int> onClose = null, AlertType type = AlertType.NoScroll)
        {
            if (buttons == null)
            {
                buttons = new string[0];
            }

            // Here buttonsColor may be null, and show then leaves the buttons' colors as they are.
            show(title, message, buttons, buttonsColor, onClose, type, blocker, size);
        }

        void show(string title, string message, string[] buttons, Color[] buttonsColor, Action<int> onClose, AlertType type, bool blocker, Vector2 size)
        {
            // The check rejects the request before anything changes, so the previous title, text
            // and callback stay and the window is not shown.
            if (m_buttonList.Count < buttons.Length)
            {
                DebugTool.LogError("Trying to display more buttons than we've designed!\nAdd more to the alert pop prefab.");
                return;
            }

            Title = title;

            Vector2 windowSize = m_window.sizeDelta;
            // Example: a requested size of (1000, 128) becomes 768 × 128; no lower bound is
            // applied.
            windowSize.y = Mathf.Min(768, size.y);
            windowSize.x = Mathf.Min(768, size.x);
            m_window.sizeDelta = windowSize;
            
            // For the three handled types, exactly one holder ends up active.
            m_holderFreeScroll.SetActive(type == AlertType.FreeScroll);
            m_holderVertScroll.SetActive(type == AlertType.VerticalScroll);
            m_holderCentered.SetActive(type == AlertType.NoScroll);
            m_type = type;
            
            switch (type)
            {
                case AlertType.FreeScroll:
                    m_textFreeScroll.text = message;
                    break;
                case AlertType.NoScroll:
                    m_textCentered.text = message;
                    break;
                case AlertType.VerticalScroll:
                    m_textVert.text = message;
                    break;
            }

            // A new show replaces the callback of an alert that is still open, so that earlier
            // callback never fires.
            m_onCloseAction = onClose;

            for (int i = 0; i < m_buttonList.Count; i++)
            {
                if (i < buttons.Length)
                {
                    m_buttonList[i].gameObject.SetActive(true);
                    m_buttonTexts[i].text = buttons[i];
                    // If colors are null or fewer than the buttons, the extra slots keep whatever
                    // color they had from an earlier showing.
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

            Showing = true;
            CenterWindow();
            BringToFocus();

            if(blocker)
            {
                // Only a true value is ever passed, so a non-blocking show does not undo attention
                // forced by an earlier show.
                ForceAttention(true);
            }
        }

        /// <summary>
        /// Writes to the holder of the last show's type even when the window is hidden, so it can
        /// update a message that is already displayed.
        /// </summary>
        public void SetMessage(string message)
        {
            switch (m_type)
            {
                case AlertType.FreeScroll:
                    m_textFreeScroll.text = message;
                    break;
                case AlertType.NoScroll:
                    m_textCentered.text = message;
                    break;
                case AlertType.VerticalScroll:
                    m_textVert.text = message;
                    break;
            }
        }

        /// <summary>
        /// Button indexes follow the order of the labels given to show, so the callback's argument
        /// matches that array's index.
        /// </summary>
        public void ButtonTap(int button)
        {
            ButtonTapped(button);
        }

        void ButtonTapped(int button)
        {
            // Guards against double taps: the callback fires once per showing. The window closes
            // first, so the callback may open another alert on it.
            if (!Showing)
                return;

            Showing = false;

            if (m_onCloseAction != null)
            {
                m_onCloseAction(button);
            }
        }
    }
}
