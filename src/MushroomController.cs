/*
 * Spawns one collectable mushroom at random spots and respawns it on timers. Awake turns each
 * spawn collider into a world-space rectangle and hides the collider. A state value then drives
 * Update: 0 waits a random delay before placing the mushroom, and 1 hides it again after 80
 * seconds. PauseTimer sets -1 when the mushroom is picked up, and the state stays there until a
 * collection or drop event calls ResetMushroom.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class MushroomController : MonoBehaviour {

	public MushroomObject mushroom;

    /// <summary>
    /// Cycle state: 0 waiting to spawn, 1 shown and expiring, -1 paused. Any other value makes
    /// Update do nothing.
    /// </summary>
    private int activeMushroom;

    public List<BoxCollider> spawnPoints = new List<BoxCollider>();
    public List<Rect> spawnBoxes = new List<Rect>();

    public DateTime mushroomTimer = new DateTime();
    public DateTime mushroomSpawnTimer = new DateTime();

    private void Awake () {
		spawnBoxes.Clear ();
		for (int i = 0;i < spawnPoints.Count;i++) {
            // The rectangle is the transform's world x/y plus the collider's local center, minus
            // half its size, so it starts at the box's lower-left corner; the transform's rotation
            // and scale are not applied. Example: position x 10, center 0, size 4 gives xMin 8 and
            // width 4.
            Rect rect = new Rect(
                spawnPoints[i].transform.position.x + spawnPoints[i].center.x - spawnPoints[i].size.x / 2,
                spawnPoints[i].transform.position.y + spawnPoints[i].center.y - spawnPoints[i].size.y / 2,
                spawnPoints[i].size.x,
                spawnPoints[i].size.y
                );
		    spawnPoints[i].gameObject.SetActive(false);
			spawnBoxes.Add (rect);
		}

        // Starts in the waiting state, so the first mushroom appears only after the spawn delay.
        ResetMushroom();

        EventManager.Game.MushroomCollected += ResetMushroom;
        EventManager.Game.ObjectDropped += ObjectDropped;
    }

    /// <summary>
    /// Dropping a carried mushrooms item restarts the spawn countdown, just as a collection does.
    /// </summary>
    private void ObjectDropped(string item, Vector3 loc) {
        if (item == "mushrooms") {
            ResetMushroom();
        }
    }

    void OnDestroy() {
        EventManager.Game.MushroomCollected -= ResetMushroom;
        EventManager.Game.ObjectDropped -= ObjectDropped;
    }

    [ContextMenu("Test Mushroom Placement")]
    private void PlaceMushroom() {
        // An empty list or an out-of-range pick logs and returns with the state still 0 and the
        // spawn time already passed, so Update retries on the next frame.
        int index = RandomController.GetInt(this.spawnBoxes.Count, 0);
        if (index < 0 || index >= this.spawnBoxes.Count) {
            DebugTool.LogError("could find box for mushroom");
            return;
        }
        Rect place = spawnBoxes[index];

        float x = RandomController.GetFloat(place.xMax, place.xMin);
        float y = RandomController.GetFloat(place.yMax, place.yMin);

        this.mushroom.Activate(x, y, this);

        StartTimer();
    }

    private void StartTimer() {
        // A shown mushroom expires 80 seconds after placement unless PauseTimer is called first.
        mushroomTimer = DateTime.Now.AddSeconds(80);
        this.activeMushroom = 1;
    }

    public void PauseTimer() {
        this.activeMushroom = -1;
    }

    public void ResetMushroom() {
        this.activeMushroom = 0;
        mushroomSpawnTimer = DateTime.Now.AddSeconds(RandomController.GetInt(10, 3));
    }

    private void Update() {
        if (this.activeMushroom == 0) {
            if (DateTime.Now > mushroomSpawnTimer) {
                this.PlaceMushroom();
            }
        }
        else if (this.activeMushroom == 1) {
            if (DateTime.Now > mushroomTimer) {
                this.ResetMushroom();
                this.mushroom.Hide();
            }
        }
    }
}
