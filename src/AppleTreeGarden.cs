/*
 * A garden plot where handing over a seed stamps the planting time. The tree then grows over
 * gardenDrySeconds of village time, and once grown it behaves as a resource gathering spot whose
 * sprite tracks regrowth since the last collection. Interaction, collection and gather potions are
 * all blocked until it is grown.
 */
using System;
using System.Linq;
using UnityEngine;

public class AppleTreeGarden : ResourceGatheringSpot {
	
	[SerializeField] private CollisionPrintShape collisionPrinter;
	[SerializeField] private string treeSpriteName = null;
	private AppleTreeGardenSave saveRef;
	private bool collisionPrinted=false;
	private BoxCollider myCollider;
	private bool grown;
	[SerializeField] GameObject treeHole;
	#region Overrides
	
	public override string ObjectType {
		get { return "AppleTreeGarden"; }
	}
	
	public override bool Savable() {
		return true;
	}
	public override void OnSetup() {
		myCollider = GetComponent<BoxCollider>();
	}
	public override void LoadInteractiveObjectSave(string id) {
		base.LoadInteractiveObjectSave(id);
		
		saveRef = save as AppleTreeGardenSave;
		if (saveRef == null) {
			saveRef = new AppleTreeGardenSave();
			saveRef.lastCollect = new DateTime(0);
			// The first recharge time is the base time plus a random extra, and lastCollect starts
			// at tick 0.
			saveRef.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
			saveRef.id = id;
			save = saveRef;
			Save();
		}
		
		UpdateState();
	}
	/// <summary>
	/// Returns float.MaxValue while unplanted, so every "greater than zero" check below blocks.
	/// </summary>
	public float GetTimeUntilGrown() {
		if (saveRef == null || saveRef.treePlanted == new DateTime(0)) {
			return float.MaxValue;
		}
		
		return GameSettings.gardenDrySeconds - (float)GameSystem.GetVillageDateTime().Subtract(saveRef.treePlanted).TotalSeconds;
	}
	
	public bool GetTreePlanted() {
		if (saveRef == null || saveRef.treePlanted == new DateTime(0)) {
			return false;
		}
		
		return true;
	}
	
	public override void UpdateState() {
		if (!GetTreePlanted()) { 
			mySprite.enabled = false;
			myCollider.enabled = false;
			treeHole.SetActive(true);
		} else {
			treeHole.SetActive(false);
			// The collision shape is printed once per instance and the flag is not saved.
			if(!collisionPrinted){
				collisionPrinted=true;
				collisionPrinter.PrintShape();				
			}
			mySprite.enabled = true;
			myCollider.enabled = true;
			float timeUntilGrown = GetTimeUntilGrown();
			
			if (timeUntilGrown >= 0f) {
				// Growth stage, for example: halfway gives (1 - 0.5) * 2 = 1, giving sprite 1, and
				// just planted gives 0. The clamp keeps only 0 or 1.
				int state = Mathf.Clamp(Mathf.FloorToInt((1f - timeUntilGrown/GameSettings.gardenDrySeconds) * 2f), 0, 1);
				
				mySprite.sprite = AssetLoader.GetSprite("Trees-" + treeSpriteName + state.ToString(), this);
				
			} else {
				// t is the share of the recharge time elapsed since lastCollect. With 90 seconds
				// and 45 elapsed, t = 0.5 and floor(1.5) + 1 gives sprite 2, while full recharge
				// gives min(2, 3) + 1 = 3. A lastCollect of tick 0 yields 3.
				float t = 1f - Mathf.Clamp01((saveRef.nextCollectTime - (float)GameSystem.GetVillageDateTime().Subtract(saveRef.lastCollect).TotalSeconds) / saveRef.nextCollectTime);
				
				int state = Mathf.Min(2, Mathf.FloorToInt(t * 3)) + 1;
				
				mySprite.sprite = AssetLoader.GetSprite("Trees-" + treeSpriteName + state.ToString(), this);
			}
		}
	}
	
	public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction) {
		if (GetTimeUntilGrown() > 0f) {
			if (other.ObjectType == "Villager") {
				Villager villager = other as Villager;
				// Only a user-driven interaction sends the fail event; other calls fail silently.
				if (userInteraction) {
					villager.SendRequirementFailEvent("appletreegarden-plan", "treeNotGrown");
				}
			}
			return false;
		}
		return base.InteractWithObject(source, other, userInteraction);
	}
	
	public override bool CanCollect(ref string failReason, ref string failIcon) {
		if (GetTimeUntilGrown() > 0f) {
			return false;
		}
		return base.CanCollect(ref failReason, ref failIcon);
	}
	
	public override bool CanApplyGatherPotion() {
		if (GetTimeUntilGrown() > 0f) {
			return false;
		}
		return base.CanApplyGatherPotion();
	}
	
	protected override void MakeCollectableImp() {
		base.MakeCollectableImp();
		
		// Backdating the planting by gardenDrySeconds (truncated to whole seconds) makes the tree
		// count as grown at once.
		TimeSpan plantedTime = new TimeSpan(0, 0, (int)GameSettings.gardenDrySeconds);
		saveRef.treePlanted = GameSystem.GetVillageDateTime().Subtract(plantedTime);
	}
	
	public override void HandleGive( Villager source, string item ) {
		switch (item) {
		case "appletreeseed" :
			// A second seed is ignored once a tree is planted.
			if (saveRef != null && saveRef.treePlanted == new DateTime(0)) {
				saveRef.treePlanted = GameSystem.GetVillageDateTime();
				Save();
				UpdateState();
			}
			break;
		}
	}
	
	#endregion
}
