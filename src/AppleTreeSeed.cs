/*
 * The seed shows only while the craft tree is dead and the garden has no tree. Taking it hides it,
 * and an aborted interaction re-evaluates visibility.
 */
using UnityEngine;

public class AppleTreeSeed : InteractiveObject {
	
	[SerializeField] AppleTreeCraft appleTree;
	[SerializeField] GardenSpot garden;
	
	private BoxCollider myCollider;
	
	public override string ObjectType {
		get { return "AppleTreeSeed"; }
	}
	
	public override void OnSetup() {
		myCollider = GetComponent<BoxCollider>();
		
		if(VillagerManager.IsReady()){
			UpdateState();
		}else{
			EventManager.Game.VillagersReady+=HandleVillageReady;			
		}
		
	}
	
	void HandleVillageReady ()
	{
		// Unsubscribes itself, so the check runs once when villagers become ready.
		EventManager.Game.VillagersReady-=HandleVillageReady;
		UpdateState();
	}
	protected void OnDestroy(){
		base.OnDestroy();
		EventManager.Game.VillagersReady-=HandleVillageReady;
	}
	
	public override void UpdateState() {
		if (appleTree.IsDead() && !garden.GetTreePlanted()) {
			gameObject.SetActive(true);
		} else {
			gameObject.SetActive(false);
		}
	}
	
	public override bool AdvanceState(Villager source) {
		gameObject.SetActive(false);
		return true;
	}
	
	public override void InteractionAborted( InteractiveObject other ) {
		UpdateState();
	}
}
