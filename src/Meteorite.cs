/*
 * Animates a falling meteor. Setup places the start point at the target plus a random offset from
 * RandomController, and Update moves it in a straight line to the target over two seconds while
 * spinning it. On arrival it runs the callback, spawns impact effects and sound, and destroys
 * itself.
 */
using UnityEngine;

public class Meteorite : MonoBehaviour {

	[SerializeField]
	private ParticleSystem trail;
	private Vector3 origin;
	private Vector3 destination;
	private float time;
	private System.Action doWhenCrash;
	private float zRot;

	public void Setup (Vector3 dest, System.Action whenCrash) {
		// The z shift is applied before the start point is derived from the target, so both ends
		// of the flight use it.
		dest.z -= 10f;
		origin = dest + RandomController.GetVec3 (new Vector3 (400f, 1000f), new Vector3(-400f, 1000f));
		destination = dest;
		time = Time.time;
		doWhenCrash = whenCrash;
        SoundController.PlayEffect("spawn lavarock");
	}

	void Update () {
		// Progress runs from 0 to 1 over two seconds after Setup; for example, 1 second in gives p
		// = 0.5, halfway along the line.
		float p = Mathf.Clamp01 ((Time.time - time) / 2f);
		transform.position = Vector3.Lerp (origin, destination, p);
		if (p >= 1f) {
			if (doWhenCrash != null) {
				doWhenCrash.Invoke ();
			}
			EffectsController.Spawn ("RockTopple", transform.position);
            EffectsController.Spawn ("VolcanoRockExplode", transform.position);
            SoundController.PlayEffect("lavarock explode");
			Destroy (gameObject);
		}

		zRot += Time.deltaTime * 3f;
		transform.localRotation = Quaternion.Euler (0f, 0f, zRot);
	}
}
