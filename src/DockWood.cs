/*
 * Lets villagers pick up loose wood at the docks and carry it off to be nailed in, while Docks
 * keeps the counts. Each pickup hides one piece through Docks.HideWood, and an aborted pickup
 * shows it again.
 */
using UnityEngine;
using System;

public class DockWood : InteractiveObject 
{
	[SerializeField]
	Docks docks;

	public void SetInteractive(bool interactive)
	{
		if (interactive)
		{
			activeCollider = true;
			isPointOfInterest = true;
			UpdateInterestRect ();
			EventManager.Game.OnPointOfInterestActivated(this);
		} 
		else
		{
			DisablePointOfInterest(false);
		}
	}

	public override bool HasSpriteForOverlay()
	{
		return true;
	}

	public override string DecidePlan(Villager source,ref string failreason, ref string failicon, bool fromHut = false)
	{
		// The plan number is the count of unclaimed pieces plus one. For example, 3 pieces with 1
		// villager already interacting gives dockWood3.
		int numplan = (docks.GetWoodTotal() - VillagerInteractingCount)+1;

		return "dockWood"+numplan;
	}

	public override void HandleGive(Villager source, string item)
	{
		// Any item whose name starts with woodpile adds one gathered piece to the docks.
		if (item.StartsWith ("woodpile"))
		{
			docks.HandleWoodPile ();
		}

	}

	public override bool InteractWithObject(Vector3 source,InteractiveObject other,bool userInteraction)
	{
		// Refuses a new interaction once every loose piece is already claimed by an interacting
		// villager.
		if (docks.GetWoodTotal () <= VillagerInteractingCount) {
			return false;
		}		
		if (base.InteractWithObject (source, other, userInteraction))
			return true;
		return false;
	}


	public override void InteractionAborted(InteractiveObject other)
	{
		docks.ShowWood ();
	}

	public override bool AdvanceState (Villager source)
	{
		if (source.IsDoingAnyPlan (new string[]{ "dockWood1", "dockWood2", "dockWood3", "dockWood-plan" })) {
			docks.HideWood ();
		}		
		return true;

	}

}
