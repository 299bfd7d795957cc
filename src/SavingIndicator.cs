/*
 * Shows a spinning indicator while progress tracking is active or a save is pending, and hides it
 * otherwise, checking every frame.
 */
using UnityEngine;

// represents the activity indicator that indicates data is being saved
public class SavingIndicator : MonoBehaviour
{
    [SerializeField]
    private GameObject m_loadingIndicator;

    [SerializeField]
    private TweenRotation m_loadingTween;

    // Update is called once per frame
    public void Update()
    {
        if (ProgressTracking.IsActive())
        {
            if (m_loadingIndicator.activeInHierarchy == false)
            {
                m_loadingIndicator.SetActive(true);
            }

            // Progress tracking takes priority over a pending save. The duration grows with
            // progress; e.g. progress 0.8 gives 0.5.
            m_loadingTween.duration = ProgressTracking.GetProgress(false) * 0.5f + 0.1f;
        }
        else if (SaveController.ShouldSave())
        {
            if (m_loadingIndicator.activeInHierarchy == false)
            {
                m_loadingIndicator.SetActive(true);
            }

            m_loadingTween.duration = 2.0f;
        }
        else if (m_loadingIndicator.activeInHierarchy == true)
        {
            m_loadingIndicator.SetActive(false);
        }
    }
}
