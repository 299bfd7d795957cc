using UnityEngine;
#if !NOUI
using UnityEngine.UI;
#endif

/// <summary>
/// Keeps this rect sized and positioned over a rect that lives on another canvas,
/// converting between the scales of both canvases.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class CanvasToCanvasPositioner : MonoBehaviour
{
    private RectTransform m_rect;
    private RectTransform m_canvas;
    private CanvasScaler m_scaler;
    private RectTransform m_follow;
    private CanvasScaler m_followScale;
    private Vector2 m_offset = Vector2.zero;
    private Vector3[] m_corners = new Vector3[4];
    private Vector2 m_min = Vector2.zero;
    private Vector2 m_max = Vector2.zero;
    private float m_scaleConvert = 1;
    private Vector2 m_size = Vector2.zero;
    private Vector2 m_scale = Vector2.one;

    public void Setup (RectTransform follow, Vector2 offset) {
        if (m_rect == null) {
            m_rect = GetComponent<RectTransform>();
        }
        if (m_canvas == null) {
            //find canvas of this thing we're attaching to
            Canvas can = transform.GetComponentInParent<Canvas>();
            if (can != null) {
                can = can.rootCanvas;
            }
            if (can == null) {
                DebugTool.LogError("Couldn't find a canvas for us! we're not in right parent? " + transform.parent.name);
                return;
            }
            m_canvas = can.GetComponent<RectTransform>();
            m_scaler = can.GetComponent<CanvasScaler>();
        }
        if (follow == null) {
            return;
        }
        m_offset = offset;
        m_follow = follow;
        m_followScale = follow.GetComponentInParent<CanvasScaler>();
        m_rect.anchorMax = new Vector2(0.5f, 0.5f);
        m_rect.anchorMin = new Vector2(0.5f, 0.5f);
        m_rect.pivot = new Vector2(0.5f, 0.5f);
    }

    void LateUpdate () {
        if (m_rect == null || m_canvas == null || m_follow == null) {
            return;
        }
        m_scale = m_follow.lossyScale;
        m_follow.GetWorldCorners(m_corners); //world corners of that rect
        //cut down to X,Y vectors
        m_max = m_corners[0];
        m_min = m_corners[0];
        for (int i = 1; i < 4; i++) {
            if (m_max.x < m_corners[i].x) {
                m_max.x = m_corners[i].x;
            }
            if (m_min.x > m_corners[i].x) {
                m_min.x = m_corners[i].x;
            }
            if (m_max.y < m_corners[i].y) {
                m_max.y = m_corners[i].y;
            }
            if (m_min.y > m_corners[i].y) {
                m_min.y = m_corners[i].y;
            }
        }
        //yay, local points
        m_scaleConvert = Utils.GetOutputScale(m_scaler) / Utils.GetOutputScale(m_followScale);
        m_size = (m_max - m_min) * m_scaleConvert;
        m_size.x = m_size.x / m_scale.x;
        m_size.y = m_size.y / m_scale.y;
        m_rect.sizeDelta = m_size;

        m_rect.anchoredPosition = ((m_max + m_min) * 0.5f + m_offset) * m_scaleConvert;//works for anchor min/max offset 0.5,0.5, pivot 0.5,0.5
        m_rect.localScale = m_scale;
    }
}
