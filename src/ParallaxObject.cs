/*
 * Applies the controller's parallax shift to one object each frame. The shift is always measured
 * from the position and scale captured in Start, so offsets never accumulate. Either axis can be
 * locked to zero, the shift can also stretch the scale, y is clamped at minY, and z comes from
 * ZOffset. Nothing happens until Start has run and SetController has linked a controller.
 */
using UnityEngine;

public class ParallaxObject : MonoBehaviour {

    private bool originalGot;

    private ParallaxController controller;

    [SerializeField]
    private Vector3 originalPosition = Vector3.zero;

    [SerializeField]
    private Vector3 originalScale = Vector3.zero;

    public bool LockHorizontal;
    public bool LockVertical;

    public Vector2 Offset = Vector2.zero;

    public float HorizontalScaleAffect;
    public float VerticalScaleAffect;

    public float ZOffset;

    public float minY = -4096f;

    public Vector3 OriginalPosition {
		get {
			return originalPosition;
		}
		set {
			originalPosition = value;
		}
	}

	public Vector3 OriginalScale {
		get {
			return originalScale;
		}
		set {
			originalScale = value;
		}
	}

    public SpriteRenderer spriteRenderer;

    public void SetController(ParallaxController controller) {
        this.controller = controller;
    }

    void Start () {
		originalPosition = transform.position;
        originalScale = transform.localScale;
        spriteRenderer = GetComponent<SpriteRenderer> ();
        originalGot = true;
    }
	
	public void Update () {
        if (!originalGot) {
            return;
        }

		if (controller != null) {
			// Offset is subtracted before asking for the shift and added back afterwards. The
			// shift is therefore computed as if the object sat at originalPosition - Offset, and
			// the result is then displaced by Offset.
			Vector2 offset = controller.GetPerspectiveOffsets (originalPosition - (Vector3)Offset) + Offset;

            if (LockHorizontal) {
                offset.x = 0;
            }
            if (LockVertical) {
				offset.y = 0;
            }

            Vector3 scale = transform.localScale;
            if (HorizontalScaleAffect != 0f) {
                // Blends the original scale with the scale multiplied by the shift. With affect
                // 0.5 and offset.x 3, the result is 1.5x + 0.5x = 2x the original width.
                scale.x = originalScale.x * offset.x * HorizontalScaleAffect + originalScale.x * (1f - HorizontalScaleAffect);
            }
            if (VerticalScaleAffect != 0f) {
                scale.y = originalScale.y * offset.y * VerticalScaleAffect + originalScale.y * (1f - VerticalScaleAffect);
            }
            transform.localScale = scale;

			Vector3 position = originalPosition + (Vector3)offset;
            if (position.y < minY) {
                position.y = minY;
            }
			// Z ignores the shift and is always originalPosition.z plus ZOffset.
			position.z = originalPosition.z + ZOffset;
			transform.position = position;
		}
	}
}
