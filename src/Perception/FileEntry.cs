/*
 * One row of the file dialog. Setup stores its label, mode, folder flag and owning window and
 * picks the icon. SetCurrent turns the row's toggle on only when its label equals the window's
 * input text. A click selects the row through the window, or, for a row already selected, runs the
 * window's action.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Perception
{
    public class FileEntry : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] Image m_icon;
        [SerializeField] Text m_text;
        [SerializeField] Sprite m_folder, m_file;
        [SerializeField] Toggle m_toggle;

        /// <summary>
        /// Stored as the inverse of Setup's file argument.
        /// </summary>
        bool m_isFolder = false;
        FileDialogueWindow.Type m_type;
        FileDialogueWindow m_parent;

        public void Setup(bool file, string text, FileDialogueWindow.Type type, FileDialogueWindow window)
        {
            m_parent = window;
            m_text.text = text;
            m_type = type;
            m_isFolder = !file;
            if(file)
            {
                m_icon.sprite = m_file;
            }
            else
            {
                m_icon.sprite = m_folder;
            }
        }

        public void SetCurrent()
        {
            // Matching compares plain labels, so a file and a folder with the same name are both
            // highlighted.
            if(m_parent.m_file.text == m_text.text)
            {
                m_toggle.isOn = true;
            }
            else
            {
                m_toggle.isOn = false;
            }
        }

        public void OnPointerClick(PointerEventData data)
        {
            // Clicks that arrive before Setup has assigned a window are ignored.
            if(m_parent != null) {
                // A second click on the entry that is already selected runs the dialog action: in
                // load mode always, in save mode only on a folder, which it opens.
                if(m_parent.m_file.text == m_text.text) {
                    //If we select the file again, load it
                    if(m_type == FileDialogueWindow.Type.LoadFile || m_isFolder)
                    {
                        m_parent.DoAction();
                        return;
                    }
                }

                if(m_isFolder)
                {
                    // FolderSelect sets the window's folder flag, so the next DoAction navigates
                    // instead of reporting a path.
                    m_parent.FolderSelect(m_text.text);
                }
                else {
                    m_parent.FileSelect(m_text.text);
                }

            }
        }

    }
}
