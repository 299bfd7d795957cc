/*
 * Runs a fire pit that needs a coconut husk and dry wood, is lit by a villager, and generates
 * resources through its ResourceGeneratingSpot base only while burning. Gifts in HandleGive and
 * the step in AdvanceState change the FirePitSave, then Save and UpdateState redraw the pit and
 * the diamond. A cold rock can be heated on a lit fire. Once the fire has burned long enough with
 * the blue statue revealed, water puts it out and leaves a diamond to collect.
 */
using UnityEngine;
using System;

public class FirePit : ResourceGeneratingSpot 
{
	[SerializeField]
	GameObject fireEffect;

	[SerializeField]
	GameObject diamond;

	[SerializeField]
	StatueBaseBlue blueStatueBase;

	FirePitSave saveRef;

	public override string ObjectType
	{
		get
		{
			return "FirePit";
		}
	}

	public override bool Savable () 
	{
		return true;
	}

	[SerializeField]
	GameObject heatingRock;
	/// <summary>
	/// Neither flag is saved, so a reload drops a rock being heated and a diamond being carried.
	/// </summary>
	bool isHeatingRock = false;
	bool carryingDiamond = false;

	public bool GetIsHeating()
	{
		return isHeatingRock;
	}

	public bool GetHasHusk()
	{
		return saveRef.hasHusk;
	}
	
	public bool GetHasWood()
	{
		return saveRef.hasWood;
	}

	public bool GetStarted()
	{
		return saveRef.started;
	}

	public void Extinguish()
	{
		saveRef.started = false;
		fireEffect.SetActive (false);
		Save ();
		UpdateState ();
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave (id);
		saveRef = save as FirePitSave;
		if (saveRef == null)
		{
			saveRef = new FirePitSave();
			saveRef.id = id;
			// A new save starts the collect timer now, with the recharge time plus a random extra.
			saveRef.lastCollect = GameSystem.GetVillageDateTime ();
			saveRef.nextCollectTime = properties.rechargeTime + RandomController.GetFloat (properties.rechargeTimeRand);
			save = saveRef;
			Save();
		}

		// A save that is lit but has no start time takes the village start date, so the burn-time
		// check has a reference point.
		if (saveRef.started && saveRef.startedTime == new DateTime (0))
		{
			saveRef.startedTime = GameSave.VillageStartedDate;
		}

		SetZ (0f);
		heatingRock.SetActive (false);
		fireEffect.SetActive (saveRef.started);
		UpdateState ();
	}



	public override string DecidePlan(Villager source,ref string failreason, ref string failicon, bool fromHut = false)
	{
		DebugTool.LogError ("fire pit decide plan", null);

		InteractiveObject carryingObject = source.GetCarryingObject ();
		if (carryingObject != null)
		{
			switch( carryingObject.Identifier )
			{
			case "water_resource":
				// Water puts the fire out only while part B of the blue statue is not yet done.
				if (blueStatueBase.GetPartB () == false)
				{
					DebugTool.LogError ("fire pit wants water has water", null);
					failreason=string.Empty;
					failicon = string.Empty;
					return "firePitExtinguish";
				}
				break;
			}
		}
			
		// An unlit pit offers the diamond first, then lighting if both fuels are present. Anything
		// else yields no plan, with a reason naming the first missing fuel; for example, husk
		// without wood gives firePitNoWood.
		if (saveRef.started==false) {
			if (diamond.activeSelf == true) {
				failreason=string.Empty;
				failicon = string.Empty;
				return "firepitDiamond";
			}

			if (saveRef.hasHusk && saveRef.hasWood) {
				return "firepitStart";
			}
		}

		failreason = string.Empty;
		failicon = string.Empty;

		if (saveRef.hasHusk == false) 
		{
			failreason = "firePitNoHusk";
			failicon = "confused";
		} 
		else
		if (saveRef.hasWood == false) 
		{
			failreason = "firePitNoWood";	
			failicon = "confused";
		}

		return string.Empty;
	}

	public override void HandleGive(Villager source, string item)
	{
		switch (item)
		{
		case "coconuthusk":
			saveRef.hasHusk = true;
			GameSave.TriggerOnce("FirePit-Husk");
			
			break;
		case "drywood":
			saveRef.hasWood = true;
			GameSave.TriggerOnce("FirePit-DryWood");
			
			// Wood given to a lit pit makes it available and generates at once.
			if( saveRef.started ) {
				MakeAvailable();
				Generate();
			}
			break;
		case "coldrock":
			// A cold rock heats only on a lit pit with no other rock heating. Otherwise the
			// villager shakes its head and the method returns without saving.
			if (saveRef.started && !isHeatingRock) {
				isHeatingRock = true;
				heatingRock.SetActive( true );
			} else {
				source.ShowBubble( "bad_action", 4.5f );
				source.SetIdlePlan( "shake_head", true, true );
				source.SetCurrentThought( "eNeedFire", source.Identifier );
				return;
			}
			break;
		// Water ends the fire and leaves a diamond in the pit.
		case "water_resource":
			saveRef.started = false;
			saveRef.hasDiamond = true;
			fireEffect.SetActive( false );
			break;
		}

		Save ();
		UpdateState ();
	}

	public void HandleDiamondGiven()
	{
		if (saveRef.hasDiamond)
		{
			saveRef.hasDiamond = false;
			Save ();
			UpdateState ();
		}
	}

	public override void UpdateState ()
	{

		// The diamond stays hidden while a villager carries it, even though hasDiamond is still
		// set.
		diamond.SetActive(saveRef.hasDiamond && !carryingDiamond);
		
		// The sprite shows the fuel: 3 for both, 2 for wood only, 1 for husk only, 0 for none.
		if (saveRef.hasHusk && saveRef.hasWood)
		{
			mySprite.sprite = AssetLoader.GetSprite("FirePit-FirePit_3",this);
		} else
		if (saveRef.hasWood)
		{
			mySprite.sprite = AssetLoader.GetSprite("FirePit-FirePit_2",this);
		}
		else
		if (saveRef.hasHusk)
		{
			mySprite.sprite = AssetLoader.GetSprite("FirePit-FirePit_1",this);
		}
		else
		{
			mySprite.sprite = AssetLoader.GetSprite("FirePit-FirePit_0",this); 
		}
	}

	/// <summary>
	/// Acts only when both fuels are present, and does one thing per call: finishes a heating rock,
	/// lets a villager pick up the diamond, or lights the pit.
	/// </summary>
	public override bool AdvanceState (Villager source)
	{
 
		//finished
		if (saveRef.hasHusk && saveRef.hasWood) 
		{
			if (isHeatingRock)
			{
				isHeatingRock = false;
				heatingRock.SetActive (false);
			}
			else
			if (saveRef.hasDiamond && source.IsDoingPlan ("firepitDiamond")) {
				carryingDiamond = true;
				UpdateState ();
			}
			else
			if (saveRef.started == false)
			{
				// The start time is kept from the first lighting, so relighting does not reset the
				// burn time that IsDiamondReady measures. Lighting also clears any diamond.
				if (saveRef.startedTime == new DateTime (0))
				{
					saveRef.startedTime = GameSystem.GetGameDateTime ();
				}
				saveRef.hasDiamond = false;
				saveRef.started = true;
				GameSave.TriggerOnce("FirePit-Fire");
				fireEffect.SetActive (true);
				Save ();
				UpdateState ();
			}

		} 


		return true;
	}

	public override bool CanGenerate ()
	{
		if (saveRef == null || saveRef.started == false)
		{
			return false;
		}
		return base.CanGenerate ();
	}

	public override bool CanApplyGatherPotion ()
	{
		if (saveRef == null || saveRef.started == false)
		{
			return false;
		}
		return base.CanApplyGatherPotion ();
	}

	public override void InteractionAborted(InteractiveObject other)
	{
		if (isHeatingRock)
		{
			isHeatingRock = false;
			heatingRock.SetActive (false);
		}

		Villager villager = other as Villager;
		// Aborting while holding the diamond shows it in the pit again.
		if (villager!=null && villager.HasCarryingObject("diamond"))
		{
			carryingDiamond = false;
			UpdateState ();
		}
	}

	/// <summary>
	/// Ready once the blue statue is revealed without part B, the pit is lit or holds a diamond,
	/// and at least 65 game hours have passed since startedTime. For example, a pit lit 70 hours
	/// ago gives true.
	/// </summary>
	public bool IsDiamondReady()
	{
		if( !blueStatueBase.GetPartB() && blueStatueBase.GetRevealed() )
		{
			if (saveRef.started || saveRef.hasDiamond)
			{		
				TimeSpan span = GameSystem.GetGameDateTime().Subtract(saveRef.startedTime);
				DebugTool.LogError ("fire pit wants water craft req on for " + span.TotalHours + " hours", null);			
				if (span.TotalHours >= 65f)
				{
					return true;
				}
			
			}
		}
		return false;
	}

	public override bool MeetsCraftedObjectRequirement (Villager villager, string craftedId, ref string message, bool defaultTrue = true)
	{	
		message = string.Empty;

		// Allows crafting water for this pit under the same 65-hour rule, but only while the pit
		// is lit.
		if (craftedId == "water_resource" && blueStatueBase.GetPartB() == false && blueStatueBase.GetRevealed() == true && saveRef.started)
		{
			TimeSpan span = GameSystem.GetGameDateTime().Subtract(saveRef.startedTime);
			DebugTool.LogError ("fire pit wants water craft req on for " + span.TotalHours + " hours", null);
			if (span.TotalHours >= 65f)
			{
				return true;
			}
		
		}
		return false;
	}


	public override bool MeetsRequirement (Villager villager, out string failure, bool defaultTrue = true)
	{
		failure = string.Empty;
		InteractiveObject carryingObject = villager.GetCarryingObject ();
		if (carryingObject != null)
		{
			// A villager carrying water always passes, ahead of the base checks.
			switch( carryingObject.Identifier )
			{
			case "water_resource":
				DebugTool.LogError ("fire pit wants water req", null);
				return true;
			}
		}
		return base.MeetsRequirement (villager, out failure, defaultTrue);
	}


}
