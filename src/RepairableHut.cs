/*
 * Tracks a hut's repair progress, fire state and one-time chapter 2 fire in a BreedingHutSave, and
 * turns progress into one of three sprite stages. AdvanceState adds one step per villager action,
 * reports analytics on the first and the completing step, and clamps progress at stepsToCompleted.
 * In chapter 2, OnVillagePrep can set the hut on fire once, which halves progress. Only a villager
 * carrying water may then approach, and handing over water puts the fire out. The repair tools on
 * the hut are shown only when it is unfixed and the village meets the tech requirement, so they
 * are refreshed on every tech upgrade.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepairableHut : InteractiveObject 
{
    private BreedingHutSave saveRef;

    [SerializeField]
    protected GameObject hammerRepair = null;
    [SerializeField]
    protected GameObject grindstoneRepair = null;
    [SerializeField]
    protected GameObject fireObject = null; 

    [SerializeField]
    protected int currentState = -1;
    [SerializeField]
    protected string spriteName = string.Empty;

    private void OnEnable()
    {
        EventManager.Game.TechLevelUpgraded += HandleTechLevelUpgraded;
    }

    private void OnDisable()
    {
        EventManager.Game.TechLevelUpgraded -= HandleTechLevelUpgraded;
    }

    private void HandleTechLevelUpgraded(SkillType skill)
    {
        UpdateState();
    }

    public override string ObjectType
    {
        get
        {
            return "RepairableHut";
        }
    }

    /// <summary>
    /// Subclasses can return false to opt out of the chapter 2 fire.
    /// </summary>
    public virtual bool CatchesFireChapter2()
    {
        return true;
    }
    
    public override bool Savable()
    {
        return true;
    }
    
    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        // Drops the last character of the current sprite name, so a sprite named hut0 gives hut,
        // and stages load as hut0, hut1 and hut2. The sprite name must have at least one
        // character.
        spriteName = mySprite.sprite.name.Remove(mySprite.sprite.name.Length - 1);

        saveRef = save as BreedingHutSave;
        if ( saveRef == null)
        {
            saveRef = new BreedingHutSave();
            saveRef.id = id;
            save = saveRef;
        }
        
        UpdateState();
        SetZ(0);
    }

    /// <summary>
    /// Missing save or properties count as unfixed. Otherwise the hut is fixed once progress
    /// reaches stepsToCompleted.
    /// </summary>
    public virtual bool IsFixed()
    {
        if(saveRef == null || properties == null)
            return false;

        if(GetProgress() >= properties.stepsToCompleted)
            return true;

        return false;
    }

    public virtual int GetProgress()
    {
        if(saveRef == null)
            return 0;

        return saveRef.progress;
    }

    public virtual bool IsOnFire()
    {
        if(saveRef == null)
            return false;
        return saveRef.onFire;
    }

    public virtual int GetMaxProgress()
    {
        return properties.stepsToCompleted;
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon,bool fromHut = false)
    {  
        // A villager sent from a hut with water to a burning hut gets the fire plan, and the fail
        // outputs are left untouched. In every other path they are cleared first.
        if (fromHut && IsOnFire() && source.HasCarryingObject("water_resource"))
        {
            return Identifier + "RepairFire";
        }
        failreason = string.Empty;
        failicon = string.Empty;
        
        if(IsOnFire())
        {
            failreason = "hutOnFire";
            failicon = "bad_action";
            return string.Empty;
        }

        if(IsFixed())
        {
            return "genericMaintaining";
        }

        return "genericRepairing";
    }

    public override void UpdateState()
    {
        // The repair tools appear only when the hut is unfixed and the village meets the tech
        // requirement.
        if(fireObject != null)
            fireObject.SetActive(IsOnFire());
        
        if(IsFixed())
        {
            hammerRepair.SetActive(false);
            grindstoneRepair.SetActive(false);
        }
        else
        {
            bool meetsVillageRequirements = MeetsVillageTechRequirement();
            hammerRepair.SetActive(meetsVillageRequirements);
            grindstoneRepair.SetActive(meetsVillageRequirements);
        }

        // Tools are set even without a save, but sprite stages need saved progress.
        if(saveRef == null)
            return;

        DebugTool.Log("Update repair sprite " + saveRef.progress + " " + properties.stepsToCompleted + " " + currentState);
        // Sprite stages only move forward. With stepsToCompleted 10, progress 0–4 is stage 0, 5–9
        // is stage 1 and 10 is stage 2. The fire handler resets currentState to -1 so the sprite
        // can change again.
        if (saveRef.progress < properties.stepsToCompleted /2 && currentState < 0)
        {
                currentState = 0;
                mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
        }
        else if(saveRef.progress >= properties.stepsToCompleted/2 && saveRef.progress < properties.stepsToCompleted && currentState < 1)
        {
            currentState = 1;
            mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
        }
        else if(saveRef.progress >= properties.stepsToCompleted && currentState < 2)
        {
            currentState = 2;
            mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
            //no overflow allowed
            saveRef.progress = properties.stepsToCompleted;
        }
    }

    public override void OnVillagePrep(bool forced)
    {
        // The chapter2Fire flag limits this to once per save. A forced prep refreshes visuals at
        // once, while an unforced one leaves that to the next UpdateState.
        if(GameSave.IslandGenericSave.chapter == 2)
        {
            if(!saveRef.chapter2Fire)
            {
                HutCatchChapter2Fire();

                if(forced)
                    UpdateState();
            }
        }
    }

	public override bool AdvanceState (Villager source)
	{
        // Records, before the increment, whether this step can complete the hut, so the dance only
        // plays on the completing step and not during later maintenance.
        bool wasUnfixed = false;
        if(saveRef.progress < properties.stepsToCompleted)
        {
            wasUnfixed = true;
        }
        
        saveRef.progress = saveRef.progress + 1;

        // Completion is detected by exact equality, so it is reported once. A hut with
        // stepsToCompleted 1 reports completion on its first step rather than a start.
        if(saveRef.progress == properties.stepsToCompleted)
        {
            Dictionary<string, object> dictionary = new Dictionary<string, object>();
            dictionary.Add("value", VillagerManager.instance.MaxVillageSize());
            dictionary.Add("source", Identifier.ToLower());
            AnalyticSystem.ReportEvent("VVO2.VILLAGE.INCREASE_POPULATION_MAX", dictionary);
            EventManager.Game.OnVillagersMaxUpdated();
            AnalyticSystem.ReportEvent("VVO2.BUILDING." + Identifier.ToUpper() + "_REPAIRED");

            if(VillagerManager.instance.AreAllBuildingsFixed())
            {
                AnalyticSystem.ReportEvent("VVO2.BUILDING.ALL_BUILDINGS_REPAIRED");
            }
        }
        else if(saveRef.progress == 1)
        {
            AnalyticSystem.ReportEvent("VVO2.BUILDING." + Identifier.ToUpper() + "_STARTED");             
        }

        //hut is fixed? villager is no longer predisposed here, return to town square
        if(saveRef.progress >= properties.stepsToCompleted)
        {
            saveRef.progress = properties.stepsToCompleted;
            source.SetPredisposedObject(string.Empty);
            if(wasUnfixed)
                source.SetIdlePlan("danceInPlace", true);
        }
        
        UpdateState();
        Save();

		return true;
	}
	
	public override void TouchStart(GameInputControl handler)
	{
        if(IsFixed() == false)
        {
            // Progress is shown as a truncated percentage, for example 3 of 8 steps gives 37.5 and
            // shows 37.
            float progress = ((float)saveRef.progress/properties.stepsToCompleted)*100f;
            EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, Utils.Localize("Building_RepairProgress", new string[]{Utils.Localize(this.Identifier), ((int)progress).ToString()}), this, null));
        }

		// Called whether or not a status was shown.
		handler.SkipThisObject();
	}

	public override Vector2 GetStandPoint(Villager source=null)
	{
        if(standPoints.Count >= 1)
			return standPoints[RandomController.GetInt(standPoints.Count, 0)];
			
		return new Vector2(0,0);
	}
	
	/// <summary>
	/// Caps the reported value at stepsToCompleted if saved progress ever exceeds it.
	/// </summary>
	public int GetAmountCompleted()
	{
        if(saveRef.progress > properties.stepsToCompleted)
        {
            return properties.stepsToCompleted;
        }

        return saveRef.progress;
	}
	
	public int GetAmountToComplete()
	{
		return properties.stepsToCompleted;
	}
    
    /// <summary>
    /// A burning hut accepts only villagers carrying water. A fixed hut checks age limits, then
    /// requires empty hands and no pregnancy before maintenance. An unfixed hut defers to the base
    /// requirements.
    /// </summary>
    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
		if(IsOnFire())
        {
            if (!villager.HasCarryingObject("water_resource"))
            {
                failure = "hutOnFire";
                villager.SetCurrentThought("hutOnFire", villager.Identifier);
                return false;
            }
            else
            {
                failure = "";
                return true;
            }
        }
		else if(IsFixed())
		{
            failure = "";
			if(villager.Age() < properties.requirements.minAge)
			{
				villager.SetCurrentThought("eSayTooYoung", villager.Identifier);
                failure = "tooYoung";
				return false;
			}
			else if(villager.Age() > properties.requirements.maxAge)
			{
                failure = "tooOld";
				villager.SetCurrentThought("eSayTooOld", villager.Identifier);
				return false;
			}
			else if(villager.GetCarryingObjectIds().Count > 0)
			{
				villager.SetCurrentThought("eSayHandsAreFull", villager.Identifier);
                failure = "handsFull";
				return false;
			}
            else if(villager.IsPregnant())
            {
                villager.SetCurrentThought("eSayCaringForBaby", villager.Identifier);
                failure = "pregnant";
                return false;
            }
		
			return true;
		}
		else
		{
			return base.MeetsRequirement(villager, out failure, defaultTrue);
		}
    }

    public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
    {
        // Water is only accepted while the hut burns and nobody is interacting with it;
        // defaultTrue is not consulted, and every other item is refused.
        if (IsOnFire() && craftedId == "water_resource" && VillagerInteractingCount == 0 )
            return true;

        return false;
    }

    public override void HandleGive(Villager source, string item)
    {
        // Putting the fire out does not restore the progress lost when it started.
        if (IsOnFire() && item == "water_resource")
        {
            saveRef.onFire = false;
            Save();
            UpdateState();
        }
    }

    public void HutCatchChapter2Fire()
    {
        if(CatchesFireChapter2() == false)
            return;

        // Resetting currentState to -1 lets the next UpdateState move the sprite back a stage.
        // Halving uses integer division, so progress 7 becomes 3, which is stage 0 with
        // stepsToCompleted 10. UpdateState is not called here.
        if(!IsOnFire() && !saveRef.chapter2Fire)
        {
            currentState = -1;
            saveRef.chapter2Fire = true;
            saveRef.onFire = true;
            saveRef.progress = saveRef.progress/2;
            Save();
        }
    }
}
