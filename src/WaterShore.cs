/*
 * Sends periodic waves up through the shore's box collider and pushes villagers in deep water
 * along with them. Update first waits until the WaterWaves particle system exists. It then
 * alternates between a wave phase, counted down by waveTimer, and a pause of random length,
 * counted down by triggerTimer. During the wave phase, particles start after a delay and force is
 * applied every frame. TriggerWave starts each wave and sets its duration from waveTime and the
 * ratio of waveSize to the collider height.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Water shore waves.
/// </summary>
public class WaterShore : InteractiveObject {

	private BoxCollider myCollider;
	private ParticleSystem myWaves;

	private float waveTimer;
	private float waveTimed;

	private float triggerTimer;

    private float waveParticleTimer;

    [SerializeField]
    private float delayWaveParticles = 1f;

    [SerializeField]
	private float triggerMinTime = 1f;

	[SerializeField]
	private float triggerMaxTime = 5f;

	[SerializeField]
	private float waveSize = 10f;

	[SerializeField]
	private float waveForce = 1f;

	[SerializeField]
	private float waveTime = 8f;

    public override string ObjectType {
		get {
			return "Ocean";
		}
	}

    private void Awake () {
		myCollider = GetComponent<BoxCollider> ();
	}

	void Update () {
		if (myWaves == null) {
			// Keep trying to get the waves
			GameObject m_waves = GameObject.Find ("MapEffects/WaterWaves");
			if (m_waves == null) {
				return;
			}
			myWaves = m_waves.GetComponent<ParticleSystem> ();
		}

		// Starts the first wave when neither timer is running.
		if (waveTimer == 0 && triggerTimer == 0) {
			TriggerWave ();
		}

		if (waveTimer > 0) {
			waveTimer -= Time.deltaTime;

            // The particles are started once per wave, delayWaveParticles seconds after it begins.
            if (waveParticleTimer > 0)
            {
                waveParticleTimer -= Time.deltaTime;
                if (waveParticleTimer <= 0)
                {
                    waveParticleTimer = 0;
                    myWaves.Play(true);
                }
            }

            if (waveTimer <= 0) {
				waveTimer = 0;
				// The next wave waits for a random time from RandomController.GetFloat within
				// these bounds.
				triggerTimer = RandomController.GetFloat (triggerMaxTime, triggerMinTime); 

			}

			// Crest position as a fraction of the collider height. It runs from -waveSize/height
			// at the start to 1 + waveSize/height at the end. With waveTime 8, waveSize 10 and
			// height 40, waveTimed is 12: the crest starts at 1 - (12 - 2)/8 = -0.25 (10 units
			// below the bottom) and ends at 1.25 (10 above the top).
			ApplyWaveForce (1f - ((waveTimer - (waveTime * ( waveSize / myCollider.bounds.size.y ) )) / waveTime));
		} else if (triggerTimer > 0) {
			triggerTimer -= Time.deltaTime;
			if (triggerTimer <= 0) {
				triggerTimer = 0;

				TriggerWave ();
			}
		}
	}

	private void TriggerWave() {
		// The duration gives the crest waveTime seconds per collider height and lets it travel
		// waveSize beyond each end, as in the 12-second example above.
		waveTimed = waveTime * (0.5f + waveSize / myCollider.bounds.size.y) * 2f;
		waveTimer = waveTimed;
        waveParticleTimer = delayWaveParticles;

    }

	private void ApplyWaveForce(float wavePositionPercent) {
		List<Villager> canidates = VillagerManager.instance.villagers;
        for (int i = 0; i < canidates.Count; i++) {
            // Only villagers whose box overlaps the shore and whose current tile is deep water are
            // moved.
            if (myCollider.bounds.Intersects(canidates[i].GetComponent<BoxCollider>().bounds)) {
                MapController.TileNode cell = canidates[i].GetCurrentTileNode();
                if (cell.deep_water)
                {
                    float appliedForce = GetForceForWave(wavePositionPercent, canidates[i].transform.position.y);

                    // The force acts as an upward speed, so the movement per frame scales with
                    // deltaTime.
                    canidates[i].transform.position = canidates[i].transform.position + Vector3.up * appliedForce * Time.deltaTime;
                }
            }
        }
	}

	/// <summary>
	/// Gets the force for wave at the given height.
	/// </summary>
	/// <param name="wavePositionPercent">Wave position percentage.</param>
	/// <param name="worldPositionVertical">World position on the Y axis.</param>
	private float GetForceForWave(float wavePositionPercent, float worldPositionVertical) {
		// Force is strongest at the crest and follows a sine curve down to zero at waveSize away,
		// then shrinks as the wave's remaining time runs out. Example: 5 units from the crest with
		// waveSize 10 gives percent 0.5 and sin(π/4) ≈ 0.707, times waveForce, times 0.5 when half
		// the time remains.
		float wavePosition = myCollider.bounds.min.y + (myCollider.bounds.size.y * wavePositionPercent);
		float percent = Mathf.Clamp01(1f - ((Mathf.Abs(worldPositionVertical - wavePosition)) / waveSize));
		return Mathf.Sin(percent * Mathf.PI * 0.5f) * waveForce * (waveTimer / waveTimed);
	}
}
