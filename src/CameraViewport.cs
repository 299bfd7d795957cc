/*
 * Sizes a second camera's pixel rectangle to the main orthographic camera's screen area minus
 * margins given in world units. It then letterboxes that area to a target aspect ratio and scales
 * a CanvasScaler to the resulting height. Every property setter and SetAspectRatio recompute
 * immediately. Update recomputes when the screen size differs from the last successful pass, and
 * ScreenSizeUpdated fires after each pass.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

[ExecuteInEditMode]
public class CameraViewport : MonoBehaviour
{
    public delegate void voiddelegate();

    [SerializeField]
    private Camera mainCamera;
    [SerializeField]
    private Camera cameraToControl;

    [SerializeField]
    private int viewportLeftMax;
    [SerializeField]
    private int viewportRightMax;
    [SerializeField]
    private int viewportTopMax;
    [SerializeField]
    private int viewportBottomMax;

    [SerializeField]
    private float heightScaleFor = 720;
    [SerializeField]
    private CanvasScaler uiScaler;

    [SerializeField]
    private float aspectRatio = 4f/3f;

    public voiddelegate ScreenSizeUpdated;

    private int lastHeight;
    private int lastWidth;

    public Camera MainCamera
    {
        get
        {
            return mainCamera;
        }

        set
        {
            mainCamera = value;
            UpdateSize();
        }
    }

    public CanvasScaler UIScaler
    {
        get
        {
            return uiScaler;
        }

        set
        {
            uiScaler = value;
            UpdateSize();
        }
    }

    public int ViewportLeftMax
    {
        get
        {
            return viewportLeftMax;
        }

        set
        {
            viewportLeftMax = value;
            UpdateSize();
        }
    }
    public int ViewportRightMax
    {
        get
        {
            return viewportRightMax;
        }

        set
        {
            viewportRightMax = value;
            UpdateSize();
        }
    }
    public int ViewportTopMax
    {
        get
        {
            return viewportTopMax;
        }

        set
        {
            viewportTopMax = value;
            UpdateSize();
        }
    }
    public int ViewportBottomMax
    {
        get
        {
            return viewportBottomMax;
        }

        set
        {
            viewportBottomMax = value;
            UpdateSize();
        }
    }


    public int ScreenWidth
    {
        get
        {
            // This is the world-unit width of the main camera's view, rounded up; the height is
            // twice the orthographic size.
            float scaleX = (float)Screen.width / Screen.height;
            return Mathf.CeilToInt(scaleX * mainCamera.orthographicSize * 2);
        }
    }

    public int ScreenHeight
    {
        get
        {
            return Mathf.CeilToInt(mainCamera.orthographicSize * 2);
        }
    }
    public float ScreenAspect
    {
        get
        {
            return mainCamera.aspect;
        }
    }

    public int PreviewWidth
    {
        get
        {
            float scaleX = (float)Screen.width / Screen.height;
            // rect is the controlled camera's normalised viewport, so this scales the full-screen
            // world width by its fraction.
            return Mathf.CeilToInt(scaleX * mainCamera.orthographicSize * 2 * cameraToControl.rect.width);
        }
    }

    public int PreviewHeight
    {
        get
        {
            return Mathf.CeilToInt(mainCamera.orthographicSize * 2 * cameraToControl.rect.height);
        }
    }
    public float PreviewAspect
    {
        get
        {
            return aspectRatio;
        }
    }

    /// <summary>
    /// can use to set the ratio to something else besides 4:3 (1.33333)
    /// </summary>
    /// <param name="width">desired width</param>
    /// <param name="height">desired height</param>
    public void SetAspectRatio(int width, int height)
    {
        // A width of 0 gives a ratio of 0, which switches letterboxing off.
        aspectRatio = (float)width / height;
        UpdateSize();
    }

    void UpdateSize()
    {
        if (mainCamera == null || cameraToControl == null)
        {
            return;
        }

        // This is pixels per world unit: e.g. 720 px high with orthographic size 5 gives 72, so
        // margins in world units become pixels.
        float ratio = (Screen.height * 0.5f / mainCamera.orthographicSize);
        float viewX = (viewportLeftMax) * ratio;
        // This is the top edge of the area in pixels, counted up from the screen bottom as
        // pixelRect expects.
        float viewY = (ScreenHeight - viewportTopMax) * ratio;

        float viewWidth = (ScreenWidth - (viewportLeftMax + viewportRightMax)) * ratio;
        float viewHeight = (ScreenHeight - (viewportTopMax + viewportBottomMax)) * ratio;
        float realAspect = viewWidth / viewHeight;

        Rect viewRect;
        // A ratio of 0 uses the whole inset area with no letterboxing.
        if (Mathf.Approximately(aspectRatio, 0))
        {
            viewRect = new Rect(viewX, viewY - viewHeight, viewWidth, viewHeight);

            // UI authored for heightScaleFor pixels scales with the area height, e.g. 576 / 720 =
            // 0.8.
            if (uiScaler != null)
                uiScaler.scaleFactor = viewHeight / heightScaleFor;
        }
        else if (realAspect < aspectRatio)
        {
            // The area is narrower than the target, so the width is kept and a shorter height is
            // centred vertically: bottom = top - viewHeight/2 - fittingHeight/2.
            float fittingHeight = viewWidth * (1.0f / aspectRatio);
            float newOffsetY = viewY - (fittingHeight + viewHeight) * 0.5f;
            viewRect = new Rect(viewX, newOffsetY, viewWidth, fittingHeight);

            if (uiScaler != null)
                uiScaler.scaleFactor = fittingHeight / heightScaleFor;
        }
        else
        {
            // The area is wider than the target, so the height is kept and a narrower width is
            // centred. E.g. a 1280x720 screen with size 5 and margins of 1 gives a 1152x576 area
            // at x 72; 4:3 gives width 768 and x = 72 + (1152 - 960) = 264.
            float fittingWidth = viewHeight * aspectRatio;
            float newOffsetX = viewX + (viewWidth - (fittingWidth + viewWidth) * 0.5f);
            viewRect = new Rect(newOffsetX, viewY - viewHeight, fittingWidth, viewHeight);

            if (uiScaler != null)
                uiScaler.scaleFactor = viewHeight / heightScaleFor;
        }
        cameraToControl.pixelRect = viewRect;

        // These are recorded only after a successful pass, so Update keeps retrying each frame
        // while either camera is missing.
        lastHeight = Screen.height;
        lastWidth = Screen.width;
        if (ScreenSizeUpdated != null)
            ScreenSizeUpdated();
    }

    void Start()
    {
        UpdateSize();
    }

    // Update is called once per frame
    void Update()
    {
        if (lastHeight != Screen.height || lastWidth != Screen.width)
        {
            UpdateSize();
        }
    }
}
