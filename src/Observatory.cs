/*
 * Drives the observatory build as a series of saved stages. The stages are the tree trunk's
 * progress, bamboo framing, the sun and moon idols, and the mirror's delivery, polishing and
 * placement. Villagers hand over items through HandleGive, which checks the current stage, updates
 * the save, saves and calls UpdateState. UpdateState then toggles the visible pieces and refreshes
 * the wood log, idol and tree trunk objects that read the same save. DecidePlan, MeetsRequirement,
 * Highlight and InteractWithObject decide what work is offered at each stage. AdvanceState and
 * InteractionAborted hide and restore pieces while they are being carried. Each frame the sun and
 * moon bases are moved around an ellipse according to the time of day.
 */
using UnityEngine;
using System.Collections.Generic;

public class Observatory : InteractiveObject
{
    /// <summary>
    /// The default values are normal 0, cut 1, moved 2, cogPlaced 3 and hoisted 4. UpdateState,
    /// ObservatoryTreeTrunk, ObservatoryWoodLog and the requirement checks compare the integer form
    /// of the stage against these numbers.
    /// </summary>
    public enum TreeTrunkState
    {
        normal,
        cut,
        moved,
        cogPlaced,
        hoisted,
    }

    /// <summary>
    /// Typed view of the base save, set by LoadInteractiveObjectSave. It is null until then, which
    /// is why every getter below checks for null and returns a default.
    /// </summary>
    private ObservatorySave saveRef;

    [SerializeField] private ObservatoryWoodLog woodLog;
    [SerializeField] private GameObject woodLogMoved;
    [SerializeField] private GameObject woodLogPlaced;
    [SerializeField] private GameObject woodLogMirror;
    [Space]
    [SerializeField] private SpriteRenderer sunIdol;
    [SerializeField] private SpriteRenderer moonIdol;
    [SerializeField] private SpriteRenderer sunBase;
    [SerializeField] private SpriteRenderer moonBase;
    /// <summary>
    /// Ellipse for the idol bases: width and height are the ellipse's diameters, and its centre is
    /// placed at the rect's x/y position.
    /// </summary>
    [SerializeField] private Rect baseCircle;
    [SerializeField] private SpriteRenderer mirror;
    [Space]
    [SerializeField] private GameObject bambooBase1;
    [SerializeField] private GameObject bambooBase2;
    [SerializeField] private GameObject bambooBase3;
    [SerializeField] private GameObject bambooBase4;
    [SerializeField] private GameObject cogs;
    [Space]
    [SerializeField] private MoonIdol moonIdolWorld;
    [SerializeField] private SunIdol sunIdolWorld;
    [SerializeField] private ObservatoryTreeTrunk treeTrunk;

    [SerializeField] private Digsite digSite;
    
    /// <summary>
    /// These carry flags are not saved. They only hide a piece while a villager holds it and are
    /// cleared on abort.
    /// </summary>
    private bool carryingLens = false;
    private bool carryingTelescope = false;

    public override string ObjectType { get { return "Observatory"; } }

    public override bool Predisposable() { return GetFinished(); }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        // When the loaded save is missing or of another type, a fresh ObservatorySave with this id
        // is created and installed as the base save, so later Save calls persist it.
        saveRef = save as ObservatorySave;
        if (saveRef == null)
        {
            saveRef = new ObservatorySave();
            saveRef.id = id;
            save = saveRef;
        }

        SetZ(0f);
    }

    public override void OnSetup()
    {
        base.OnSetup();
        // UpdateState reads villager-dependent state. It therefore runs now if villagers are
        // ready, and otherwise once the VillagersReady event fires.
        if (VillagerManager.IsReady())
        {
            HandleVillagersReady();
        }
        else
        {
            EventManager.Game.VillagersReady += HandleVillagersReady;
        }
    }

    private void OnDestroy()
    {
        AssetLoader.ReturnAsset(this);
        base.OnDestroy();
        // Unsubscribing keeps the event from calling UpdateState on a destroyed object. Removing a
        // handler that was never added is harmless for C# events.
        EventManager.Game.VillagersReady -= HandleVillagersReady;
    }

    private void HandleVillagersReady()
    {
        UpdateState();
    }

    public override bool Savable() { return true; }

    public int GetFraming()
    {
        if(saveRef == null) { return 0; }
        return saveRef.framing;
    }
    /// <summary>
    /// Remaining bamboo pieces, floored at 0. For example, a startingCount of 8 with 3 framing
    /// pieces leaves 5.
    /// </summary>
    public int GetFramingNeeded() { return Mathf.Max(0, properties.startingCount - GetFraming()); }
    public int GetTreeTrunkInteger()
    {
        if(saveRef == null) { return 0; }
        return saveRef._treeTrunkState;
    }
    public TreeTrunkState GetTreeTrunkState()
    {
        if(saveRef == null) { return TreeTrunkState.normal; }
        return saveRef.TreeTrunkState;
    }
    public bool GetSunMonument()
    {
        if(saveRef == null) { return false; }
        return saveRef.sunIdol;
    }
    public bool GetMoonMonument()
    {
        if(saveRef == null) { return false; }
        return saveRef.moonIdol;
    }
    public bool GetHasUnpolishedMirror()
    {
        if(saveRef == null) { return false; }
        return saveRef.hasMirror;
    }
    public int GetMirrorPolishProgress()
    {
        if(saveRef == null) { return 0; }
        return saveRef.mirrorPolish;
    }
    /// <summary>
    /// Remaining polish steps, floored at 0. For example, a stepsToCompleted of 5 with 2 polishes
    /// leaves 3.
    /// </summary>
    public int GetMirrorPolishNeeded() { return Mathf.Max(0, properties.stepsToCompleted - GetMirrorPolishProgress()); } 
    public bool GetMirrorPlaced()
    {
        if(saveRef == null) { return false; }
        return saveRef.mirrorPlaced;
    }
    public bool GetFinished()
    {
        if(saveRef == null) { return false; }
        return saveRef.finished;
    }

    public override string ObserveMessage
    {
        get
        {
            // The checks run in stage order. After finishing, the base message is used; while
            // polishing, the mirror hint; once framing is done with the trunk moved, the cog hint.
            if(GetFinished())
            {
                return base.ObserveMessage;
            }
            if(GetHasUnpolishedMirror() && GetMirrorPolishNeeded() > 0)
            {
                return "observatoryObsMirror";
            }
            if(GetTreeTrunkState() == TreeTrunkState.moved && GetFramingNeeded() == 0)
            {
                return "observatoryNeedCog";
            }
            return "observatoryObs";
        }
    }

    public override void UpdateState()
    {
        // Without an exploded dig site the whole observatory is deactivated, but the rest of the
        // visuals are still set below.
        if (!digSite.GetExploded())
        {
            gameObject.SetActive(false);
        }

        int treeTrunk = GetTreeTrunkInteger();
        // The moved log shows from the moved stage until the mirror is placed. The placed log
        // shows after mirror placement until the hoisted stage. Cogs show from cogPlaced on, and
        // the mirror log only at hoisted.
        woodLogMoved.SetActive(treeTrunk > 1 && !GetMirrorPlaced());
        woodLogPlaced.SetActive(GetMirrorPlaced() && treeTrunk < 4);
        // Framing progress is scaled to four bamboo pieces. For example, with a startingCount of
        // 10, 3 pieces give 1.2, which rounds to 1 and shows only bambooBase1. 7 pieces give 2.8,
        // which rounds to 3 and shows bases 1 to 3.
        int framing = Mathf.RoundToInt(((float)GetFraming() / properties.startingCount) * 4);
        bambooBase1.SetActive(framing > 0);
        bambooBase2.SetActive(framing > 1);
        bambooBase3.SetActive(framing > 2);
        bambooBase4.SetActive(framing > 3);
        cogs.SetActive(treeTrunk > 2);
        woodLogMirror.SetActive(treeTrunk > 3);

        sunIdol.gameObject.SetActive(GetSunMonument());
        moonIdol.gameObject.SetActive(GetMoonMonument());
        // The loose mirror is visible only between its delivery and its placement. Its sprite
        // switches to polished once no polish steps remain.
        mirror.gameObject.SetActive(GetHasUnpolishedMirror() && !GetMirrorPlaced());
        if(mirror.gameObject.activeSelf)
        {
            if(GetMirrorPolishNeeded() > 0)
            {
                mirror.sprite = AssetLoader.GetSprite("unpolished_mirror", this);
            }
            else
            {
                mirror.sprite = AssetLoader.GetSprite("polished_mirror", this);
            }
        }

        // The child objects read this observatory's save, so they are refreshed after it changes.
        woodLog.UpdateState();
        sunIdolWorld.UpdateState();
        moonIdolWorld.UpdateState();
        this.treeTrunk.UpdateState();
    }

    public override bool Highlight()
    {
        // These are the same four conditions that let InteractWithObject reach the base class:
        // finished, mirror still being polished, polished but not placed, or mirror placed with
        // the cog in.
        if(GetFinished()) { return true; }
        if(GetHasUnpolishedMirror() && GetMirrorPolishNeeded() > 0) { return true; }
        if(GetMirrorPolishNeeded() == 0 && !GetMirrorPlaced()) { return true; }
        if(GetMirrorPlaced() && GetTreeTrunkState() == TreeTrunkState.cogPlaced) { return true; }
        return false;
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        // In every other stage the interaction is refused with false instead of being passed to
        // the base class.
        if(GetFinished()) { return base.InteractWithObject(source, other, userInteraction); }
        if(GetHasUnpolishedMirror() && GetMirrorPolishNeeded() > 0) { return base.InteractWithObject(source, other, userInteraction); }
        if(GetMirrorPolishNeeded() == 0 && !GetMirrorPlaced()) { return base.InteractWithObject(source, other, userInteraction); }
        if(GetMirrorPlaced() && GetTreeTrunkState() == TreeTrunkState.cogPlaced) { return base.InteractWithObject(source, other, userInteraction); }
        return false;
    }

    public void Update()
    {
        SetIdols((float)MapEffectsController.DayTime);
    }

    public void SetIdols(float dayTime)
    {
        // One unit of dayTime is one full turn of 2π. The turn starts a quarter turn in, less
        // 0.01. For example, a dayTime of 0 gives an angle of about π/2, putting the sun near y =
        // −height/2. A dayTime of 0.5 gives about 3π/2, putting it near +height/2.
        dayTime = (dayTime * 2f) * Mathf.PI + Mathf.PI * 0.5f - 0.01f;
        Vector3 pos = new Vector3(Mathf.Cos(dayTime) * (baseCircle.width * 0.5f), -(Mathf.Sin(dayTime) * (baseCircle.height * 0.5f)), 0.0f);
        // On the lower half of the ellipse (y ≤ 0) the idol and base get the higher sorting orders
        // (10/9). On the upper half they get 2/1, so they are drawn behind whatever sits in
        // between.
        if(pos.y <= 0f)
        {
            sunIdol.sortingOrder = 10;
            sunBase.sortingOrder = 9;
        }
        else
        {
            sunIdol.sortingOrder = 2;
            sunBase.sortingOrder = 1;
        }

        // Rect.center minus half its size equals the rect's minimum corner. The ellipse is
        // therefore centred on baseCircle's position.
        pos += (Vector3)(baseCircle.center - (baseCircle.size * 0.5f));
        sunBase.transform.localPosition = pos;

        // The moon uses the same ellipse shifted by π, so it always sits opposite the sun.
        pos = new Vector3(Mathf.Cos(dayTime + Mathf.PI) * (baseCircle.width * 0.5f), -(Mathf.Sin(dayTime + Mathf.PI) * (baseCircle.height * 0.5f)), 0.0f);
        if(pos.y <= 0f)
        {
            moonIdol.sortingOrder = 10;
            moonBase.sortingOrder = 9;
        }
        else
        {
            moonIdol.sortingOrder = 2;
            moonBase.sortingOrder = 1;
        }

        pos += (Vector3)(baseCircle.center - (baseCircle.size * 0.5f));
        moonBase.transform.localPosition = pos;
    }

    public void HandleLogCarved()
    {
        // Only an uncut trunk becomes cut, so repeated calls from ObservatoryWoodLog.AdvanceState
        // have no further effect.
        if(GetTreeTrunkState() == TreeTrunkState.normal)
        {
            saveRef.TreeTrunkState = TreeTrunkState.cut;
            Save();
            UpdateState();
        }
    }

    public override void HandleGive(Villager source, string item)
    {
        // Each item applies only in its matching stage. Items given at the wrong stage, or unknown
        // items, are ignored without saving.
        switch(item)
        {
            case "fallentree":
                if(GetTreeTrunkState() == TreeTrunkState.cut)
                {
                    saveRef.TreeTrunkState = TreeTrunkState.moved;
                    Save();
                    UpdateState();
                }
                break;
            case "bamboo_resource":
                // Each bamboo piece adds one framing point, only while the trunk is moved and
                // framing is still needed.
                if(GetFramingNeeded() > 0 && GetTreeTrunkState() == TreeTrunkState.moved)
                {
                    saveRef.framing += 1;
                    Save();
                    UpdateState();
                }
                break;
            case "moonidol":
                if(!GetMoonMonument())
                {
                    saveRef.moonIdol = true;
                    Save();
                    UpdateState();
                }
                break;
            case "sunidol":
                if(!GetSunMonument())
                {
                    saveRef.sunIdol = true;
                    Save();
                    UpdateState();
                }
                break;
            case "unpolishedmirror_resource":
                if(!GetHasUnpolishedMirror())
                {
                    saveRef.hasMirror = true;
                    Save();
                    UpdateState();
                }
                break;
            case "polishedmirror":
                if(!GetMirrorPlaced())
                {
                    saveRef.mirrorPlaced = true;
                    Save();
                    UpdateState();
                }
                break;
            case "cogpiece":
                // The cog piece moves the trunk from moved to cogPlaced.
                if(GetTreeTrunkState() == TreeTrunkState.moved)
                {
                    saveRef.TreeTrunkState = TreeTrunkState.cogPlaced;
                    Save();
                    UpdateState();
                }
                break;
            case "telescope":
                // Only the telescope ends the build: it hoists the trunk and sets finished
                // together before saving.
                if(GetTreeTrunkState() == TreeTrunkState.cogPlaced)
                {
                    saveRef.TreeTrunkState = TreeTrunkState.hoisted;
                    saveRef.finished = true;
                    Save();
                    UpdateState();
                }
                break;
        }
    }

    public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
    {
        // Nothing can be crafted for the observatory until the dig site has exploded.
        if(!digSite.GetExploded()) { return false; }

        if(craftedId == "bamboo_resource")
        {
            // More framing must remain than villagers already working here, so each working
            // villager's piece still fits. For example, with 2 pieces needed and 2 villagers
            // interacting, this returns false.
            if(GetFramingNeeded() > VillagerInteractingCount && GetTreeTrunkState() == TreeTrunkState.moved) { return true; }
        }
        if(craftedId == "unpolishedmirror_resource")
        {
            // A new unpolished mirror is wanted only when none is held, the trunk is moved or
            // further along, and nobody is interacting.
            if(!GetHasUnpolishedMirror() && GetTreeTrunkInteger() >= 2 && VillagerInteractingCount == 0) { return true; }
        }
        return false;
    }

    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
        // The branches pick one set of checks by stage. On failure each branch sets the villager's
        // thought and a failure code, and returns before the base check. Framing needs
        // construction research of at least 4 and master construction skill.
        if(GetFramingNeeded() > 0 && GetTreeTrunkState() == TreeTrunkState.moved)
        {
            SkillSet tech = GameSave.GetResearchState();
            if (tech.construction < 4)
            {
                villager.SetCurrentThought("eSayNotEnoughConstructionTech", villager.Identifier);
                failure = "constructionTech";
                return false;
            }
            if (villager.SkillConstruction < GameSettings.masterSkillLevel)
            {
                villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier);
                failure = "constructionSkill";
                return false;
            }
        }
        else if(GetTreeTrunkState() == TreeTrunkState.cogPlaced && GetMirrorPlaced())
        {
            if (villager.SkillConstruction < GameSettings.masterSkillLevel)
            {
                villager.SetCurrentThought("eSayNotEnoughConstructionSkill", villager.Identifier);
                failure = "constructionSkill";
                return false;
            }
        }
        else if(!GetHasUnpolishedMirror() && GetTreeTrunkInteger() >= 2)
        {
            if (villager.SkillResearch < GameSettings.masterSkillLevel)
            {
                villager.SetCurrentThought("eSayNotEnoughResearchSkill", villager.Identifier);
                failure = "researchSkill";
                return false;
            }
            SkillSet tech = GameSave.GetResearchState();
            if (tech.construction < 4)
            {
                villager.SetCurrentThought("eSayNotEnoughConstructionTech", villager.Identifier);
                failure = "constructionTech";
                return false;
            }
        }
        else if(GetHasUnpolishedMirror())
        {
            // Polishing needs master research skill. After polishing, research tech of at least 4
            // is needed instead.
            if (GetMirrorPolishNeeded() > 0)
            {
                if (villager.SkillResearch < GameSettings.masterSkillLevel)
                {
                    villager.SetCurrentThought("eSayNotEnoughResearchSkill", villager.Identifier);
                    failure = "researchSkill";
                    return false;
                }
            }
            else
            {
                SkillSet tech = GameSave.GetResearchState();
                if (tech.research < 4)
                {
                    villager.SetCurrentThought("eSayNotEnoughResearchTech", villager.Identifier);
                    failure = "researchTech";
                    return false;
                }
            }
        }
        return base.MeetsRequirement(villager, out failure, defaultTrue);
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        // Plans from the hut are deliveries of carried bamboo or an unpolished mirror, and they
        // are checked before the stage-based plans.
        if(fromHut)
        {
            if(GetFramingNeeded() > 0 && GetTreeTrunkState() == TreeTrunkState.moved && source.HasCarryingObject("bamboo_resource"))
            {
                return "observatoryGiveBamboo";
            }
            else if(!GetHasUnpolishedMirror() && source.HasCarryingObject("unpolishedmirror_resource"))
            {
                return "observatoryGiveUnpolishedglass";
            }
        }
        if(GetHasUnpolishedMirror())
        {
            // Polishing comes first. A polished mirror cannot be used while the trunk is still
            // normal. It is then placed, and the telescope plan is offered once the mirror is
            // placed and the cog is in.
            if(GetMirrorPolishNeeded() > 0)
            {
                return "observatoryPolishMirror";
            }
            else if(GetTreeTrunkState() == TreeTrunkState.normal)
            {
                failreason = "observatoryMirrorNotReady";
                failicon = "bad_action";
                return string.Empty;
            }
            else if(!GetMirrorPlaced())
            {
                return "observatoryPlaceMirror";
            }
            else if(GetTreeTrunkState() == TreeTrunkState.cogPlaced)
            {
                return "observatoryPlaceTelescope";
            }
        }
        if(GetFinished())
        {
            return "observatoryResearch";
        }

        failreason = "eSayConfused";
        failicon = "confused";
        return string.Empty;
    }

    public override bool AdvanceState(Villager source)
    {
        // Each polish action adds one step, so stepsToCompleted calls finish the polishing.
        if(source.IsDoingPlan("observatoryPolishMirror"))
        {
            saveRef.mirrorPolish += 1;
            Save();
            UpdateState();
        }
        else if(source.IsDoingPlan("observatoryPlaceMirror"))
        {
            // Only the first call hides the mirror while it is carried. The saved mirrorPlaced
            // flag is set separately, in HandleGive.
            if(!carryingLens)
            {
                carryingLens = true;
                mirror.gameObject.SetActive(false);
            }
        }
        else if(source.IsDoingPlan("observatoryPlaceTelescope"))
        {
            if(!carryingTelescope)
            {
                carryingTelescope = true;
                woodLogPlaced.SetActive(false);
            }
        }
        return true;
    }

    /// <summary>
    /// Clearing a flag and rerunning UpdateState shows the hidden mirror or placed log again from
    /// the saved state.
    /// </summary>
    public override void InteractionAborted(InteractiveObject other)
    {
        if(carryingLens)
        {
            carryingLens = false;
            UpdateState();
        }
        if(carryingTelescope)
        {
            carryingTelescope = false;
            UpdateState();
        }
    }
}

/// <summary>
/// Tree trunk spot tied to an Observatory. It becomes a point of interest only when the trunk is
/// below cogPlaced, the mirror is placed and both idols are present. It is used by one villager at
/// a time.
/// </summary>
public class ObservatoryTreeTrunk : InteractiveObject
{
    [SerializeField] private Observatory observatory;
    [SerializeField] private GameObject cogHole;

    private bool cogMoving = false;

    public override void UpdateState()
    {
        // The cog hole shows from the cogPlaced stage on, and its visibility is reused below as
        // the "already done" test.
        cogHole.SetActive(observatory.GetTreeTrunkInteger() > 2);

        if(cogHole.activeSelf || !observatory.GetMirrorPlaced() || !observatory.GetMoonMonument() || !observatory.GetSunMonument())
        {
            DisablePointOfInterest(true);
        }
        else
        {
            EnableCollider();
            EnablePOI();
        }
    }

    public override bool AdvanceState(Villager source)
    {
        // Only the first call shows the cog hole early, as a visual cue while the work is in
        // progress. Abort restores the saved look.
        if(!cogMoving)
        {
            cogMoving = true;
            cogHole.SetActive(true);
        }
        return true;
    }

    public override void InteractionAborted(InteractiveObject other)
    {
        if(cogMoving)
        {
            cogMoving = false;
            UpdateState();
        }
    }

    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
        // A second villager is turned away while the first interacting villager is still here,
        // with an empty failure message.
        if(VillagerInteractingCount > 0 && VillagerInteractingWith(0) != villager)
        {
            failure = string.Empty;
            return false;
        }
        return base.MeetsRequirement(villager, out failure, defaultTrue);
    }
}
