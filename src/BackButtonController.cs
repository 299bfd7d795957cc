/*
 * Routes the Escape key to the most recently registered back-button handler, using a stack kept by
 * a single persistent instance. Register pushes a handler and Unregister removes its last
 * occurrence; both are ignored when no instance exists. Presses are dropped while a scene load,
 * transition, alert or tutorial is active, and repeats within half a second are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonController : MonoBehaviour
{
    private static BackButtonController s_instance = null;

    private float lastPressed = -1;

    private List<IBackButtonHandler> m_queue = new List<IBackButtonHandler>();

    public static bool Exists()
    {
        return s_instance != null;
    }

    private void Awake()
    {
        s_instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        s_instance = null;
    }

    public static void Register( IBackButtonHandler handler )
    {
        if (s_instance == null)
            return;

        s_instance.m_queue.Add(handler);
    }

    public static void Unregister( IBackButtonHandler handler )
    {
        if (s_instance == null)
            return;

        int index = s_instance.m_queue.LastIndexOf(handler);
        if (index >= 0)
        {
            s_instance.m_queue.RemoveAt(index);
        }
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (SceneLoadControl.IsActive() || TransitionScreen.IsActive() || AlertPop.IsShowing() || Tutorial.TutorialController.AnyTutorialActive())
                return;

            // -1 marks that no press has happened yet, so the first press is never throttled.
            if (lastPressed == -1 || Time.time - lastPressed >= 0.5f)
            {
                lastPressed = Time.time;
                DoBackAction();
            }
        }
    }

    private void DoBackAction()
    {
        if (m_queue.Count > 0)
        {
            m_queue[m_queue.Count - 1].DoBackAction();
        }
    }
}
