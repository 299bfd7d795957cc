/*
 * Shows the wood for the wheel only while the wheel is in WoodOrganized. A villager can work on it
 * only after the science board has the water wheel plans done and the requirement checks pass.
 * Finishing the work moves the wheel on to BaseBuilt.
 */
using UnityEngine;

public class WoodWaterWheel : InteractiveObject
{
	[SerializeField] private WaterWheel waterWheel = null;
	[SerializeField] private ScienceBoard scienceBoard = null;
	
	public override void UpdateState()
	{
		WaterWheel.States state = waterWheel.GetState();
		if(state == WaterWheel.States.WoodOrganized)
		{
			gameObject.SetActive(true);
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
	
	public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
	{
		if(other.ObjectType == "Villager")
		{
			Villager villager = other as Villager;
			if(!scienceBoard.GetWaterWheelCompleted())
			{
				// Without plans the villager shows a thought bubble every time. A failure event is
				// sent only when the player started the interaction.
				villager.SetCurrentThought("eSayNeedPlans",villager.Identifier);
				if(userInteraction) 
				{
					villager.SendRequirementFailEvent("woodWaterWheel-plan","noPlans");
				}
				return false; 
			}
			string failure = string.Empty;
			if(!MeetsRequirement(villager, out failure, true))
			{
				if(userInteraction) 
				{
					villager.SendRequirementFailEvent("woodWaterWheel-plan",failure);
				}
				return false;
			}
			return base.InteractWithObject(source, other,userInteraction);
		}
		// Only villagers can interact with the wood.
		return false;
	}

	public override bool AdvanceState(Villager source)
	{
		if(waterWheel.GetState() == WaterWheel.States.WoodOrganized )
		{
			waterWheel.HandleBaseBuilt();
		}
		return true;
	}

	public override bool MeetsRequirement (Villager villager, out string failure, bool defaultTrue = true)
	{
		if(waterWheel.GetState() != WaterWheel.States.WoodOrganized)
		{
			// Any state other than WoodOrganized means the base is already under way, so the base
			// class check does not run.
			failure = "alreadyStarted";
			return false;
		}
		return base.MeetsRequirement(villager, out failure, defaultTrue);
	}
}
