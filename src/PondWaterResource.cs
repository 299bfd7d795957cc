/*
 * A pond gathering spot that depends on rain and a snake nest. Gathering and gather potions are
 * refused while the nest has poisoned it without an antidote, or while rain is under 0.025.
 * UpdateState hides the water below that rain level, reprinting its collision shape with shallow
 * water turned to dirt, and tints it green while poisoned.
 */
using System.Collections.Generic;
using UnityEngine;

public class PondWaterResource : ResourceGatheringSpot
{
	[SerializeField] private SnakeNest nest;

	[SerializeField] private Color green;

	/// <summary>
	/// Records which shape is printed, so a reprint happens only when rain crosses the threshold.
	/// </summary>
	private bool water = true;

	public override bool CanCollect(ref string failReason, ref string failIcon)
	{
		if (nest.GetHasPoisoned() && !nest.GetHasAntidote())
		{
			failReason = "eSayGreenWaterPond";
			failIcon = "bad_action";
			return false;
		}
		if (MapEffectsController.RainAmount < 0.025f)
		{
			failReason = "eSayNoRainPond";
			failIcon = "bad_action";
			return false;
		}
		return base.CanCollect(ref failReason, ref failIcon);
	}

	public override bool CanApplyGatherPotion()
	{
		if (nest.GetHasPoisoned() && !nest.GetHasAntidote())
		{
			return false;
		}
		if (MapEffectsController.RainAmount < 0.025f)
		{
			return false;
		}
		return base.CanApplyGatherPotion();
	}

	public override void UpdateState()
	{
		mySprite.enabled = MapEffectsController.RainAmount >= 0.025f;
		if (!mySprite.enabled && water)
		{
			water = false;
			collisionPrintShape.CustomPrint(new Dictionary<string, string>
			{
				{ "shallow_water", "dirt" }
			});
		}
		else if (mySprite.enabled && !water)
		{
			water = true;
			collisionPrintShape.PrintShape();
		}
		if (nest.GetHasPoisoned() && !nest.GetHasAntidote())
		{
			if (mySprite.color != green)
			{
				mySprite.color = green;
			}
		}
		else if (mySprite.color != Color.white)
		{
			mySprite.color = Color.white;
		}
	}

	public override void OnPropertiesLoaded()
	{
		base.OnPropertiesLoaded();
		// Applies the current rain and poison state as soon as properties are loaded.
		UpdateState();
	}
}
