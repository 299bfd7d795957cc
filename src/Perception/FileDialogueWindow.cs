/*
 * File picker on FloatingWindow, driven through one static instance. Show sets load or save mode,
 * the start folder and a callback, then lists that folder as FileEntry rows: a ".." row, then
 * subfolders, then files. Row clicks call FileSelect or FolderSelect, which put the name in the
 * input field and highlight the row with a matching name. DoAction then either navigates, for a
 * folder or "..", or reports the chosen path. Success calls the callback with (true, path) and
 * nulls it before closing; any close that still has a callback set ends in HandleCloseEnd, which
 * calls it with (false, empty).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.UI;

namespace Perception
{
    /// <summary>
    /// WARNING - This is a prototype and not fully tested class
    /// </summary>
    public class FileDialogueWindow : FloatingWindow
    {
        public enum Type
        {
            LoadFile = 0,
            SaveFile = 1,
        }

        /// <summary>
        /// Public because each FileEntry reads this field's text to decide whether it is the
        /// selected row.
        /// </summary>
        public InputField m_file;
        [SerializeField] RectTransform m_listHolder;
        [SerializeField] Text m_actionText, m_path;
        [SerializeField] GameObject m_prefabEntry;

        Type m_currentType = Type.LoadFile;
        Action<bool, string> m_currentAction = null;
        /// <summary>
        /// Mirrors the row objects under m_listHolder; both are cleared together whenever the list
        /// is rebuilt or the window closes.
        /// </summary>
        List<FileEntry> m_files = new List<FileEntry>();
        string m_currentPath = string.Empty;
        /// <summary>
        /// Set by FolderSelect and cleared by FileSelect and after navigation; it decides which
        /// branch DoAction takes, and typing in the field does not change it.
        /// </summary>
        bool m_folderSelected = false;

        public string CurrentPath
        {  get { return m_currentPath; } }

        /// <summary>
        /// Set in the FloatingWindow OnAwake hook and cleared in OnDestroy; the static methods do
        /// nothing without it.
        /// </summary>
        static FileDialogueWindow s_instance;
        protected override void OnAwake()
        {
            s_instance = this;
        }

        void OnDestroy()
        {
            s_instance = null;
        }

        public static bool IsShowing()
        {
            if(s_instance == null) { return false; }
            return s_instance.Showing;
        }

        public static void Show(Type type, string openAt, Action<bool, string> path)
        {
            if(s_instance == null) { return; }

            s_instance.Showing = true;
            if(!s_instance.Pinned)
            {
                s_instance.TogglePinned(true);
            }
            // A callback from a previous, unfinished Show is overwritten without being called.
            s_instance.m_currentAction = path;
            s_instance.m_currentType = type;

            if(type == Type.LoadFile)
            {
                s_instance.Title = "Load File";
            }
            else
            {
                s_instance.Title = "Save File";
            }

            s_instance.SetActionText();
            // The mode is set before listing, so every new row is set up with the current type.
            s_instance.m_currentPath = openAt;
            s_instance.ListCurrentFolder();

            s_instance.ForceAttention(true);
        }

        void SetActionText()
        {
            switch(m_currentType)
            {
                case Type.LoadFile:
                    m_actionText.text = "Load";
                    break;
                case Type.SaveFile:
                    m_actionText.text = "Save";
                    break;
            }
        }

        /// <summary>
        /// Refreshes every row's toggle against the field text; it runs after each selection change
        /// and after listing.
        /// </summary>
        public void SetCurrent()
        {
            for(int i = 0; i < m_files.Count; i++)
            {
                m_files[i].SetCurrent();
            }
        }

        public void DoAction()
        {
            if(m_folderSelected)
            {
                string previousPath = m_currentPath;

                if(m_file.text == "..")
                {
                    // Going up is allowed only when the path holds at least two separators. For
                    // example, "/home/user/docs" becomes "/home/user", while "/home" or
                    // "C:\Users", with a single separator, stays as it is.
                    if(m_currentPath.IndexOf(Path.DirectorySeparatorChar) != m_currentPath.LastIndexOf(Path.DirectorySeparatorChar))
                    {
                        m_currentPath = m_currentPath.Substring(0, m_currentPath.LastIndexOf(Path.DirectorySeparatorChar));

                        try
                        {
                            // If the path-discovery permission demand for the parent throws, the
                            // previous path is restored and the listing stays where it was.
                            FileIOPermission permission = new FileIOPermission(FileIOPermissionAccess.PathDiscovery, m_currentPath);
                            permission.Demand();
                        }
                        catch
                        {
                            m_currentPath = previousPath;
                        }
                    }
                    else
                    {
                        m_currentPath = previousPath;
                    }
                }
                else
                {
                    // The field text is joined to the current path, so it can be a listed folder
                    // or a name the user typed.
                    m_currentPath = Path.Combine(m_currentPath, m_file.text);
                }

                // ".." always triggers a relist, even when the path did not change.
                if (Directory.Exists(m_currentPath) || m_file.text == "..")
                {
                    m_file.text = string.Empty;
                    m_folderSelected = false;
                    ListCurrentFolder();
                    SetActionText();
                }
                else
                {
                    // In save mode, a folder name that does not exist is taken as the save target
                    // and reported with the already combined path.
                    if (m_currentType == Type.SaveFile)
                    {
                        if (m_currentAction != null)
                        {
                            m_currentAction(true, m_currentPath);
                        }
                        m_currentAction = null;

                        ToggleClose();
                        return;
                    }

                    // In load mode the path reverts, and the field and selection stay as they
                    // were.
                    m_currentPath = previousPath;
                    
                }
            }
            else
            {
                // File branch: the name is joined to the current folder and reported without any
                // existence check, in both modes.
                if(m_currentAction != null)
                {
                    m_currentAction(true, Path.Combine(m_currentPath, m_file.text));
                }
                m_currentAction = null;

                ToggleClose();
            }
        }

        public void DoCancel()
        {
            ToggleClose();
        }

        /// <summary>
        /// Runs as the FloatingWindow close-end hook. After a success the callback is already null,
        /// so only the rows are cleared; otherwise the caller learns that the dialog was dismissed.
        /// </summary>
        protected override void HandleCloseEnd()
        {
            for (int i = m_listHolder.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_listHolder.GetChild(i).gameObject);
            }
            m_files.Clear();

            if (m_currentAction != null)
            {
                m_currentAction(false, string.Empty);
            }
            m_currentAction = null;
        }

        public void FileSelect(string file)
        {
            m_folderSelected = false;
            m_file.text = file;
            SetActionText();
            SetCurrent();
        }

        public void FolderSelect(string folder)
        {
            m_folderSelected = true;
            m_file.text = folder;
            // A selected folder shows "Open"; FileSelect restores Load or Save through
            // SetActionText.
            m_actionText.text = "Open";
            SetCurrent();
        }

        void ListCurrentFolder()
        {
            // Alternate separators are normalized, so the separator search in DoAction sees every
            // level of the path.
            m_currentPath = m_currentPath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
            m_path.text = m_currentPath;
            
            for (int i = m_listHolder.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(m_listHolder.GetChild(i).gameObject);
            }
            m_files.Clear();

            //Add the up folder button
            GameObject prefab;
            FileEntry entry;

            //Up entry (one higher)
            prefab = GameObject.Instantiate(m_prefabEntry);
            prefab.gameObject.SetActive(true);
            prefab.transform.SetParent(m_listHolder, true);
            prefab.transform.name = "Up";
            entry = prefab.GetComponent<FileEntry>();
            // The ".." row is set up as a folder, so clicking it goes through FolderSelect and
            // then DoAction's go-up branch.
            entry.Setup(false, "..", m_currentType, this);
            m_files.Add(entry);
            
            //Include sub folders
            try
            {
                // A listing failure, such as a missing or unreadable folder, is only logged; files
                // are still attempted separately, and the ".." row remains so the user can leave.
                string[] directories = Directory.GetDirectories(m_currentPath);

                for (int i = 0; i < directories.Length; i++)
                {
                    prefab = GameObject.Instantiate(m_prefabEntry);
                    prefab.gameObject.SetActive(true);
                    prefab.transform.SetParent(m_listHolder, true);
                    // The row object is named by the full path, while its label shows only the
                    // last path component.
                    prefab.transform.name = directories[i];
                    entry = prefab.GetComponent<FileEntry>();
                    entry.Setup(false, Path.GetFileName(directories[i]), m_currentType, this);
                    m_files.Add(entry);
                }
            }
            catch
            {
                Debug.LogError(m_currentPath);
            }

            //Include files in this folder
            try
            {
                string[] files = Directory.GetFiles(m_currentPath);
                for (int i = 0; i < files.Length; i++)
                {
                    prefab = GameObject.Instantiate(m_prefabEntry);
                    prefab.gameObject.SetActive(true);
                    prefab.transform.SetParent(m_listHolder, true);
                    prefab.transform.name = files[i];
                    entry = prefab.GetComponent<FileEntry>();
                    entry.Setup(true, Path.GetFileName(files[i]), m_currentType, this);
                    m_files.Add(entry);
                }
            }
            catch
            {
                Debug.LogError(m_currentPath);
            }

            // The rows are built while the field keeps its text, so a name already in the field is
            // highlighted again if it appears in the new folder.
            SetCurrent();
        }
    }
}
