/*
 * Moves and stretches this object's mesh to fill an orthographic camera's view, minus a fraction
 * of the view on each side. Start picks the camera: the serialized one, else the first camera
 * whose culling mask includes this object's layer, else Camera.main. Update refits whenever the
 * camera rect, the screen size or a border value changes, in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScaleMeshInCameraRect : MonoBehaviour
{
    /// <summary>
    /// Fractions of the view left empty on each side; left plus right, and top plus bottom, are
    /// taken away from the mesh's width and height.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float borderLeft   = 0;

    [Range(0.0f, 1.0f)]
    public float borderRight  = 0;

    [Range(0.0f, 1.0f)]
    public float borderTop    = 0;

    [Range(0.0f, 1.0f)]
    public float borderBottom = 0;

    private Transform myTransform;
    private Mesh      myMesh;
    private Rect      lastCameraRect = new Rect(-1,-1,-1,-1);
    private int       lastWidth      = -1;
    private int       lastHeight     = -1;
    private float     lastBorderLeft = -1;
    private float     lastBorderRight = -1;
    private float     lastBorderTop = -1;
    private float     lastBorderBottom = -1;

    [SerializeField] private Camera _Camera;
    private Camera                  myCamera;

    private void UpdateSize()
    {
        // orthographicSize is half the view height: with size 5 and aspect 16/9, the view is 10 by
        // about 17.78 world units.
        float cameraWidth      = myCamera.orthographicSize * 2 * myCamera.aspect; // Width of the camera in worldunits
        float cameraHeight      = myCamera.orthographicSize * 2; // Height of the camera in worldunits

        float newWidth         = (1.0f - borderLeft - borderRight) * cameraWidth; //New mesh width in world units
        float newHeight         = (1.0f - borderTop - borderBottom) * cameraHeight; //New mesh height in world units

        // Offset from the camera centre to the middle of the bordered area: with width 17.78 and
        // left and right borders of 0.1, the mesh is 14.22 wide and posX = 1.78 + 7.11 - 8.89 = 0,
        // centred on the camera.
        float posX             = cameraWidth * borderLeft + newWidth * 0.5f - cameraWidth * 0.5f + myCamera.transform.position.x; // Mesh X position.
        float posY             = cameraHeight * borderBottom + newHeight * 0.5f - cameraHeight * 0.5f + myCamera.transform.position.y; // Mesh Y position.

        Vector3 meshSize       = myMesh.bounds.size;
        Vector3 newMeshLocalScale = myTransform.localScale;
        Vector3 newMeshPos = myTransform.position;

        newMeshPos.x = posX;
        newMeshPos.y = posY;
        myTransform.position = newMeshPos;

        // Scale is target size divided by the mesh's own bounds, with the mesh's local z extent
        // taken as its height; only the x and z scale and the x and y position change.
        newMeshLocalScale.x = newWidth / meshSize.x;
        newMeshLocalScale.z = newHeight / meshSize.z;
        myTransform.localScale = newMeshLocalScale;
    }

    [ContextMenu("ForceStart")]
    void Start()
    {
        myTransform                = gameObject.GetComponent<Transform>();
        myMesh                     = gameObject.GetComponent<MeshFilter>().sharedMesh;

        // Bit for this object's layer, tested against each camera's culling mask to find a camera
        // that renders it.
        int ourLayer               = (1 << gameObject.layer);
        Camera[] allCameras        = Camera.allCameras;

        if (_Camera == null)
        {
            for (int i = 0; i < allCameras.Length; i++)
            {
                if ((allCameras[i].cullingMask & ourLayer) != 0)
                {
                    myCamera = allCameras[i];
                    break;
                }
            }

            if (myCamera == null)
            {
                myCamera = Camera.main;
            }
        } else
        {
            myCamera = _Camera;
        }

        // Written back so the chosen camera shows in the inspector and is kept when Start runs
        // again from the context menu.
        _Camera = myCamera;
        UpdateSize();
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing can be fitted until Start has found the mesh.
        if (myMesh == null)
        {
            return;
        }

        // The stored values start at -1, so the first Update always refits and records what it
        // saw.
        if (myCamera.rect != lastCameraRect || Screen.width != lastWidth || Screen.height != lastHeight ||
            borderLeft   != lastBorderLeft || borderRight != lastBorderRight ||
            borderTop    != lastBorderTop || borderBottom != lastBorderBottom)
        {
            UpdateSize();
            lastCameraRect = myCamera.rect;
            lastWidth      = Screen.width;
            lastHeight     = Screen.height;
            lastBorderLeft = borderLeft;
            lastBorderRight = borderRight;
            lastBorderTop = borderTop;
            lastBorderBottom = borderBottom;
        }
    } //Update
}//class
