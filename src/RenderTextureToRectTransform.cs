/*
 * Sizes a render texture to the on-screen pixel area of this RectTransform and shows a preview
 * camera's output in the RawImage on the same object. UpdateRect projects the rect's world corners
 * through the main camera to screen pixels, replaces the texture with one of that size, and makes
 * it both the preview camera's target and the image's texture. Setting a camera property rebuilds
 * at once, and LateUpdate rebuilds one frame after it sees the screen size change or the texture
 * missing. The texture is made and destroyed here.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class RenderTextureToRectTransform : MonoBehaviour
{
    /// <summary>
    /// Camera used to project the rect's corners into screen pixels.
    /// </summary>
    [SerializeField] private Camera mainCamera        = null;
    [SerializeField] private Camera previewCamera     = null;
    [SerializeField] private GameObject previewCameraObject = null;
    private RectTransform myTrans;
    private RawImage      myImage;

    public Camera MainCamera
    {
        get
        {
            return mainCamera;
        }//get

        set
        {
            mainCamera = value;
            UpdateRect();
        }//set
    }//MainCamera

    public Camera PreviewCamera
    {
        get
        {
            return previewCamera;
        }//get

        set
        {
            previewCamera       = value;
            // The object is recorded along with the camera so ResetPreviewCamera treats the pair
            // as already matched.
            previewCameraObject = value != null ? value.gameObject : null;
            UpdateRect();
        }//set
    }//PreviewCamera

    public GameObject PreviewCameraObject
    {
        get
        {
            return previewCameraObject;
        }//get

        set
        {
            previewCameraObject = value;
            // Runs before UpdateRect so the camera taken from, or added to, the new object is the
            // one given the texture.
            ResetPreviewCamera();
            UpdateRect();
        }//set
    }//PreviewCameraObject

    private RenderTexture renderTexture;

    /// <summary>
    /// Screen size at the last successful rebuild, compared by LateUpdate; triggerUpdate marks a
    /// pending rebuild.
    /// </summary>
    private int  lastHeight;
    private int  lastWidth;
    private bool triggerUpdate;

    [ContextMenu("Update")]
    public void UpdateRect()
    {
        if (myTrans == null)
        {
            myTrans = GetComponent<RectTransform>();
        }

        if (myImage == null)
        {
            myImage = GetComponent<RawImage>();
        }

        if (mainCamera == null || previewCamera == null || myTrans == null || myImage == null)
        {
            return;
        }

        // Cleared so the main camera projects into screen pixels rather than into a texture it was
        // given.
        mainCamera.targetTexture = null;

        Vector3[] corners = new Vector3[4];
        myTrans.GetWorldCorners(corners);

        // The extremes over the four corners are projected, which gives a screen-space bounding
        // box even for a rotated rect; z is dropped before projection.
        Vector2 max = mainCamera.WorldToScreenPoint(new Vector2(Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x), Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y)));
        Vector2 min = mainCamera.WorldToScreenPoint(new Vector2(Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x), Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y)));

        Vector2 size = max - min;
        // A rect of one pixel or less cannot hold a texture, so the image is hidden instead; the
        // preview camera keeps its old texture, so it never draws on the screen.
        if (size.x <= 1 || size.y <= 1)
        {
            myImage.color = Color.clear;
            return;
        }

        if (renderTexture != null)
        {
            // The previous texture is destroyed before a new one is made, because this component
            // owns it.
            Destroy(renderTexture);
        }
        // The float size is truncated to whole pixels, and point filtering maps texels to pixels
        // without blending.
        renderTexture                = new RenderTexture((int)size.x, (int)size.y, 24);
        renderTexture.autoGenerateMips = false;
        renderTexture.depth            = 0;
        renderTexture.format           = RenderTextureFormat.ARGB32;
        renderTexture.filterMode       = FilterMode.Point;

        previewCamera.targetTexture  = renderTexture;
        previewCamera.depthTextureMode = DepthTextureMode.None;
        myImage.texture              = renderTexture;
        myImage.color                = Color.white;

        // Recorded only after a successful rebuild; an early return leaves triggerUpdate set, so
        // LateUpdate retries every frame until the rect is large enough and both cameras and the
        // RawImage exist.
        lastHeight    = Screen.height;
        lastWidth     = Screen.width;
        triggerUpdate = false;
    }//UpdateRect

    private void ResetPreviewCamera()
    {
        if (previewCamera == null)
        {
            // With no preview camera set, the first Camera on this object or its children is
            // taken.
            previewCamera = GetComponentInChildren<Camera>();
        }

        // Builds and configures the camera of the object given to hold one, unless the preview
        // camera already is that object's (or, with no object given, a child's).
        if (previewCameraObject == null || (previewCamera != null && previewCamera.gameObject == previewCameraObject))
        {
            return;
        }

        // Activated so the camera on it can render.
        previewCameraObject.SetActive(true);

        previewCamera = previewCameraObject.GetComponent<Camera>();
        if (previewCamera == null)
        {
            previewCamera = previewCameraObject.AddComponent<Camera>();
        }

        // These settings overwrite any camera already on the object, not only a newly added one.
        previewCamera.cullingMask         = LayerMask.GetMask("Default", "TransparentFX", "Ignore Raycast", "Water", "NotMain");
        previewCamera.orthographic        = true;
        previewCamera.orthographicSize    = 64;
        previewCamera.depth               = 1f;
        previewCamera.useOcclusionCulling = true;
        previewCamera.allowHDR            = false;
        previewCamera.allowMSAA           = false;
    } //ResetPreviewCamera

    public void Start()
    {
        UpdateRect();
    }

    private void OnDestroy()
    {
        // The texture this component made is released along with it.
        if (renderTexture != null)
        {
            Destroy(renderTexture);
        }
    } //OnDestroy

    public void LateUpdate()
    {
        // A change seen in one LateUpdate is rebuilt in the next, one frame later; a missing
        // texture counts as a change.
        if (triggerUpdate)
        {
            UpdateRect();
        } else if (lastHeight != Screen.height || lastWidth != Screen.width || renderTexture == null)
        {
            triggerUpdate = true;
        }
    } //LateUpdate
} //RenderTextureToRectTransform
