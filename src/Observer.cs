/*
 * Defines a villager that takes no part in the village simulation and only appears, walks in from
 * off screen and hides. Most simulation, decision and totem overrides are empty or return false,
 * -1 or none, it is not saved, and touch input passes over it. Its behaviour runs entirely through
 * idle plans: DecideWhatToDo picks a hide plan, or a do-nothing plan while a tutorial runs.
 * AdvanceState keeps that plan at obs_hidden. When a path arrives, HandlePath trims it and GotPath
 * moves the observer forward along it to just outside the camera view.
 */
using UnityEngine;
using System.Collections.Generic;
using VeltaliaGridAStar;
using Tutorial;

public class Observer : Villager
{
    public override void ApplyTotemModifiers(string totemId, string type, float bonus)
	{
	}
	
    public override void UpdateTotems()
	{
	}
	
    public override void UpdateModifiers()
	{
	}
	
	public override void UpdateNecklace()
	{
	}
	
    public override void CanDrag(GameInputControl handler)
	{
	}
	
    public override void TouchStart(GameInputControl handler)
	{
		// Lets the touch pass on to whatever else is under it, so the observer cannot be selected
		// or dragged.
		handler.SkipThisObject();
	}
	
    public override bool Savable()
	{
		return false;
	}
	
    public override float ExtraLife()
	{
		return 0;
	}
	
    public override int Age()
	{
		return -1;
	}
	
    public override float PreciseAge()
	{
		return -1;
	}
	
    public override int LastAge()
	{
		return -1;
	}
	
    public override float PreciseLastAge()
	{
		return -1;
	}
	
    public override bool MeetsRequirement (Villager villager, out string failure, bool defaultTrue = true)
	{
		// Always refuses with an empty reason, so no requirement check ever passes for the
		// observer.
		failure = string.Empty;
		return false;
	}
	
    public override void SetScale()
	{
		// Fixed at 1 for body and head, with no age-based scaling.
		animationController.BodyScale = 1;
		animationController.HeadScale = 1;
	}
	
    public override string Name
	{
		get
		{
			return "Observer";
		}
		set
		{
		}
	}
	
    public override string FirstName
	{
		get
		{
			return "Observer";
		}
	}
	
	
    public override string LastName
	{
		get
		{
			return string.Empty;
		}
	}
	
    public override bool AttemptSkill(string skill, string item = null)
	{
		return true;
	}
	
    public override bool DecideOnChildBehavior()
	{
		return false;
	}
	
    public override bool DecideOnCuriousBehavior()
	{
		return false;
	}
	
    public override bool ChanceOfDisease()
    {
        return false;
    }

    public override bool DecideOnDayToDayBehavior()
	{
		return false;
	}
	
    public override bool DecideOnEnlightenedBehavior()
	{
		return false;
	}
	
    public override bool DecideOnExoticBehavior()
	{
		return false;
	}
	
    public override bool DecideOnIdle(int chanceOfBeingIdle)
	{
		return false;
	}
	
    public override bool DecideOnInteraction(Villager target)
	{
		return false;
	}
	
    public override bool DecideOnRecreation()
	{
		return false;
	}
	
    public override bool DecideOnSickBehavior(int chanceOfDoing)
	{
		return false;
	}
	
    public override bool IsBusyWithAnotherVillager()
	{
		return false;
	}
	
    public override bool DecideOnAutoBreed()
	{
		return false;
	}

	public override SkillType DecideOnWork()
	{
		return SkillType.none;
	}
	
    public override void DecideWhatToDo()
	{
		if(!TutorialController.AnyTutorialActive())
		{
			// During a tutorial it stays put instead of going to hide.
			SetIdlePlan("obs_goHide",true,true);
		}
		else
		{
			SetIdlePlan("obs_nothing",true,true);
		}
	}
	
    public override bool InitiateWorkPlan(SkillType skill)
	{
		return false;
	}
	
    public override void SetNecklace(string id)
	{
	}
	
    public override void SimFoodEaten()
	{
	}
	
    public override void SimPregnancy()
	{
	}
	
    public override bool SimSickness()
	{
		return false;
	}
	
    public override void SimWork()
	{
	}

    public override void SimAutoBreed()
	{
	}

    public override string Identifier
    {
        get
        {
            return "Observer";
        }
    }
	
    protected override void InitPosition()
	{
		// Starts at a fixed world point, and the current and destination nodes are both the tile
		// under it.
		transform.position = new Vector3(1500,1090);
		MapController.TileNode node = MapController.GetTileAt(transform.position);
		SetPosition(transform.position);
		currentNode = node;
		destinationNode = node;
	}
	
	public override void ShowBubble(string spriteId, float time = 4.5F)
	{
	}
	
    protected override void GotPath()
	{
		if(currentPath != null)
		{
			// Builds the orthographic view rectangle in world units. Height is twice
			// orthographicSize and width is height times aspect, centred on the camera, so size 5
			// at aspect 1.6 gives 16 by 10.
			Camera cam = CameraController.instance.MainCamera;
			Vector2 camSize = new Vector2(cam.orthographicSize*cam.aspect*2.0f, cam.orthographicSize*2.0f);
			Rect camArea = new Rect((Vector2)cam.transform.position-camSize*0.5f, camSize);
			
			Vector3 closestPoint = transform.position;
			// Walks from the start of the path and stops at the first node inside the view. With
			// nodes 0 to 2 off screen and node 3 visible, the observer jumps to node 2 and the
			// step becomes 2. If node 0 is already visible, it stays where it is and the step
			// stays at what HandlePath set.
			for(int i = 0; i < currentPath.Count; ++i)
			{
				Vector3 pos = (Vector3)currentPath[i].Data.GetWorldPosition();
				if(!camArea.Contains(pos))
				{
					closestPoint = pos;
					currentPathStep = i;
				}
				else
				{
					break;
				}
			}
			transform.position = closestPoint;
			// On the last step it heads for the exact destination rather than the tile centre.
			if(currentPathStep == currentPath.Count-1)
			{
				currentPathStepDestination = destination;
			}
			else
			{
				currentPathStepDestination = (Vector3)(currentPath[currentPathStep].Data.GetWorldPosition());
			}
			currentNode = currentPath[currentPathStep].Data;
		}
	}
	
	/// <summary>
	/// this is a special advance state...so we really don't want our observer doing anything...so for now we always check the plan and make sure they "full" from the hide action, or go and hide before starting the hide action.
	/// </summary>
	/// <returns>The state.</returns>
	/// <param name="source">Source.</param>
    public override bool AdvanceState(Villager source)
	{
		// Both hide plans end in obs_hidden and report false. Any other plan returns true, and no
		// base behaviour runs either way.
		if(plans.Count > 0)
		{
			if(plans[0].plan.id == "obs_hidden")
			{
				SetIdlePlan("obs_hidden",true,true);
				return false;
			}
			else if(plans[0].plan.id == "obs_goHide")
			{
				SetIdlePlan("obs_hidden",true,true);
				return false;
			}
		}
		return true;
	}
	
	protected override void HandlePath(bool success, List<VeltaliaGridAStar.Node<MapController.TileNode>> path)
	{
        #region findPath
		// A path of one node holds only the start tile, so it is treated like a failed search.
		if(success && path.Count > 1)
		{
			//set up path info
			currentPath = path;
			
			// Remove the first node, which is our start node
            currentPath.RemoveAt(0);
			currentPathStep = 0;
			if(currentPath.Count > 1)
			{
				currentPathStepDestination = (Vector3)(path[0].Data.GetWorldPosition());
			}
			else
			{
				currentPathStepDestination = destination;
			}
			
		}
		else
		{
			//nullify path
			currentPath = null;
			currentPathStep = 0;
			currentPathStepDestination = destination;
			// Only when the observer is at least about 1.4 tiles from its goal does it give up by
			// switching plan. For 32 by 16 tiles the squared threshold is 2*32*16 = 1024, which is
			// 32 units. Closer than that, it keeps heading to the destination directly.
			if( (Vector2.zero+destination - (Vector2)(transform.position)).sqrMagnitude >= 2*MapController.TileSize.x*MapController.TileSize.y)
			{
				if(!TutorialController.AnyTutorialActive())
				{
					SetIdlePlan("obs_hidden",true,true);
				}
				else
				{
					SetIdlePlan("obs_nothing",true,true);
				}
			}
			
		}
		
		// Runs in both branches, and on failure it returns at once because currentPath is null.
		GotPath();
		
		//mark our status
		waitingForPath = false;
        #endregion
	}
}
