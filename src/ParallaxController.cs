/*
 * Computes depth-based parallax shifts relative to the camera and uses them to drive the sky and
 * ocean materials. Awake collects every ParallaxObject below this transform and links each back
 * here so it can request its own offset. Each frame, Update feeds the horizontal shift at two
 * fixed depths just below centerDepth's z into the sky and ocean. It also advances a looping ocean
 * animation phase.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParallaxController : MonoBehaviour {

    [SerializeField]
    private SkyMaterialSet skyController;

    [SerializeField]
    private SkyMaterialSet oceanController;

    [SerializeField]
    private Transform camera;

    [SerializeField]
    private Transform centerDepth;

    [SerializeField]
    private float horizontalPerspective = 1f;

    [SerializeField]
    private float verticalPerspective = 1f;

    private List<ParallaxObject> objects = new List<ParallaxObject> ();

    private float oceanAnim;

    void Awake () {
        objects = new List<ParallaxObject> ();
		ParallaxObject[] children = this.transform.GetComponentsInChildren<ParallaxObject> ();
		this.objects.AddRange (children);
		for (int i = 0; i < children.Length; i++) {
			children [i].SetController(this);
		}
	}

	void Update () {
        skyController.HorizontalOffset = GetPerspectiveOffsets (centerDepth.position + new Vector3 (0f, 0f, -0.0225f)).x;

        float secondary = GetPerspectiveOffsets (centerDepth.position + new Vector3 (0f, 0f, -0.03f)).x;
        // Adds a small fast wobble: the sine runs 20 full cycles while oceanAnim goes from 0 to 1,
        // with an amplitude of 0.01.
        float skewA = Mathf.Sin (oceanAnim* 40f * Mathf.PI) * 0.01f;

        oceanController.WaveOffset = oceanAnim * Mathf.PI * 2f;
        oceanController.HorizontalOffset = oceanAnim + skewA + secondary;
        oceanController.HorizontalSkew = -secondary * 0.5f + skewA * 2f + -0.75f;
        // At 0.005 per second the phase wraps from 1 back to 0 about every 200 seconds, so
        // WaveOffset cycles once through 2π.
        oceanAnim += Time.deltaTime * 0.005f;
        if (oceanAnim >= 1f) {
            oceanAnim -= 1f;
        }
        oceanController.UpdateMaterial ();

        skyController.UpdateMaterial ();
	}

	public Vector3 GetPerspective(Vector3 original) {
		Vector3 vec = Vector2.zero;

        // The shift grows with both the on-axis distance from the camera and the z difference from
        // centerDepth, so points at centerDepth's z don't move. Example: x 5 right of the camera,
        // z 2 beyond centerDepth and horizontalPerspective 0.5 give h = 5 * (2 * 0.5) = 5, moving
        // x to 10.
        float h = (original.x - camera.position.x) * ((original.z - centerDepth.position.z) * horizontalPerspective);
        float v = (original.y - camera.position.y) * ((original.z - centerDepth.position.z) * verticalPerspective);

        vec.x = original.x + h;
		vec.y = original.y + v;
		vec.z = original.z;

		return vec;
	}

	/// <summary>
	/// Uses the same formula as GetPerspective but returns only the shift, without adding the
	/// original position or carrying z.
	/// </summary>
	public Vector2 GetPerspectiveOffsets(Vector3 original) {
		Vector2 vec = new Vector2 ();

        float h = (original.x - camera.position.x) * ((original.z - centerDepth.position.z) * horizontalPerspective);
        float v = (original.y - camera.position.y) * ((original.z - centerDepth.position.z) * verticalPerspective);

        vec.x = h;
		vec.y = v;

		return vec;
	}
}
