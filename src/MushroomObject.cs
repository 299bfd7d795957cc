/*
 * Collectable pickup that the controller positions and shows. When a villager takes it, it pauses
 * the controller's expiry timer, gives the villager the configured giveId to carry, and hides
 * itself. It is never saved, and OnSetup hides it so it stays invisible until Activate is called.
 */
using UnityEngine;

public class MushroomObject : InteractiveObject
{
    [SerializeField]
    protected SpriteRenderer sprite;

    [SerializeField]
    private BoxCollider boxCollider;

    [SerializeField]
    private MushroomController mushroomController;

    [SerializeField]
    private string objectType = "Mushroom";

    [SerializeField]
    private string giveId = string.Empty;

    public override string ObjectType {
        get {
            return this.objectType;
        }
    }

    public override bool Savable() {
        return false;
    }

    public override void OnSetup () {
        this.boxCollider = GetComponent<BoxCollider>();
		sprite = GetComponent<SpriteRenderer> ();
		this.Hide();	// We don't want it visible to start
	}

    public void Activate(float x, float y, MushroomController controller) {
        this.mushroomController = controller;
        // Keeps the current z while moving to the chosen x/y; SetZ(0) then adjusts depth.
        this.transform.position = new Vector3(x, y, this.transform.position.z);
        SetZ(0);

        this.gameObject.SetActive(true);
        UpdateInterestRect();
    }

    public override bool AdvanceState(Villager source) {
        if (mushroomController == null) {
            DebugTool.LogError("MUSHROOM CONTROLLER NOT LINKED");
            return true;
        }

        // Pausing stops Update from hiding the mushroom on expiry while it is carried. The cycle
        // resumes only on a collection or drop event.
        mushroomController.PauseTimer();
        source.SetCarrying(giveId, true, false, giveId);
        this.Hide();
        return true;
    }

    public void Hide() {
        this.gameObject.SetActive(false);
    }
}
