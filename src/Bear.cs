/*
 * A bear that leaves once given a fish pie. The pie and the pieGiven flag live only in memory,
 * while AdvanceState plays the "Back" animation and saves eatenPie. When the sprite goes
 * offscreen, Update tells the table, saves and hides the bear; UpdateState also refreshes the
 * honeycomb.
 */
using UnityEngine;

public class Bear : InteractiveObject {
	
	private BearSave saveRef;
	[SerializeField] GameObject bear;
	[SerializeField] GameObject pie;
	[SerializeField] Animator myAnim;
	[SerializeField] Honeycomb honeycomb;
	[SerializeField] DinnerTable table;
	private bool loaded;
	bool pieGiven = false;
	
	#region Overrides
	
	public override string ObjectType {
		get { return "Bear"; }
	}
	public override string ObserveMessage {
		get { return "observatoryWoodBearPresent"; }
	}
	
	public bool GetIsAway() {
		if (saveRef == null) {
			return false;
		}
		
		return saveRef.eatenPie;
	}
	
	public override bool Savable() {
		return true;
	}
	
	public override void LoadInteractiveObjectSave(string id) {
		base.LoadInteractiveObjectSave(id);
		
		saveRef = save as BearSave;
		if (saveRef == null) {
			saveRef = new BearSave();
			
			saveRef.id = id;
			save = saveRef;
		}
		SetZ(0);
		UpdateState();
				
		loaded = true;
		
	}
	
	public override void HandleGive( Villager source, string item ) {
		if( item == "fish_pie") {
			pie.gameObject.SetActive(true);
			pieGiven = true;
		}
	}
	
	public override void UpdateState() {
		
		bear.SetActive(!GetIsAway());
		// A refresh always hides the pie.
		pie.SetActive(false);
		if(!bear.activeSelf){
			DisablePointOfInterest();
		}
		honeycomb.UpdateState();
		
	}
	
	public override bool AdvanceState(Villager source) {
		if (pieGiven) {
			myAnim.SetBool("Back", true);
			pie.SetActive(false);
			saveRef.eatenPie = true;
			Save();
		}
		
		return true;
	}
	
	void Update() {
		
		// Clearing pieGiven first makes this run once per pie.
		if(pieGiven && !MySpriteRenderer.isVisible) {
			pieGiven = false;
			saveRef.eatenPie = true;
			table.PieGivenToBear();
			Save();
			UpdateState();
			
		}
	}
	
	public override void TouchStart(GameInputControl handler) {
		
		PlaySound("bear");
		
		base.TouchStart(handler);
		
	}
	#endregion
	
}
