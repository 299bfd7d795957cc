/*
 * Keeps a UI element positioned over a world object. Setup caches the element's RectTransform, its
 * parent canvas, and the target's camera and canvas scaler. Each LateUpdate then projects the
 * target plus offset to the screen, measures it from the screen centre, and divides by the canvas
 * output scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class WorldToCanvasPositioner : MonoBehaviour
{
    RectTransform myRect;
    RectTransform myCanvas;

    GameObject follow;
    Camera followCamera;
    Vector3 offset = Vector3.zero;
    CanvasScaler canvasScaler;

    float lastSize = 0;
    Vector3 lastFollow = Vector3.zero;
    int lastWidth = 0;
    int lastHeight = 0;

	public void Setup(GameObject follow, Vector3 offset)
	{
        if (myRect == null)
        {
            myRect = GetComponent<RectTransform>();
        }

        if (myCanvas == null)
        {
            Canvas canvas = transform.GetComponentInParent<Canvas>();
            if (canvas == null)
            {
                Debug.LogError("Couldn't find a canvas for us! we're not in right parent? " + transform.parent.name);
                return;
            }
            myCanvas = canvas.GetComponent<RectTransform>();
        }

        // With a null target, Setup still caches the rect and canvas but leaves any previous
        // target and offset in place.
        if (follow == null)
        {
            return;
        }

        this.follow = follow;
        this.offset = offset;
        this.followCamera = Utils.GetCameraForObject(follow);
        this.canvasScaler = Utils.GetCanvasScalerForObject(this.gameObject);
	}

    Vector3 screenPos;
    float scale;

    /// <summary>
    /// LateUpdate runs after Update, so the projection uses this frame's target and camera
    /// positions.
    /// </summary>
    void LateUpdate()
    {
        if (myRect == null || myCanvas == null || follow == null)
        {
            return;
        }

        lastSize = followCamera.orthographicSize;
        lastFollow = follow.transform.position + offset - followCamera.transform.position;
        lastWidth = Screen.width;
        lastHeight = Screen.height;

        screenPos = followCamera.WorldToScreenPoint(follow.transform.position + offset);
        scale = Utils.GetOutputScale(canvasScaler);

        // For example, with width 1920, x 1200 and scale 2, the result is (1200 - 960) / 2 = 120.
        screenPos.x = (screenPos.x - (Screen.width*0.5f))/scale;
        screenPos.y = (screenPos.y - (Screen.height*0.5f)) / scale;
        screenPos.z = myCanvas.position.z;

        myRect.position = screenPos;
    }
}
