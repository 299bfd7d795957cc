/*
 * Positions and scales the SpriteRenderer so its sprite fills a region of an orthographic camera's
 * view, inset by fractional borders, and it also runs in edit mode. UpdateRef picks the camera,
 * UpdateSize computes the placement, and Update reruns UpdateSize whenever the camera rect, screen
 * size, borders, sprite or mode differ from the values cached at the last run.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent (typeof(SpriteRenderer))]
public class FitSpriteInCameraRect : MonoBehaviour
{
	/// <summary>
	/// width and height fit that axis, fit keeps the whole sprite inside the region, cover fills it
	/// while one axis overflows, and coverWithoutAspect stretches each axis on its own.
	/// </summary>
	public enum ScaleMode : int {width = 0, height, fit, cover, coverWithoutAspect};
    public ScaleMode scaleMode = ScaleMode.fit;

	/// <summary>
	/// Fractions of the view; if left plus right or top plus bottom reaches 1, the region's size
	/// becomes zero or negative.
	/// </summary>
	[Range (0,1)] public float borderLeft = 0f;
	[Range (0,1)] public float borderRight = 0f;
	[Range (0,1)] public float borderTop = 0f;
	[Range (0,1)] public float borderBottom = 0f;

	private Transform myTransform;
	private SpriteRenderer mySprite;

    [SerializeField]
    private Camera _Camera;
    private Camera myCamera;

	/// <summary>
	/// Starts at impossible values, so the first Update sees a change and calls UpdateSize.
	/// </summary>
	private Rect lastCameraRect = new Rect(-1, -1, -1, -1);
	private int lastWidth = -1;
	private int lastHeight = -1;
	private float lastBorderLeft = -1;
	private float lastBorderRight = -1;
	private float lastBorderTop = -1;
	private float lastBorderBottom = -1;
	private Sprite lastSprite;
	private ScaleMode lastMode = ScaleMode.cover;

	void UpdateSize()
	{
		if (mySprite == null)
		{
			UpdateRef();
		}

		if(mySprite == null)
		{
			DebugTool.LogError("Couldn't find a sprite!", gameObject);
			return;
		}

		if (mySprite.sprite == null)
		{
			return;
		}

		float aspect = mySprite.sprite.rect.size.x / mySprite.sprite.rect.size.y;

        float screenWidthUnits = myCamera.orthographicSize * 2 * myCamera.aspect;
		float screenHeightUnits = myCamera.orthographicSize * 2;

		float resizedSpriteScreenWidth = (1f - borderLeft - borderRight) * screenWidthUnits;
		float resizedSpriteScreenHeight = (1f - borderTop - borderBottom) * screenHeightUnits;

		// Centre of the inset region in world space; with orthographicSize 5 and aspect 2 the view
		// is 20 by 10, and borderLeft 0.2 with borderRight 0 gives width 16 and x = 4 + 8 - 10 = 2
		// plus the camera's x.
		float spritePosRelativeScreenX = (screenWidthUnits * borderLeft + resizedSpriteScreenWidth * 0.5f) - (screenWidthUnits * 0.5f) + myCamera.transform.position.x;
		float spritePosRelativeScreenY = (screenHeightUnits * borderBottom + resizedSpriteScreenHeight * 0.5f) - (screenHeightUnits * 0.5f) + myCamera.transform.position.y;

		bool useWidth = false;

		if (scaleMode == ScaleMode.width)
		{
			useWidth = true;
		}
		else if (scaleMode == ScaleMode.height)
		{
			useWidth = false;
		}
		else
		{
			// True when the sprite's aspect is smaller than the region's, and the XOR with fit
			// then picks height for fit and width for cover; otherwise it picks the reverse.
			bool spriteIsWider = aspect < resizedSpriteScreenWidth / resizedSpriteScreenHeight;
			bool wantToFit = scaleMode == ScaleMode.fit;

			useWidth = spriteIsWider ^ wantToFit;
		}

		// Sprite size in world units at scale 1, which the scale factors divide by.
		Vector2 spriteSize = mySprite.sprite.rect.size / mySprite.sprite.pixelsPerUnit;

		Vector3 scale = myTransform.localScale;
		Vector3 newPos = myTransform.position;

		newPos.x = spritePosRelativeScreenX;
		newPos.y = spritePosRelativeScreenY;

		// Only x and y change, so the sprite keeps its z depth.
		myTransform.position = newPos;

		if (scaleMode == ScaleMode.coverWithoutAspect)
		{
			scale.x = resizedSpriteScreenWidth / spriteSize.x; //would break aspect
			scale.y = resizedSpriteScreenHeight / spriteSize.y;
		}
		else if (useWidth)
		{
			// Derives height from the width so the sprite keeps its aspect.
			float newH = resizedSpriteScreenWidth * (1f / aspect);
			scale.x = resizedSpriteScreenWidth / spriteSize.x;
			scale.y = newH / spriteSize.y;
		}
		else
		{
			float newW = resizedSpriteScreenHeight * aspect;
			scale.x = newW / spriteSize.x;
			scale.y = resizedSpriteScreenHeight / spriteSize.y;
		}

		myTransform.localScale = scale;
	}

	[ContextMenu("ForceStart")]
	void Start()
	{
		UpdateSize();
	}

	void UpdateRef()
	{
        myTransform = gameObject.GetComponent<Transform>();
		mySprite = gameObject.GetComponent<SpriteRenderer>();

		// Bitmask of this object's layer, tested against each camera's culling mask.
		int MY_LAYER = 1 << gameObject.layer;
		Camera[] cameras = Camera.allCameras;

        if (_Camera == null)
        {
            for (int i = 0; i < cameras.Length; i++)
            {
                if ((cameras[i].cullingMask & MY_LAYER) != 0)
                {
                    myCamera = cameras[i];
                    break;
                }
            }

            if (myCamera == null)
            {
                myCamera = Camera.main;
            }
        }
        else
        {
            myCamera = _Camera;
        }
        // Stores the chosen camera back so later calls reuse it instead of searching again.
        _Camera = myCamera;
    }

	void Update()
	{
        // mySprite is set only by UpdateRef, so nothing is tracked until Start has run.
        if (mySprite == null)
        {
            return;
        }

        if (myCamera.rect != lastCameraRect
            || Screen.width != lastWidth
            || Screen.height != lastHeight
            || borderLeft != lastBorderLeft
            || borderRight != lastBorderRight
            || borderTop != lastBorderTop
            || borderBottom != lastBorderBottom
            || (mySprite.sprite != lastSprite)
            || lastMode != scaleMode)
		{
			UpdateSize();

            lastCameraRect = myCamera.rect;
            lastWidth = Screen.width;
            lastHeight = Screen.height;
            lastBorderLeft = borderLeft;
            lastBorderRight = borderRight;
            lastBorderTop = borderTop;
            lastBorderBottom = borderBottom;
            lastSprite = mySprite.sprite;
            lastMode = scaleMode;
		}
	}
}
