/*
 * Drives the volcano's animations and earthquake effects through one static instance, so other
 * code can use the static Do* methods and ShakeIntensity without a reference; all of them do
 * nothing when no instance exists. While shakeIntensity is positive, Update keeps an earthquake
 * sound playing, with volume scaled by intensity, and shakes the camera. Dropping it to zero or
 * below stops the sound. The tremor and explosion methods only fire animator triggers, and the
 * explosion also plays its sound five seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VolcanoController : MonoBehaviour {
	[SerializeField]
	private Animator myAnimator;

    private static VolcanoController s_instance = null;

	public static float ShakeIntensity {
		get {
			if (s_instance == null) {
				return 0f;
			}
            

			return s_instance.shakeIntensity;
		}
		set {
            if (s_instance == null || s_instance.shakeIntensity == value)
            {
                return;
            }
			s_instance.shakeIntensity = value;
		}
	}
	
    public float shakeIntensity;

    private SoundSource earthquake;

    void Awake() {
        s_instance = this;
    }

    void OnDestroy() {
        // Stops a sound that is still playing so it doesn't outlive the controller.
        if (earthquake != null && earthquake.Playing) {
            earthquake.Stop();
        }
        s_instance = null;
    }

    void Update() {
		if (shakeIntensity > 0) {
			// Restarts the sound if it finished while the shaking continues.
			if (earthquake == null || !earthquake.Playing) {
				earthquake = SoundController.PlayEffect ("earthquake");
			}
			if (earthquake != null) {
				// Volume reaches full at intensity 10; intensity 5 gives 0.5.
				earthquake.UpdateVolume (Mathf.Min (1, shakeIntensity / 10) );
			}

			// Camera height above 1500 sets how much of the intensity is used, clamped between 0.1
			// and 1. For example, y 2012 gives 512/1024 = 0.5, and anything at or below about 1602
			// gives 0.1.
			float heightPercent = CameraController.instance.MainCameraTransform.position.y - 1500;
			CameraController.instance.CameraShake (Mathf.Min(1, Mathf.Max(0.1f, heightPercent / 1024)) * shakeIntensity);
		} else if (shakeIntensity <= 0 && earthquake != null) {
			earthquake.Stop ();
			earthquake = null;
		}
    }
    
	[ContextMenu ("Test")]
	public void MinorTremor() {
		myAnimator.SetTrigger ("MinorTremor");
    }

    public static void DoMinorTremor()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.MinorTremor();
    }
    
	public void Chapter2Explode() {
		myAnimator.SetTrigger ("Chapter2Explode");

		StartCoroutine (waitForVolcanoExplode ());
    }

	private IEnumerator waitForVolcanoExplode() {
		yield return new WaitForSeconds (5f);
		SoundController.PlayEffect ("volcano explode");
	}

    public static void DoChapter2Explode()
    {
        if (s_instance == null)
        {
            return;
        }

        s_instance.Chapter2Explode();
    }

	public void MajorTremor() {
		myAnimator.SetTrigger ("MajorTremor");
	}

	public static void DoMajorTremor() {
		if (s_instance == null) {
			return;
		}

		s_instance.MajorTremor();
	}
}
