using UnityEngine;


public class Digsite : InteractiveObject 
{
    private DigsiteSave saveRef;
    [SerializeField] private InteractiveObject toActivate;
    [SerializeField] private GameObject hole; //HOLE in the ground

    public override string ObjectType { get { return "Digsite"; } }

    public override bool Savable()
    {
        return true;
    }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        saveRef = save as DigsiteSave;
        // A missing or wrong-type save gets a fresh one under the same id, so later steps can
        // write revealed and exploded without a null check.
        if (saveRef == null)
        {
            saveRef = new DigsiteSave();
            saveRef.id = id;
            save = saveRef;
        }
        SetZ(0);
    }

    public override string ObserveString(Villager source)
    {
        if (GetRevealed())
            return "DigsiteObsInfo";
        else
            return "DigsiteObsRubble";
    }

    public bool GetRevealed()
    {
        if (saveRef == null)
            return false;
        return saveRef.revealed;
    }

    public bool GetExploded()
    {
        if (saveRef == null)
            return false;
        return saveRef.exploded;
    }

    public override void OnVillagePrep(bool forced)
    {
        // When the rubble starts inactive and is not exploded, the info site is hidden too, so
        // neither object shows until UpdateState runs.
        if(!(this.gameObject.activeSelf) && toActivate != null && !GetExploded())
        {
            toActivate.gameObject.SetActive(false);
        }
    }

    public override void UpdateState()
    {
        //If it's exploded there shouldn't be anything here, just the info site thing.
        if (GetExploded())
        {
            this.gameObject.SetActive(false);
            if (toActivate != null)
                toActivate.gameObject.SetActive(true);
            return;
        }

        //If it's not exploded, deactivate the info site and make sure this thing is active
        if (toActivate != null)
            toActivate.gameObject.SetActive(false);

        this.gameObject.SetActive(true);
        // The hole shows only once the rubble has been dug; the object stays active both before
        // and after that step, until it is exploded.
        hole.SetActive(GetRevealed());
    }
    
    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        // More than one villager on the site blocks any new plan, so the dig and the explosion are
        // each carried out by a single villager.
        if (VillagerInteractingCount > 1)
        {
            failreason = "eTooManyInteractionThe";
            failicon = "bad_action";
            return "";
        }
        if (!GetRevealed())
            return "DigsiteInspect";
        else
        {
            if (!GetExploded())
            {
                // Exploding needs a plan made from the hut, where explosives are supplied;
                // elsewhere the villager gets the need-explosive reason instead.
                if (fromHut)//Digsite needs explosives to interact
                    return "DigsiteExplode";
                failreason = "DigsiteInspectNeedExplosive";
                failicon = "bad_action";
            }
            return "";
        }
        
    }

    public override bool AdvanceState(Villager source)
    {
        // Each call moves one step: rubble to revealed, then revealed to exploded; after that,
        // calls change nothing but still return true.
        if (!GetRevealed())
        {
            //Starts off as pieces of rubble blocking the way
            saveRef.revealed = true;
            UpdateState();
            Save();
        }
        else if (!GetExploded())
        {
            //Once dug up, it can be exploded. Remove this from the scene and show the info site
            EffectsController.Spawn("RockTopple", this.transform.position);
            EffectsController.Spawn("VolcanoRockExplode", this.transform.position);
            saveRef.exploded = true;
            UpdateState();
            Save();
        }

        return true;//Allow more loops
    }

    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
        if (!GetRevealed())
        {
            //Exploring the site requires not being older than adult age, and no other constraints
            if (villager.Age() > GameSettings.ageAdult)
            {
                villager.SetCurrentThought("eSayTooOld", villager.Identifier, null);
                failure = "tooOld";
                return false;
            }
        }
        else
        {
            //Exploding the site requires being an adult and a construction master
            if (villager.Age() < GameSettings.ageAdult)
            {
                villager.SetCurrentThought("eSayTooYoung", villager.Identifier, null);
                failure = "tooYoung";
                return false;
            }
            else if (villager.SkillConstruction < GameSettings.masterSkillLevel)
            {
                villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier, null);
                failure = "constructionSkill";
                return false;
            }
        }
        //If the checks above pass, do the default check
        return base.MeetsRequirement(villager, out failure, defaultTrue);
    }

    public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
    {
        // Explosives are accepted only between revealing and exploding, and only
        // boomstick_resource; any other item or stage is refused without calling the base check.
        if (GetRevealed() && !GetExploded() && craftedId == "boomstick_resource")
        {
            //Allow explosive to be added if revealed. Only one person should be able to use it at a time though
            if (VillagerInteractingCount == 0 || VillagerInteractingWith(0) == villager)
                return true;
        }
        return false;
    }
}
