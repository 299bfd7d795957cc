using UnityEngine;

/// <summary>
/// behaviour to clamp a camera to hard boundaries.
/// basically just take the edges of the camera and clamp so that we're still visible.
/// </summary>
public class CameraClamp : MonoBehaviour
{
    [SerializeField]
    private Camera m_camera;
    [SerializeField]
    private Rect m_bound;

    void LateUpdate()
    {
        if (m_camera == null)
        {
            m_camera = GetComponentInChildren<Camera>();
        }
        if (m_camera == null)
            return;

        Vector3 pos = transform.position;
        // Half extents of an orthographic view: half height is orthographicSize, half width is
        // that times aspect.
        Vector2 viewPort = new Vector2(m_camera.orthographicSize * m_camera.aspect, m_camera.orthographicSize);

        // Bounds are narrowed by those extents so the view edges stay inside the rectangle; if the
        // view is larger than the bound, Clamp yields the maximum.
        pos.x = Mathf.Clamp(pos.x, m_bound.min.x + viewPort.x, m_bound.max.x - viewPort.x);
        pos.y = Mathf.Clamp(pos.y, m_bound.min.y + viewPort.y, m_bound.max.y - viewPort.y);

        // The clamped position goes to the camera, leaving this transform unclamped.
        m_camera.transform.position = pos;
    }
}
