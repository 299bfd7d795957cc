/*
 * Drives the pond cover through a numeric state kept in a PondCoverSave: 0 is the propped rock, 1
 * the toppled rock, 2 the cover breaking away, and above 2 the open pond.
 * LoadInteractiveObjectSave must run before any other member that reads the save. Villagers in
 * state 1 push the rock, and AdvanceState moves straight to state 3, then reveals the kraken after
 * a one-second delay. UpdateState maps the state to a sprite and, once the pond is open, uses the
 * statues, reservoir and science board to decide what is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PondCover : InteractiveObject 
{
    [SerializeField]
    protected SpriteRenderer sprite = null;
    [SerializeField]
    protected StatueBase redStatue = null;
    [SerializeField]
    protected StatueBase blueStatue = null;
    [SerializeField]
    protected StatueBase yellowStatue = null;
    [SerializeField]
    protected KrakenStatue krakenStatue = null;
    [SerializeField]
    private Reservoir reservoir = null;
    [SerializeField]
    private ScienceBoard scienceBoard = null;
    private PondCoverSave saveRef;

    [SerializeField]
    GameObject kraken = null;
    [SerializeField]
    CollisionPrintShape krakenCollision = null;

    public override string ObjectType
    {
        get
        {
            return "PondCover";
        }
    }

    public override bool Savable()
    {
        return true;
    }

    public int GetState()
    {
        return saveRef.state;
    }

    public bool KrakenActive()
    {
        return saveRef.state > 2;
    }

    /// <summary>
    /// Only while the reservoir is active for this chapter and its base is unbuilt does the message
    /// depend on the science board's water-oil plans; in all other cases the base message is used.
    /// </summary>
    public override string ObserveMessage
    {
        get
        {
            if(reservoir.ActiveForChapter())
            {
                if(reservoir.GetBaseBuilt() == false)
                {
                    if(scienceBoard.GetHasWaterOilPlansCompleted())
                    {
                        return "reservoirCanBuild";
                    }
                    else
                    {
                        return "reservoirCurious";
                    }
                }
            }
            return base.ObserveMessage;
        }
    }

    public override bool Highlight()
    {
		//we already did the thing, don't highlight it
        if(saveRef.state > 2)
            return false;

        return base.Highlight();
    }

    /// <summary>
    /// While the reservoir is active for the chapter, interaction is refused outright, whatever the
    /// pond state.
    /// </summary>
    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        if(reservoir.ActiveForChapter())
            return false;

        return base.InteractWithObject(source, other, userInteraction);
    }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        // The base call fills save; if it holds no PondCoverSave, a new one with this id is
        // created and stored back into save so that later Save calls write it.
        saveRef = save as PondCoverSave;
        if (saveRef == null)
        {
            saveRef = new PondCoverSave();
            saveRef.id = id;
            save = saveRef;
        }
    }

    public override void OnSetup()
    {
        sprite = GetComponent<SpriteRenderer>();
        // State is only applied to the sprite once villagers are ready; HandleVillagersReady then
        // calls UpdateState.
        EventManager.Game.VillagersReady += HandleVillagersReady;
        base.OnSetup();
    }
    
    void OnDestroy()
    {
        base.OnDestroy();
        AssetLoader.ReturnAsset(this);
        EventManager.Game.VillagersReady -= HandleVillagersReady;
    }
    
    public void HandleVillagersReady()
    {
        // While the kraken statue is animating, the refresh is skipped and the current sprite
        // stays.
        if(krakenStatue.IsAnimating())
            return;
        
        UpdateState();
    }

    /// <summary>
    /// State 0 rejects every villager with eSayNotYet. In state 1 the plan depends on how many
    /// villagers are interacting, and the source must be one of them. With two, the villager at
    /// index 0 is also switched to the two-villager plan, so both push together. Any other case
    /// falls through to eSayConfused.
    /// </summary>
    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        if(saveRef.state == 0)
        {
            failreason = "eSayNotYet";
            failicon = "confused";
            return string.Empty;
        }
        else if(saveRef.state == 1)
        {
            if(VillagerInteractingCount == 1 && VillagerIsInteractingWith(source))
                return "supportrock1villager";
            else if(VillagerInteractingCount == 2 && VillagerIsInteractingWith(source))
            {
                Villager otherVillager = VillagerInteractingWith(0);
                if(otherVillager != null)
                    otherVillager.SetIdlePlan("supportrock2villager", true);
                return "supportrock2villager";
            }
            
        }
        
        failreason = "eSayConfused";
        failicon = "confused";
        return string.Empty; 
    }
    
    /// <summary>
    /// Only states 0 and 1 count as curious.
    /// </summary>
    public override bool CuriousState()
    {        
        if(saveRef.state == 0 || saveRef.state == 1)
            return true;
        else
            return false;
    }
    
    /// <summary>
    /// Stand points are only handed out in state 1 and only when at least two exist: the first
    /// villager gets point 0 and the second gets point 1. Otherwise the origin is returned.
    /// </summary>
    public override Vector2 GetStandPoint(Villager source=null)
    {
        if(standPoints.Count > 1 && saveRef.state == 1)
        {
            if(VillagerInteractingCount == 1)
                return standPoints[0];
            
            return standPoints[1];
        }
        
        return new Vector2(0,0);
    }
    
    public override bool AdvanceState(Villager source)
    {       
        DebugTool.Log("*** push over support rock?? ***");

        // Only state 1 advances, going straight to 3 and showing the breaking sprite at once. The
        // coroutine applies the open-pond view later. Save runs and true is returned in every
        // state.
        if(saveRef.state == 1)
        {
            saveRef.state = 3;
            sprite.sprite = AssetLoader.GetSprite("PondCover-CenterPond_Cover_Breaking_Away", this);
            StartCoroutine(_DoKrakenReveal());
            //clicking rock up on observe doesnt advance our state so we save here
        }
        
        Save();   
        return true;
    }

    IEnumerator _DoKrakenReveal()
    {
        saveRef.state = 3;
        //wait a little to show rock has toppled
        yield return new WaitForSeconds(1);
        UpdateState();
    }
    
    /// <summary>
    /// With three or more as the state, the normal sprite is shown. The kraken appears with a
    /// topple effect and its reveal animation unless all three statues have their glass, in which
    /// case it stays hidden. Afterwards the reservoir decides the object's fate: an unbuilt base
    /// enables the point of interest, a built base deactivates the whole object, and an inactive
    /// reservoir disables the point of interest.
    /// </summary>
    public override void UpdateState()
    {
        if(saveRef.state == 0)
        {
            sprite.sprite = AssetLoader.GetSprite("PondCover-CenterPond_Board_Keep_Rock_Up", this);
        }
        else if(saveRef.state == 1)
        {
            sprite.sprite = AssetLoader.GetSprite("PondCover-CenterPond_Rock_Toppled", this);
        }
        else if(saveRef.state == 2)
        {
            sprite.sprite = AssetLoader.GetSprite("PondCover-CenterPond_Cover_Breaking_Away", this);
        }
        else
        {
            sprite.sprite = AssetLoader.GetSprite("PondCover-CenterPond_Normal", this);
            if(redStatue.GetHasGlass() && blueStatue.GetHasGlass() && yellowStatue.GetHasGlass())
            {
                kraken.SetActive(false);
            }
            else
            {
                EffectsController.Spawn("RockTopple", transform.position + new Vector3(0, 0, 0));
                kraken.SetActive(true);
                kraken.GetComponent<Animator>().Play("kraken_reveal");
            }
            krakenCollision.PrintShape();
            if(reservoir.ActiveForChapter())
            {
                if(reservoir.GetBaseBuilt() == false)
                {
                    EnablePOI();
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                DisablePointOfInterest();
            }
        }
    }

    [ContextMenu("TipRock")]
    public void TipRock()
    {
        // Sets the toppled-rock state and saves it. The sprite only changes at the next
        // UpdateState.
        saveRef.state = 1;
        Save();
    }
    
    public override void InteractionAborted(InteractiveObject other)
    {
        base.InteractionAborted(other);
        
        // After the base abort handling, every villager still interacting is told to choose a new
        // action.
        for(int i = VillagerInteractingCount-1; i >= 0; i--)
        {
            Villager villagerNear = VillagerInteractingWith (i);
            if (villagerNear != null)
            {
                villagerNear.DecideWhatToDo();
            }
        }
    }
    
    /// <summary>
    /// The checks run in order, minimum age, maximum age, pregnancy, then construction skill
    /// against the trainee level, and the first failure wins. Each failure sets a matching thought
    /// and failure code. If all pass, defaultTrue is returned unchanged.
    /// </summary>
    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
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
            villager.SetCurrentThought("eSayTooOld", villager.Identifier);
            failure = "tooOld";
            return false;
        }
        else if(villager.IsPregnant())
        {
            villager.SetCurrentThought("eSayCaringForBaby", villager.Identifier);
            failure = "pregnant";
            return false;
        }
        else if(villager.SkillConstruction < GameSettings.traineeSkillLevel)
        {
            villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier);
            failure = "constructionSkill";
            return false;
        }
        
        return defaultTrue;
    }
}
