/*
 * Places an object inside a camera's view so that its collider's bounds sit between the view's
 * left and right, and bottom and top, edges at two 0–1 fractions. The collider, transform and
 * camera are looked up on the first placement. Update repeats the placement whenever a fraction or
 * the screen size changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorColliderInCamera : MonoBehaviour
{
	Transform myTransform;
	Collider myCollider;
	Collider2D my2DCollider;

	[SerializeField]
	Camera _Camera;
	Camera myCamera;

	[Range(0,1)]
	public float
	horizontal = .5f;

	[Range(0,1)]
	public float
	vertical = .5f;

	float
	lastWidth,
	lastHeight;

	/// <summary>
	/// -1 is outside 0–1, so the first Update always places the object.
	/// </summary>
	float
	lastHorizontal = -1,
	lastVertical = -1;


	[ContextMenu("ForceStart")]
	void Start ()
	{
		UpdateSize ();
	}

	void UpdateSize ()
	{
		if (myCollider == null && my2DCollider == null)
			UpdateRef ();

		if (myCollider == null && my2DCollider == null)
		{
			DebugTool.LogError ("Couldn't find a collider!", gameObject);
			return;
		}

		Vector3
		minCamPosUnits = myCamera.ViewportToWorldPoint (Vector3.zero),
		maxCamPosUnits = myCamera.ViewportToWorldPoint (Vector3.one);

		Bounds myColliderBounds;
		if (myCollider != null)
			myColliderBounds = myCollider.bounds;
		else
			myColliderBounds = my2DCollider.bounds;

		Vector3 myPosition = myTransform.position;

		// Fraction 0 aligns the bounds' left edge with the view's left edge, and 1 aligns the
		// right edges; e.g. view -5..5, width 2, horizontal 0.25 gives -5 + 8 × 0.25 + 1 = -2.
		// Only the bounds size is used, so the result matches only when the bounds are centred on
		// the transform.
		myPosition.x = minCamPosUnits.x - (myColliderBounds.size.x - (maxCamPosUnits.x - minCamPosUnits.x)) * horizontal + myColliderBounds.size.x * .5f;
		myPosition.y = minCamPosUnits.y - (myColliderBounds.size.y - (maxCamPosUnits.y - minCamPosUnits.y)) * vertical + myColliderBounds.size.y * .5f;

		myTransform.position = myPosition;
	}

	void UpdateRef ()
	{
		myTransform = gameObject.GetComponent <Transform> ();

		// Collider OR Collider2D usage
		{
			myCollider = gameObject.GetComponent <Collider> ();
			my2DCollider = gameObject.GetComponent <Collider2D> ();
		}
		
		int LAYERMASK = 1 << gameObject.layer; // this gameObject's layermask
		Camera[] cameras = Camera.allCameras;

		// Without a set camera, the first camera whose culling mask includes this object's layer
		// is used, falling back to Camera.main; the choice is written back so later lookups reuse
		// it.
		if (_Camera == null)
		{
			// getting the camera that this gameObject is probably rendered into
			for (int i = 0; i < cameras.Length; i++)
			{
				if ((cameras [i].cullingMask & LAYERMASK) != 0)
				{
					myCamera = cameras [i];
					break;
				}
			}

			if (myCamera == null)
				myCamera = Camera.main;
		}
		else
		{
			myCamera = _Camera;
		}
		_Camera = myCamera;
	}

	void Update ()
	{
		if (myCollider == null && my2DCollider == null)
			return;

		if (lastHorizontal != horizontal || lastVertical != vertical ||
		    lastWidth != Screen.width || lastHeight != Screen.height
		    )
		{
			UpdateSize ();
			lastHorizontal = horizontal;
			lastVertical = vertical;
			lastHeight = Screen.height;
			lastWidth = Screen.width;
		}
	}
}
