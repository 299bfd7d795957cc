/*
 * Sets the event system's drag threshold in pixels from a screen DPI, first in Awake and again on
 * each UpdateTreshold call.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasScaler))]
public class DragTresholdFix : MonoBehaviour
{
    private CanvasScaler m_scaler;
    [SerializeField]
    private float m_referencePixelDrag = 8.0f;

	// Use this for initialization
	void Awake () {
        m_scaler = GetComponent<CanvasScaler>();
        UpdateTreshold(Screen.dpi);
	}

    public void UpdateTreshold (float screenDpi) {
        // Example: 480 dpi, 100 pixels per unit and reference 8 give 0.6, rounded to 1; a DPI of 0
        // gives 0.
        int pixelDrag = Mathf.RoundToInt(screenDpi / (m_scaler.referencePixelsPerUnit * m_referencePixelDrag));
        UnityEngine.EventSystems.EventSystem.current.pixelDragThreshold = pixelDrag;
        DebugTool.Log(pixelDrag.ToString());
    }
}
