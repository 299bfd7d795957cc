/*
 * Moves a UI object to follow the pointer while it is dragged, turning screen pixels into canvas
 * units centred on the screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIDragAndDrop : MonoBehaviour, IDragHandler
{
    private CanvasScaler m_canvas;

    void OnEnable()
    {
        m_canvas = Utils.GetCanvasScalerForObject(gameObject);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (m_canvas == null)
            m_canvas = Utils.GetCanvasScalerForObject(gameObject);
        if (m_canvas == null)
            return;

        Vector3 pos = eventData.position;
        float scale = Utils.GetOutputScale(m_canvas);

        pos.x -= Screen.width * 0.5f;
        pos.y -= Screen.height * 0.5f;

        // E.g. a 1920x1080 screen, pointer (1460, 540) and scale 2 give (250, 0).
        pos.x /= scale;
        pos.y /= scale;
        pos.z = transform.position.z;

        transform.position = pos;
    }
}
