/*
 * Tracks a table where villagers bring dough, apple, rhubarb or fish, assemble an uncooked pie,
 * have it cooked in the linked oven, and then eat cooked pies or stew bowls for skill gains. All
 * progress lives in a DinnerTableSave set up by LoadInteractiveObjectSave, and the getters fall
 * back to false or zero while it is absent. HandleGive and AdvanceState change the save, then call
 * Save and UpdateState, which mirrors the save onto the child objects. DecidePlan picks the
 * villager's next plan by a fixed priority, and a cooked fish pie goes to the bear while the bear
 * is not away.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DinnerTable : InteractiveObject 
{
	/// <summary>
	/// Persisted state, null until LoadInteractiveObjectSave runs, which is why every getter checks
	/// it first.
	/// </summary>
	DinnerTableSave saveRef;
	[SerializeField]
	private GameObject doughResource;
	[SerializeField]
	private GameObject appleResource;
	[SerializeField]
	private GameObject rhubarbResource;
	[SerializeField]
	private GameObject pieUncooked;
	[SerializeField]
	private GameObject pieCooked;
	[SerializeField]
	private GameObject[] stewBowls;
	[SerializeField]
	private GameObject fish;

	[Space]
	[SerializeField]
	OvenSpot oven;
	[SerializeField]
	StatueBase redStatue;
	[SerializeField]
	Bear bear;

	/// <summary>
	/// Set by DecidePlan when it sends an uncooked pie to the oven, and read by GetPieToCook to
	/// name the cooked result. It is not saved, so it resets to false on reload.
	/// </summary>
	bool servingFishPie = false;


	public override string ObjectType
	{
		get
		{
			return "DinnerTable";
		}
	}

	public override bool Savable () 
	{
		return true;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave (id);
		// If the stored save is missing or of another type, a fresh one with this id replaces it,
		// so saveRef is non-null after loading.
		saveRef = save as DinnerTableSave;
		if (saveRef == null)
		{
			saveRef = new DinnerTableSave();
			saveRef.id = id;
			save = saveRef;
		} 

		UpdateState ();
	}

	public bool GetHasDough()
	{
		if (saveRef == null)
			return false;

		return saveRef.hasDough;
	}

	public bool GetHasApple()
	{
		if (saveRef == null)
			return false;

		return saveRef.hasApple;
	}

	public bool GetHasRhubarb()
	{
		if (saveRef == null)
			return false;

		return saveRef.hasRhubarb;
	}

	public bool GetHasUncookedPie()
	{
		if (saveRef == null)
			return false;

		return saveRef.pieMade;
	}

	public bool GetHasUncookedFishPie()
	{
		if (saveRef == null)
			return false;

		return saveRef.fishPie;
	}

	public int GetCookedPie()
	{
		if (saveRef == null)
			return 0;

		return saveRef.pieCooked;
	}

	public int GetCookedFishPie()
	{
		if (saveRef == null)
			return 0;

		return saveRef.fishPieCooked;
	}

	public bool GetCookedPieOnce()
	{
		if (saveRef == null)
			return false;

		return saveRef.pieCookedOnce;
	}


	public bool GetStewAllEaten()
	{
		if (saveRef == null)
			return false;
		return saveRef.stewAllEaten;
	}

	public int GetStewBowls()
	{
		if (saveRef==null)
			return 0;
		return saveRef.stewBowls;
	}

	public bool GetHasFish()
	{
		if (saveRef == null)
			return false;

		return saveRef.hasFish;
	}


	public override void UpdateState ()
	{
		doughResource.SetActive (GetHasDough ());
		appleResource.SetActive (GetHasApple ());
		rhubarbResource.SetActive (GetHasRhubarb ());
		// The uncooked pie hides once the oven reports "uncooked_pie" as its loaded item, so the
		// pie is not drawn in two places.
		pieUncooked.SetActive ((GetHasUncookedPie() || GetHasUncookedFishPie()) && oven.GetLoadedItem () !="uncooked_pie");
		pieCooked.SetActive (GetCookedPie () > 0 || GetCookedFishPie ()>0);

		fish.SetActive (GetHasFish ());
		// Shows the first GetStewBowls() bowls. With 2 bowls left and three bowl objects, indices
		// 0 and 1 show and index 2 hides.
		for (int i=0; i<stewBowls.Length; i++)
		{
			stewBowls[i].SetActive (i<GetStewBowls ());
		}


	}

	/// <summary>
	/// Restores visuals after an aborted interaction, such as a pie that DecidePlan hid, and
	/// refreshes the bear while a cooked fish pie is waiting for it.
	/// </summary>
	public override void InteractionAborted(InteractiveObject other)
	{
		UpdateState ();
		if (GetCookedFishPie () > 0 && bear.GetIsAway () == false) {
			bear.UpdateState ();
		}

	}

	/// <summary>
	/// Names the item the oven should produce, based on the last uncooked pie DecidePlan sent off.
	/// </summary>
	public string GetPieToCook()
	{
		if (servingFishPie)
		{
			return "fish_pie";
		}
		return "cooked_pie";
	}

	/// <summary>
	/// Priority order: place a carried ingredient the table lacks, refuse any other carried item,
	/// eat stew, eat cooked pie, handle a cooked fish pie, cook an uncooked pie, then assemble a
	/// pie. Eating plans change the save here rather than in AdvanceState. An empty return means no
	/// plan, and in that case failreason and failicon say why.
	/// </summary>
	public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
	{
		List<string> carrying = source.GetCarryingObjectIds ();
		if (carrying.Contains ("dough_resource") && GetHasDough () == false) {
			
			failreason = string.Empty;
			failicon = string.Empty;

			return "dinnertable-dough";
		}

		if (carrying.Contains ("apple_resource") && GetHasApple () == false) {
			failreason = string.Empty;
			failicon = string.Empty;
			return "dinnertable-apple";
		}

		if (carrying.Contains ("rhubarb_resource") && GetHasRhubarb () == false) {
			failreason = string.Empty;
			failicon = string.Empty;

			return "dinnertable-rhubarb";
		}

		// Reached when the villager carries something the table cannot take, including an
		// ingredient the table already has.
		if (carrying.Count > 0) {
			failreason="eSayHandsAreFull";
			failicon = "bad_action";
			source.SendRequirementFailEvent("dinnertable-plan", "carrying");
			return string.Empty;
		}

		// Stew is eaten before any pie. Eating the last bowl sets stewAllEaten and activates part
		// A of the red statue; for example, stewBowls going from 1 to 0 triggers both.
		if (GetStewBowls () > 0)
		{
			failreason = string.Empty;
			failicon = string.Empty;
			saveRef.stewBowls--;
			if (saveRef.stewBowls <= 0)
			{
				saveRef.stewBowls = 0;
				saveRef.stewAllEaten = true;
				redStatue.ActivatePartA ();
			}
			source.ModifySkill(SkillType.farming, 3);
			source.ModifySkill(SkillType.crafting, 3);
			source.ModifySkill(SkillType.healing, 3);
			source.ModifySkill(SkillType.research, 3);
			Save ();
			UpdateState ();
			return "eatStew";
		}

		if (GetCookedPie () > 0) {
			failreason = string.Empty;
			failicon = string.Empty;
			saveRef.pieCooked--;
			if (saveRef.pieCooked <= 0)
			{
				saveRef.pieCooked = 0;
			}
			source.ModifySkill(SkillType.farming, 3);
			source.ModifySkill(SkillType.crafting, 3);
			source.ModifySkill(SkillType.healing, 3);
			source.ModifySkill(SkillType.research, 3);
			Save ();
			UpdateState ();
			return "eatPie";
		}


		if (GetCookedFishPie () > 0) {
			// With the bear away, the fish pie is eaten like a normal one but gives larger farming
			// and crafting gains. Otherwise the cooked pie is hidden and the plan takes it to the
			// bear, and PieGivenToBear later clears the count.
			if (bear.GetIsAway ()==true) {			
				failreason = string.Empty;
				failicon = string.Empty;
				saveRef.fishPieCooked--;
				if (saveRef.fishPieCooked <= 0)
				{
					saveRef.fishPieCooked = 0;
				}
				source.ModifySkill(SkillType.farming, 10);
				source.ModifySkill(SkillType.crafting, 5);
				source.ModifySkill(SkillType.healing, 3);
				source.ModifySkill(SkillType.research, 3);
				Save ();
				UpdateState ();
				return "eatPie";
			} else {
				failreason = string.Empty;
				failicon = string.Empty;
				pieCooked.SetActive (false);
				return "giveBearPie";
			}
		}

		if (GetHasUncookedPie () || GetHasUncookedFishPie ())
		{
			// If both flags are set, the fish pie wins because its check runs last.
			if (GetHasUncookedPie ()) {
				servingFishPie = false;
			}
			if (GetHasUncookedFishPie ()) {
				servingFishPie = true;
			}
			// Cooking needs an oven that is hot and empty. Otherwise the villager reports that the
			// pie needs a hot oven.
			if (oven.GetFurnaceHot() == false || oven.GetFurnaceLoaded () == true)
			{
				failreason = "pieNeedsHotOven";				
				failicon = "bad_action";
				source.SendRequirementFailEvent("dinnertable-plan", "noHeat");
				return string.Empty;
			}
			// Hidden straight away as the villager picks the pie up. If the plan is aborted,
			// InteractionAborted brings it back through UpdateState.
			pieUncooked.SetActive (false);
			failreason = string.Empty;
			failicon = string.Empty;
			return "cookPie";
		}


		// Fish plus dough is enough for a fish pie, so this check runs before the three-ingredient
		// count.
		if (GetHasFish() && GetHasDough())
		{
			return "makePie";
		}


		// Counts dough, apple and rhubarb. One or two present gives the not-enough message, and
		// all three lead to makePie; for example, dough and apple alone give 2, which fails.
		int ingredients = 0;
		if (GetHasDough())
		{
			ingredients++;
		}
		if (GetHasApple())
		{
			ingredients++;
		}
		if (GetHasRhubarb())
		{
			ingredients++;
		}


		if (ingredients == 0)
		{
			failreason = "tableFeedback";
			failicon = "bad_action";
			source.SendRequirementFailEvent("dinnertable-plan", "noIngredients");
			return string.Empty;
		}

		if (ingredients < 3)
		{
			failreason = "eSayNotEnoughIngredients";
			failicon = "bad_action";
			source.SendRequirementFailEvent("dinnertable-plan", "notEnoughIngredients");
			return string.Empty;
		}

		failreason = string.Empty;
		failicon = string.Empty;
		return "makePie";
	}

	/// <summary>
	/// Stew and cooked pie let any villager through, ahead of the crowding and skill checks. A
	/// villager with empty hands is turned away while another is already interacting. Dough plus
	/// fish needs master farming skill, and an uncooked fish pie needs a farming research level of
	/// at least 4.
	/// </summary>
	public override bool MeetsRequirement (Villager villager, out string failure, bool defaultTrue = true)
	{
		if (GetStewBowls () > 0)
		{
			failure = string.Empty;
			return true;
		}


		if (GetCookedPie () > 0) {
			failure = string.Empty;
			return true;
		}


		if (VillagerInteractingCount > 0 && villager.GetCarryingObjects ().Count == 0)
		{
			failure = "eTooManyInteraction";
			villager.SetCurrentThought("eTooManyInteractionThe",villager.Identifier,Identifier);
			return false;
		}

		if (GetHasDough () && GetHasFish () && villager.SkillFarming < GameSettings.masterSkillLevel) {
			villager.SetCurrentThought ("eSayNotEnoughFarmingSkill", villager.Identifier);
			failure = "farmingSkill";
			return false;
		}

		if (GetHasUncookedFishPie ())
		{
			SkillSet sk = GameSave.GetResearchState ();
			if (sk.farming < 4) {
				villager.SetCurrentThought ("eSayNotEnoughFarmingTech", villager.Identifier);
				failure = "farmingTech";
				return false;
			}
		}

		return base.MeetsRequirement(villager,out failure,defaultTrue);
	}

	/// <summary>
	/// Called once the bear has the fish pie. It zeroes all remaining pieces whatever the count.
	/// </summary>
	public void PieGivenToBear()
	{
		saveRef.fishPieCooked = 0;
		Save ();
		UpdateState ();
	}

	/// <summary>
	/// Allows crafting an ingredient for the table only while no pie of either kind is present, the
	/// table lacks that ingredient, and the oven's result is not a cooked pie.
	/// </summary>
	public override bool MeetsCraftedObjectRequirement (Villager villager, string craftedId, ref string message, bool defaultTrue = true)
	{

		if (GetCookedPie () <= 0 &&  GetHasUncookedPie () == false && GetCookedFishPie () <= 0 && GetHasUncookedFishPie () == false)
		{
			if (craftedId=="dough_resource" && !GetHasDough() && oven.GetResultItem()!="cooked_pie")
			{
				return true;
			}
			if (craftedId=="apple_resource" && !GetHasApple() && oven.GetResultItem()!="cooked_pie")
			{
				return true;
			}
			if (craftedId=="rhubarb_resource" && !GetHasRhubarb() && oven.GetResultItem()!="cooked_pie")
			{
				return true;
			}
		}
		return false;
	}

	public override void HandleGive (Villager source, string item)
	{
		// Stew refills the table to three bowls. Since "stew" matches no case below, the switch
		// does nothing more for it.
		if (item == "stew")
		{
			saveRef.stewBowls=3;
			Save ();
			UpdateState ();
		}

		switch (item) {
		case "dough_resource":
			// Dough is refused while a fruit pie is uncooked or cooked. The exception is when the
			// bear is active for the chapter and no fish pie exists, which lets dough start a fish
			// pie alongside.
			if (GetHasUncookedPie () == true || GetCookedPie () > 0) {
				if (bear.ActiveForChapter () == false || GetHasUncookedFishPie () == true || GetCookedFishPie () > 0) {
					return;
				}
			}
			if (saveRef != null && saveRef.hasDough == false) {
				saveRef.hasDough = true;
				Save ();
				UpdateState ();
			}
			break;

		case "apple_resource":
			if (GetHasUncookedPie () == false && GetCookedPie () <= 0)
			{
				if (saveRef != null && saveRef.hasApple == false)
				{
					saveRef.hasApple = true;
					Save ();
					UpdateState ();
				}
			}
			break;

		case "rhubarb_resource":
			if (GetHasUncookedPie () == false && GetCookedPie () <= 0)
			{
			if (saveRef != null && saveRef.hasRhubarb == false)
			{
				saveRef.hasRhubarb = true;
				Save ();
				UpdateState ();
			}
			}
			break;

		case "cooked_pie":
			if (GetHasUncookedPie () == false && GetCookedPie () <= 0)
			{
			if (saveRef != null)
			{
				saveRef.pieCookedOnce = true;
				// A cooked pie arrives as GameSettings.piePieces servings, which DecidePlan eats
				// one at a time. pieCookedOnce stays true afterwards.
				saveRef.pieCooked = GameSettings.piePieces;
				Save ();
				UpdateState ();
			}
			}
			break;
		case "fish_pie":
			if (GetHasUncookedFishPie () == false && GetCookedFishPie () <= 0)
			{
				// A fish pie or a fish is only accepted while the bear is not away.
				if (saveRef != null && bear.GetIsAway () == false)
				{
					saveRef.fishPieCooked = GameSettings.piePieces;
					Save ();
					UpdateState ();
				}
			}
			break;

		case "riverbassfish":
			if (GetHasUncookedFishPie () == false && GetCookedFishPie () <= 0)
			{
				if (saveRef != null && bear.GetIsAway () == false)
				{
					saveRef.hasFish = true;
					Save ();
					UpdateState ();
				}
			}
			break;
		}
	}

	/// <summary>
	/// Does the assembly step. All three fruit-pie ingredients become an uncooked pie; failing
	/// that, dough and fish become an uncooked fish pie; failing both, an existing uncooked pie or
	/// fish pie flag is cleared. The branches are exclusive, so one call makes at most one change.
	/// </summary>
	public override bool AdvanceState (Villager source)
	{
		if (saveRef == null)
			return true;

		//ready to make
		if (GetHasUncookedPie () == false && GetCookedPie () <= 0 && GetHasDough () && GetHasApple () && GetHasRhubarb ())
		{
			saveRef.hasApple = false;
			saveRef.hasDough = false;
			saveRef.hasRhubarb = false;
			saveRef.pieMade = true;
			Save ();
			UpdateState ();

		}
		else
		if (GetHasUncookedFishPie () == false && GetCookedFishPie () <= 0 && GetHasDough () && GetHasFish ())
		{
			saveRef.hasFish = false;
			saveRef.hasDough = false;
			saveRef.fishPie = true;
			Save ();
			UpdateState ();
		}
		else if (GetHasUncookedPie ())
		{
			saveRef.pieMade = false;
			Save ();
		}
		else if (GetHasUncookedFishPie ())
		{
			saveRef.fishPie = false;
			Save ();
		}

		return true;
	}


}
