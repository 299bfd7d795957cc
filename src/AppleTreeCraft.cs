/*
 * A craft tree starts with a root. Once a villager removes the root, AdvanceState stamps the
 * village time, and the tree withers from that moment through a dying sprite to a dead one, after
 * which its Identifier becomes "deadtree". The save keeps hasRoot, started and deathTime, while
 * Update reruns UpdateState every frame as long as started is set. UpdateState also makes the
 * rootless tree a point of interest while the scarecrow needs dead branches, and it refreshes the
 * seed.
 */
using UnityEngine;

public class AppleTreeCraft : InteractiveObject {
	
	[SerializeField] AppleTreeRoot root;
	[SerializeField] GameObject lavaFlow;
	[SerializeField] AppleTreeSeed seed;
	
	[SerializeField] CraftHut craftHut;
	[SerializeField] ConstructionTable constructTable;
	[SerializeField] Scarecrow scarecrow;
	
	/// <summary>
	/// Not saved, so a reloaded tree that is still started passes through the dying stage again
	/// before it can turn dead.
	/// </summary>
	private int treeState = 0; //0 = alive, 1 = dying, 2 = dead
	private AppleTreeCraftSave saveRef;
	
	#region Overrides
	
	public override string ObjectType {
		get { return "AppleTreeCraft"; }
	}
	
	public override bool Savable() {
		return true;
	}
	
	public override string Identifier {
		get {
			if( IsDead() ) {
				return "deadtree";
			}
			return base.Identifier;
		}
	}
	
	public override void LoadInteractiveObjectSave(string id) {
		
		base.LoadInteractiveObjectSave(id);
		
		saveRef = save as AppleTreeCraftSave;
		if (saveRef == null) {
			saveRef = new AppleTreeCraftSave();
			
			saveRef.id = id;
			save = saveRef;
		}
		SetZ(0);
	}
	
	/// <summary>
	/// UpdateState waits for the villagers to be ready, subscribing to VillagersReady when they are
	/// not yet; OnDestroy unsubscribes.
	/// </summary>
	public override void OnSetup() {
		base.OnSetup();
		if (VillagerManager.IsReady()) {
			HandleVillagersReady();
		} else {
			EventManager.Game.VillagersReady += HandleVillagersReady;
		}
	}
	private void OnDestroy() {
		base.OnDestroy();
		EventManager.Game.VillagersReady -= HandleVillagersReady;
	}
	
	private void HandleVillagersReady() {
		UpdateState();
	}
	
	/// <summary>
	/// Reports that the root is present while nothing is loaded.
	/// </summary>
	public bool HasRoot() {
		if (saveRef == null) {
			return true;
		}
		
		return saveRef.hasRoot;
	}
	
	public bool GetStarted() {
		return saveRef.started;
	}
	
	/// <summary>
	/// A DateTime of tick 0 means the root was never removed, so the result is 0.
	/// </summary>
	public float GetDeathTime() {
		if (saveRef.deathTime == new System.DateTime(0)) {
			return 0f;
		}
		
		return (float)GameSystem.GetVillageDateTime().Subtract(saveRef.deathTime).TotalSeconds;
	}
	
	/// <summary>
	/// The tree is dead once more than craftTreeDieSeconds of village time have passed since the
	/// root was removed.
	/// </summary>
	public bool IsDead() {
		if (saveRef == null || saveRef.deathTime == new System.DateTime(0)) {
			return false;
		}
		
		System.TimeSpan elapsed = GameSystem.GetVillageDateTime().Subtract(saveRef.deathTime);
		return elapsed.TotalSeconds > GameSettings.craftTreeDieSeconds;
	}
	
	public override bool CuriousState() {
		if (HasRoot()) {
			return true;
		}
		return false;
	}
	
	public override void UpdateState() {
		// An untouched tree is never a point of interest, and neither is a started tree that still
		// has its root.
		if (HasRoot() && !saveRef.started) {
			DisablePointOfInterest();
			return;
		} else if(!HasRoot()) {
			
			if (
				scarecrow.ActiveForChapter() &&
				scarecrow.GetDeadBranchesNeeded() > 0
				) {
				mySprite.enabled = true;
				isPointOfInterest = true;
				activeCollider = true;
				MyCollider.enabled = true;
				UpdateInterestRect();
				EventManager.Game.OnPointOfInterestActivated(this);
			} else {
				DisablePointOfInterest();
			}
			root.gameObject.SetActive(false);
			lavaFlow.SetActive(false);
		} else {
			DisablePointOfInterest();
		}
		
		if (saveRef.deathTime != new System.DateTime(0)) {
			System.TimeSpan timeSinceDeath = GameSystem.GetVillageDateTime().Subtract(saveRef.deathTime);
			
			// A death time without started means the tree already finished withering, so it goes
			// straight to the dead sprite and re-fires the crafting-hut trigger if the hut is
			// fixed.
			if (!saveRef.started) {
				if( timeSinceDeath.TotalSeconds > GameSettings.craftTreeDieSeconds) {
					treeState = 2;
					mySprite.sprite = AssetLoader.GetSprite("Trees-AppleTree_Dead", this);
					saveRef.started = false;
														
					if (craftHut.IsFixed()) {
						GameSave.TriggerOnce("CraftingHutFixed");
					}
					Save ();
				} else {
					DebugTool.LogWarning("apple tree should be dead but death time isn't high enough");
				}
			} else {
				if (saveRef.started) {
					// Dying begins after 15 village minutes. Dead is only reachable from dying, so
					// a reloaded tree at 20 minutes turns dying on one frame and can turn dead on
					// the next.
					if( timeSinceDeath.TotalMinutes > 15 && treeState == 0) {
						treeState = 1;
						mySprite.sprite = AssetLoader.GetSprite("Trees-AppleTree_Dying", this);
					} else if( timeSinceDeath.TotalSeconds > GameSettings.craftTreeDieSeconds && treeState == 1) {
						treeState = 2;
						mySprite.sprite = AssetLoader.GetSprite("Trees-AppleTree_Dead", this);
						saveRef.started = false;
						Save ();
					}
				}
			}
		}
		
		seed.UpdateState();
	}
	
	/// <summary>
	/// Frames are skipped while GameSystem.TimeRequested is set.
	/// </summary>
	private void Update() {
		if (GameSystem.TimeRequested) {
			return;
		}
		
		if (saveRef == null) {
			return;
		}
		
		if( saveRef.started ) {
			UpdateState();
		}
	}
	
	public override void HandleGive(Villager source, string item) {
		DebugTool.Log("**********  Apple tree craft GIVE *************:"+item);
	}
	/// <summary>
	/// Removing the root records the death time, starts the timer and refreshes the construction
	/// table.
	/// </summary>
	public override bool AdvanceState(Villager source) {
		DebugTool.Log("**********  Apple tree craft ADVANCE *************:");
		
		saveRef.hasRoot = false;
		saveRef.deathTime = GameSystem.GetVillageDateTime();
		saveRef.started = true;
		
		if (craftHut.IsFixed()) {
			GameSave.TriggerOnce("CraftingHutFixed");
		}
		
		Save ();
		constructTable.UpdateObjectStatus();
		UpdateState();
		
		return true;
	}
	
	#endregion
}
