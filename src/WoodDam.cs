/*
 * Controls the dam that blocks the water at the start. AdvanceState alternates: the first call
 * picks it up and hides it, and the second call reports the wood as moved. Reporting it moved puts
 * the wheel in WoodOrganized, which hides the dam for good.
 */
using UnityEngine;

public class WoodDam : InteractiveObject
{
	[SerializeField] private WaterWheel waterWheel = null;
	
	private bool carried;
	private bool moved;
	
	public bool Untouched()
	{
		// False once the dam has been picked up or moved. The wheel then shows its dam sprite.
		return (gameObject.activeInHierarchy && !moved && !carried );
	}
	
	public override void UpdateState()
	{
		WaterWheel.States state = waterWheel.GetState();
		if(state == WaterWheel.States.WaterBlocked)
		{
			if(carried)
			{
				gameObject.SetActive(true);
			}
			else
			{
				gameObject.SetActive(true);
			}
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
	{
		if(moved)
		{
			// Once the dam has been moved, a villager gets the quick plan.
			return "woodDamMoveQuick";
		}
		return "woodDamMove";
	}
	
	public override bool AdvanceState(Villager source)
	{
		if(!carried)
		{
			carried = true;
			moved = true;
			gameObject.SetActive(false);
			waterWheel.UpdateState();
		}
		else
		{
			carried = false;
			moved = false;
			waterWheel.HandleWoodMoved();
		}
		
		return true;
	}

	public override void InteractionAborted(InteractiveObject other)
	{
		if(carried)
		{
			// An aborted carry leaves the dam at the other object's position, still marked as
			// moved.
			transform.position = other.transform.position;
			carried = false;
			gameObject.SetActive(true);
			UpdateInterestRectPositionOnly();
		}
	}
}
