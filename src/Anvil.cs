/*
 * The anvil holds up to four loose ingredients (a lava drop, metal, gold nuggets and ore) as flags
 * in its save record, and shows each one with a matching child object. HandleGive sets a flag when
 * a villager hands an item over. DecidePlan turns the carried item, or a pair of flags, into a
 * plan name, while MeetsRequirement and MeetsCraftedObjectRequirement gate that work and the
 * crafting of its inputs. AdvanceState clears the flags a finished plan used up, and
 * InteractionAborted restores them when a villager drops a product mid-task. Every change is saved
 * and then redrawn through UpdateState.
 */
using UnityEngine;

public class Anvil : InteractiveObject {
	
	/// <summary>
	/// Null until LoadInteractiveObjectSave runs. The getters treat that as an empty anvil, but
	/// AdvanceState, HandleGive and InteractionAborted dereference it directly, so loading must
	/// come first.
	/// </summary>
	private AnvilSave saveRef;
	[SerializeField] GameObject lavaDrop;
	[SerializeField] GameObject metalPiece;
	[SerializeField] GameObject goldNuggets;
	[SerializeField] GameObject orePiece;	
	[SerializeField] ScienceBoard scienceBoard;
	[SerializeField] WaterWheel waterWheel;
	[SerializeField] Goldpan goldpan;
	[SerializeField] StatueBase yellowStatue;
	[SerializeField] Reservoir reservoir;
	
	#region Overrides
	
	public override string ObjectType {
		get { return "Anvil"; }
	}
	
	public override bool Savable() {
		return (true);
	}
	
	public override void LoadInteractiveObjectSave(string id) {
		
		base.LoadInteractiveObjectSave(id);
		
		// A missing save, or one of another type, is replaced by a fresh record that is stored
		// back into save, so later Save calls write it.
		saveRef = save as AnvilSave;
		
		if (saveRef == null) {
			saveRef = new AnvilSave();
			
			saveRef.id = id;
			save = saveRef;
		}
		
		UpdateState();
	}
	
	/// <summary>
	/// Each of these four getters reads one flag and reports false while nothing is loaded.
	/// </summary>
	public bool GetHasLavaDrop() {
		if (saveRef == null) {
			return false;
		}
		
		return saveRef.hasLavaDrop;
	}
	
	public bool GetHasMetal() {
		if (saveRef == null) {
			return false;
		}
		
		return saveRef.hasMetal;
	}
	public bool GetHasGoldNugget() {
		if (saveRef == null) {
			return false;
		}
		return saveRef.hasGoldNuggets;
	}
	public bool GetHasOre() {
		if (saveRef == null) {
			return false;
		}
		return saveRef.hasOre;
	}
	
	/// <summary>
	/// Each ingredient object is shown exactly while its flag is set, and the gold pan is refreshed
	/// alongside.
	/// </summary>
	public override void UpdateState() {
		lavaDrop.SetActive(GetHasLavaDrop());
		metalPiece.SetActive(GetHasMetal());
		goldNuggets.SetActive(GetHasGoldNugget());
		orePiece.SetActive(GetHasOre());
		goldpan.UpdateState();
	}
	
	/// <summary>
	/// The checks run only when the villager's hands are empty. The lead pipe needs adept
	/// construction skill, crafting tech of at least 5 and research tech of at least 5, tested in
	/// that order so the first shortfall sets the thought and failure. Wheel work with metal and a
	/// lava drop checks skill only while pins are still owed; everything else defers to the base
	/// class.
	/// </summary>
	public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue=true) {
		InteractiveObject carrying = villager.GetCarryingObject();
		if (carrying == null) {
			// When ore and a lava drop are present but the reservoir already has its pipe, control
			// moves on to the metal test below.
			if(GetHasOre()&&GetHasLavaDrop() && !reservoir.GetHasLeadPipe()){
				//Making the lead pipe requirements
				if(villager.SkillConstruction < GameSettings.adeptSkillLevel){
					villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier);
					failure = "constructionSkill";
					return false;
				}
				
				SkillSet researchState = GameSave.GetResearchState();
				if(researchState.crafting < 5){
					villager.SetCurrentThought("eSayNotEnoughCraftingTech", villager.Identifier);
					failure = "craftingTech";
					return false;
				}
				if(researchState.research < 5){
					villager.SetCurrentThought("eSayNotEnoughResearchTech", villager.Identifier);
					failure = "researchTech";
					return false;
				}
			}else if(GetHasMetal()&&GetHasLavaDrop()){
				//Making the waterwheel requirements
				if(reservoir.GetWheelBuilt()>reservoir.GetPinsInstalled()){
					if(villager.SkillConstruction < GameSettings.adeptSkillLevel){
						villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier);
						failure = "constructionSkill";
						return false;
					}
				}
			}
		}
		
		return base.MeetsRequirement(villager, out failure, defaultTrue);
	}
	
	/// <summary>
	/// With a carried item, the plan comes from that item, and any other item ends at
	/// "anvilNothingToUse". With empty hands, the pairs are tried in priority order: ore with lava,
	/// gold with lava, then metal with lava.
	/// </summary>
	public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false) {
		
		InteractiveObject carrying = source.GetCarryingObject();
		
		//FORGEBUCKET_RESOURCE
		if (carrying != null) {
			switch( carrying.Identifier ) {
			case "forgebucket_resource":
				failreason = string.Empty;
				failicon = string.Empty;
				return "anvilGiveForge";
				
			//METAL_RESOURCE
			case "metal_resource":
				failreason = string.Empty;
				failicon = string.Empty;
				return "anvilGiveMetal";
			
			case "ore_resource":
				failreason = string.Empty;
				failicon = string.Empty;
				return "reservoirOreAnvil";
			}
		} else {
			//ORE RESOURCE and LAVA DROP
			// only if the reservoir is base built!
			if(GetHasOre() && GetHasLavaDrop()) {
				// An ore-and-lava pipe is refused until the reservoir base exists.
				if(!reservoir.GetBaseBuilt()){
					failreason = "reservoirNeedsToBeBuilt";
					failicon = "bad_action";
					return string.Empty;
				}
				failreason = string.Empty;
				failicon = string.Empty;
				return "anvilBuildLeadPipe";
			}	
			//GOLD NUGGETS AND LAVA DROP
			if(GetHasGoldNugget() && GetHasLavaDrop()){
				failreason = string.Empty;
				failicon = string.Empty;
				return "anvilBuildGoldNugget";
			}
			//Metal and LAVA DROP
			if (GetHasMetal() && GetHasLavaDrop()) {
				
				// Pins are owed while the built wheel count exceeds the installed pin count. For
				// example, with wheel 2 and pins 0 the plan is "reservoirPinWheel1", and with pins
				// 1 it is "reservoirPinWheel2". With two or more pins installed, neither return
				// fires and the method ends at "anvilNothingToUse".
				if(reservoir.GetWheelBuilt()>reservoir.GetPinsInstalled()){
					
					// With more than one villager interacting, the pin plans are refused.
					if (VillagerInteractingCount > 1) {
						failreason = "eTooManyInteractionThe";
						failicon = "bad_action";
						return string.Empty;
					}
					failreason = string.Empty;
					failicon = string.Empty;
					if(reservoir.GetPinsInstalled()<1) return "reservoirPinWheel1";
					else if(reservoir.GetPinsInstalled()<2) return "reservoirPinWheel2";					
				}else if(waterWheel.GetState() != WaterWheel.States.None && waterWheel.GetState() != WaterWheel.States.WoodOrganized) {
					failreason = string.Empty;
					failicon = string.Empty;
					return "anvilBuildWaterwheelCenter";
				}else{
					failreason = "anvilNoWheelBase";
					failicon = "bad_action";
					return string.Empty;
				}
			}else if(!GetHasLavaDrop() && (GetHasMetal() || GetHasGoldNugget())){
				failreason = "anvilNoForgeBucket";
				failicon = "bad_action";
				return string.Empty;				
			}
			// Lava paired with ore or gold has already returned above, so this also covers a lava
			// drop alone.
			if(GetHasLavaDrop()&&!GetHasMetal()){
				failreason = "anvilNoMetal";
				failicon = "bad_action";
				return string.Empty;
			}
		}
		
		failreason = "anvilNothingToUse";
		failicon = "bad_action";
		return string.Empty;
	}
	
	/// <summary>
	/// The wheel and pin plans consume lava and metal, and the gold nugget plan consumes gold and
	/// lava. Then every call, including one with a null source, clears lava and ore, which is how
	/// the lead pipe plan uses up its ore.
	/// </summary>
	public override bool AdvanceState(Villager source) {
		if (source != null && (source.IsDoingPlan("anvilBuildWaterwheelCenter")||source.IsDoingPlan("reservoirPinWheel1")||source.IsDoingPlan("reservoirPinWheel2"))) {
			saveRef.hasLavaDrop = false;
			saveRef.hasMetal = false;
			Save();
			
			UpdateState();
		}
		else if(source!=null && source.IsDoingPlan("anvilBuildGoldNugget")){
			saveRef.hasGoldNuggets = false;
			saveRef.hasLavaDrop = false;
			Save();
			
			UpdateState();
		}
		
		saveRef.hasLavaDrop = false;
		saveRef.hasOre=false;
		Save();
		
		UpdateState();
			
		return true;
	}
	
	/// <summary>
	/// This decides whether a villager may craft an input for the anvil. Other ids return
	/// defaultTrue.
	/// </summary>
	public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue=true) {
		
		message = string.Empty;
		WaterWheel.States state = waterWheel.GetState();
		
		switch( craftedId ) {
		case "forgebucket_resource":
			// A forge bucket is allowed only while the anvil has no lava drop and some recipe
			// waits on it. That means a completed science-board wheel at BaseBuilt or
			// OneCenterPiece, a revealed yellow statue lacking part A with gold present, ore
			// present with the reservoir ore unused, or pins still owed.
			if( GetHasLavaDrop() == false &&
				((scienceBoard.GetWaterWheelCompleted() && 
				(state == WaterWheel.States.BaseBuilt || state == WaterWheel.States.OneCenterPiece)) ||
				(yellowStatue.GetRevealed() && !yellowStatue.GetPartA()&&GetHasGoldNugget()) ||
					(GetHasOre() && !reservoir.GetHasOreUsed()) ||
					(reservoir.GetWheelBuilt()>reservoir.GetPinsInstalled()))){
				// The request is refused while any interacting villager already carries a bucket
				// or one of the anvil's products.
				if(VillagerInteractingIsCarrying("forgebucket_resource") || 
					VillagerInteractingIsCarrying("waterWheelCenterPiece") ||
					VillagerInteractingIsCarrying("leadpipe") ||
					VillagerInteractingIsCarrying("goldnugget")
					)
					return false;
				return true;
			} else {
				return false;
			}
		
		
		case "metal_resource":
			if( GetHasMetal() == false &&
			   ((scienceBoard.GetWaterWheelCompleted() && 
					(state == WaterWheel.States.BaseBuilt || state == WaterWheel.States.OneCenterPiece))||
					(reservoir.GetWheelBuilt()>reservoir.GetPinsInstalled())
				) ){
				if(VillagerInteractingIsCarrying("metal_resource") || 
					VillagerInteractingIsCarrying("waterWheelCenterPiece") ||
					VillagerInteractingIsCarrying("leadpipe") ||
					VillagerInteractingIsCarrying("goldnugget")
					)
					return false;
				return true;
			} else {
				return false;
			}
		
		case "ore_resource":
			//take the ore while the reservoir base is built and has no lead pipe
			if(GetHasOre()==false&&reservoir.GetBaseBuilt()&&reservoir.GetHasLeadPipe()==false){
				if(VillagerInteractingIsCarrying("ore_resource")||VillagerInteractingIsCarrying("leadpipe"))
					return false;
				return true;
			}
			
			
			break;
		}
		
		return defaultTrue;
	}
	
	/// <summary>
	/// A villager aborting while holding a product gets that product's two ingredients restored on
	/// the anvil. Any other loaded ingredient goes back to its source: gold to the pan, ore to the
	/// reservoir, metal to the inventory. A non-villager, or a villager holding none of the three
	/// products, changes nothing.
	/// </summary>
	public override void InteractionAborted( InteractiveObject other ) {
		Villager villager = other as Villager;
		if (villager == null) {
			return;
		}
		
		if (villager.HasCarryingObject("waterWheelCenterPiece")) {
			saveRef.hasMetal = true;
			saveRef.hasLavaDrop = true;
			if(GetHasGoldNugget()){
				goldpan.ReturnedGold();				
				saveRef.hasGoldNuggets = false;
			}
			if(GetHasOre()){
				reservoir.ReturnOre();
				saveRef.hasOre = false;
			}
			Save();
			UpdateState();
		}
		else if(villager.HasCarryingObject("goldnugget")){
			saveRef.hasGoldNuggets = true;
			saveRef.hasLavaDrop = true;
			if(GetHasMetal()){
				GameSave.GainItem("metal_resource", "resource");
				saveRef.hasMetal = false;
			}
			if(GetHasOre()){
				reservoir.ReturnOre();
				saveRef.hasOre = false;
			}
			Save();
			UpdateState();
		}
		else if(villager.HasCarryingObject("leadpipe")){
			saveRef.hasOre = true;
			saveRef.hasLavaDrop = true;
			if(GetHasGoldNugget()){
				goldpan.ReturnedGold();
				saveRef.hasGoldNuggets = false;
			}
			if(GetHasMetal()){
				GameSave.GainItem("metal_resource", "resource");
				saveRef.hasMetal = false;
			}
			Save();
			UpdateState();
		}
		
	}
	
	/// <summary>
	/// Each known item sets its flag, saves and redraws, and unknown items are ignored.
	/// </summary>
	public override void HandleGive(Villager source, string item) {
		
		switch( item ) {
		case "forgebucket_resource":
			saveRef.hasLavaDrop = true;
			Save();	
			UpdateState();
			break;
		
		case "metal_resource":
			saveRef.hasMetal = true;
			Save();
			UpdateState();
			break;
		case "goldnuggets":
			saveRef.hasGoldNuggets = true;
			Save();
			UpdateState();
			break;
		case "orepiece":
			saveRef.hasOre = true;
			Save();
			UpdateState();
			// The reservoir is refreshed too after ore arrives.
			reservoir.UpdateState();
			break;
		
		}
		
	}
	#endregion
	
}
