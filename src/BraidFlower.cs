/*
 * The flower looks ready, and can be picked, only while the hummingbird sits at it. ResetState
 * marks it unused, saves and reactivates it.
 */
using UnityEngine;

public class BraidFlower : PickupObject {
	[SerializeField] ClothingHut clothingHut;
	[SerializeField] Sprite growingSprite;
	[SerializeField] Sprite readySprite;
	[SerializeField] Hummingbird hummingbird;

	public override void UpdateState() {
		hummingbird.UpdateState();
		if (hummingbird.IsAtFlower()) {
			mySprite.sprite = readySprite;
		} else {
			mySprite.sprite = growingSprite;
		}
	}
	
	public void ResetState() {
		saveRef.used = false;
		Save();
		Activate();
		UpdateState();
	}
	
	public override bool MeetsRequirement( Villager villager, out string failure, bool defaultTrue=true ) {
		if (!hummingbird.IsAtFlower()) {
			failure = "braidsflowerNotReady";
			villager.SetCurrentThought("braidsflowerNotReady", villager.Identifier, Identifier);
			return false;
		}
		return base.MeetsRequirement( villager, out failure, defaultTrue );
	}
}
