/*
 * A small snake wanders near a fixed source point. It walks toward a destination until both axis
 * offsets are within one unit, flips its sprite toward its heading, and drives the animator's
 * speed. When the timer runs out it picks a new random destination offset from the source.
 */
using UnityEngine;

public class BabySnake : InteractiveObject {
	[SerializeField] Animator myAnimator;
	[SerializeField] Vector2 source;
	float timer;
	[SerializeField] float depthOffset;
	Vector2 destination = Vector2.zero;
	Vector2 delta = Vector2.zero;
	Vector3 position = Vector3.zero;
    public float speed = 16f;
	void Update() {
		if (mySprite == null) {
			return ;
		}
		
		delta = destination - (Vector2)gameObject.transform.position;
		if(Mathf.Abs(delta.x)>1 || Mathf.Abs(delta.y)>1) {
			position = gameObject.transform.position;
			position += (Vector3)(delta.normalized*speed*Time.deltaTime);
			gameObject.transform.position = position;
			SetZ(depthOffset);
			myAnimator.SetFloat("speed", 1f);
			if (delta.x > 0) {
				mySprite.flipX = true;
			} else if (delta.x < 0) {
				mySprite.flipX = false;
			}
			if (delta.y > 0) {
				mySprite.flipY = false;
			} else if (delta.y < 0) {
				mySprite.flipY = true;
			}
		} else {
			myAnimator.SetFloat("speed", 0f);
		}
		
		if (timer > 0f) {
			timer -= Time.deltaTime;
		} else {
			// The timer starts at 0, so the first frame steps toward the world origin before this
			// picks the first real destination.
			timer = RandomController.GetFloat(5f, 1f);
			destination = source + RandomController.GetVec2(64, -64);
		}
	}
}
