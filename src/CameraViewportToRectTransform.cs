using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (RectTransform))]
[ExecuteInEditMode]
/// <summary>
/// Attaches a camera viewport (with optional padding) to a RectTransform. 
/// </summary>
public class CameraViewportToRectTransform : MonoBehaviour
{
	public delegate void voiddelegate();

	[SerializeField]
	private Camera mainCamera;
	public Camera MainCamera
	{
		get {return mainCamera;}
		set
		{
			mainCamera = value;
			UpdateRect();
		}
	}

	[SerializeField]
	private Camera cameraToControl;

	[SerializeField]
	private RectOffset padding;

	[SerializeField]
	private CanvasScaler uiScaler;
	public CanvasScaler UIScaler
	{
		get{return uiScaler;}
		set
		{
			uiScaler = value;
			UpdateRect();
		}
	}

	private RectTransform myTrans;

	public voiddelegate ScreenSizeUpdated;

	/// <summary>
	/// Gets or sets the left padding value.
	/// </summary>
	/// <value>The smallest horizontal dimension for the camera view.</value>
	public int PaddingLeft
	{
		get {return padding.left;}
		set
		{
			padding.left = value;
			UpdateRect();
		}
	}
	/// <summary>
	/// Gets or sets the right padding value.
	/// </summary>
	/// <value>The largest Horizontal dimension for the camera view.</value>
	public int PaddingRight
	{
		get {return padding.right;}
		set
		{
			padding.right = value;
			UpdateRect();
		}
	}
	/// <summary>
	/// Gets or sets the top padding value.
	/// </summary>
	/// <value>The highest vertical dimension for the camera view.</value>
	public int PaddingTop
	{
		get{return padding.top;}
		set
		{
			padding.top = value;
			UpdateRect();
		}
	}
	/// <summary>
	/// Gets or sets the bottom padding value.
	/// </summary>
	/// <value>The lowest vertical for the camera view.</value>
	public int PaddingBottom
	{
		get{return padding.bottom;}
		set
		{
			padding.bottom = value;
			UpdateRect();
		}
	}

	[SerializeField]
	private float heightScaleFor = 720f;
	public float HeightScaleFor
	{
		get {return heightScaleFor;}
		set
		{
			heightScaleFor = value;
			UpdateRect();
		}
	}

	[SerializeField]
	private float aspectRatio = 1.33333334f;
	public float AspectRatio
	{
		get
		{
			// A stored aspect of zero means "no fixed aspect", so the controlled camera's own
			// aspect is reported instead.
			if (Mathf.Approximately(aspectRatio, 0) && cameraToControl != null)
			{
				return cameraToControl.aspect;
			}

			return aspectRatio;
		}
		set
		{
			aspectRatio = value;
			UpdateRect();
		}
	}

	public void SetAspectRatio(int width, int height)
	{
		// Integer division would truncate, hence the float cast; e.g. 16 and 9 give 1.777.
		aspectRatio = width / (float)height;
		UpdateRect();
	}

	public int ScreenWidth
	{
		get
		{
			float screenAspect = Screen.width / (float)Screen.height;
			return Mathf.CeilToInt(screenAspect * mainCamera.orthographicSize * 2);
		}
	}
	public int ScreenHeight { get { return Mathf.CeilToInt(mainCamera.orthographicSize * 2); } }
	public float ScreenAspect { get { return mainCamera.aspect; } }
	public int PreviewWidth
	{
		get
		{
			float screenAspect = Screen.width / (float)Screen.height;
			return Mathf.CeilToInt(screenAspect * mainCamera.orthographicSize * 2 * cameraToControl.rect.width);
		}
	}
	public int PreviewHeight { get { return Mathf.CeilToInt(mainCamera.orthographicSize * 2 * cameraToControl.rect.height); } }

	private int lastHeight = 0;
	private int lastWidth = 0;

	[ContextMenu ("Update")]
	public void UpdateRect()
	{
		if (myTrans == null)
		{
			myTrans = GetComponent<RectTransform>();
		}

		// The rect cannot be computed without both cameras and the RectTransform, so the call does
		// nothing until they are assigned.
		if (mainCamera == null || cameraToControl == null || myTrans == null)
		{
			return;
		}

		//Calculate relative size
		float orthoSize = mainCamera.pixelHeight * 0.5f / mainCamera.orthographicSize;

		//Find our control's bounds
		Vector3[] corners = new Vector3[4];
		myTrans.GetWorldCorners(corners);
		// The panel may be rotated or flipped, so the min and max of all four corners give its
		// screen-aligned bounds.
		Vector3 maxVertexWorldPosition = new Vector2(Mathf.Max(corners[0].x, corners[1].x, corners[2].x, corners[3].x), Mathf.Max(corners[0].y, corners[1].y, corners[2].y, corners[3].y));
		Vector3 minVertexWorldPosition = new Vector2(Mathf.Min(corners[0].x, corners[1].x, corners[2].x, corners[3].x), Mathf.Min(corners[0].y, corners[1].y, corners[2].y, corners[3].y));
		Vector2 maxPixelCoord = mainCamera.WorldToScreenPoint(maxVertexWorldPosition);
		Vector2 minPixelCoord = mainCamera.WorldToScreenPoint(minVertexWorldPosition);

		//Convert our control's attributes
		float x = minPixelCoord.x + padding.left;
		// This reduces to minPixelCoord.y plus bottom padding; pixelRect y counts from the bottom.
		float y = maxPixelCoord.y - (maxPixelCoord.y - minPixelCoord.y)  + padding.bottom;
		float width = maxPixelCoord.x - minPixelCoord.x - padding.horizontal;
		float height = maxPixelCoord.y - minPixelCoord.y - padding.vertical;
		float aspect = width / height;
		Rect newRect;

		// The UI scale follows the final rect height; e.g. a 1080 pixel tall view with
		// heightScaleFor 720 gives scaleFactor 1.5.
		if (Mathf.Approximately(aspectRatio, 0))
		{
			// Undefined aspect ratio means we don't care, just take the whole display without any regard to
			// keeping the gamespace to an even aspect.
			newRect = new Rect(x, y, width, height);

			if (uiScaler != null)
			{
				uiScaler.scaleFactor = height / heightScaleFor;
			}
		}
		else if (aspect < aspectRatio)
		{
			float calculatedHeight = width * (1f / aspectRatio);
			// Works out to y plus half the unused height.
			float calculatedY = y + (height - (calculatedHeight + height) * 0.5f);

			newRect = new Rect(x, calculatedY, width, calculatedHeight);

			if (uiScaler != null)
			{
				uiScaler.scaleFactor = calculatedHeight / heightScaleFor;
			}
		}
		else
		{
			float calculatedWidth = height * aspectRatio;
			// Works out to x plus half the unused width.
			float calculatedX = x + (width - (calculatedWidth + width) * 0.5f);

			newRect = new Rect(calculatedX, y, calculatedWidth, height);

			if (uiScaler != null)
			{
				uiScaler.scaleFactor = height / heightScaleFor;
			}
		}

		cameraToControl.pixelRect = newRect;

		// Remembered so Update only recomputes when the screen size changes.
		lastHeight = Screen.height;
		lastWidth = Screen.width;

		// Listeners hear of every recompute, including those caused by setters, not only screen
		// size changes.
		if (ScreenSizeUpdated != null)
		{
			ScreenSizeUpdated();
		}
	}

	// Use this for initialization
	public void Start ()
	{
		UpdateRect();
	}

    public void Update()
    {
        // Update rect when our screen changes
        if (lastHeight != Screen.height || lastWidth != Screen.width)
        {
            UpdateRect();
        }
    }
}
