/*
 * Holds a mural's progress and drives it through four persisted stages. First the crack is filled
 * with kraken debris, then the mural plans are drawn, then red, blue and green paint are
 * delivered, and the last of these completes the painting. Each change writes MuralSave, calls
 * Save, and then calls UpdateState to show the matching child objects. While the mural is primed,
 * the bringing_* fields reserve each colour for one carrying villager, so a second villager cannot
 * take the same delivery; an aborted interaction frees that reservation.
 */
using UnityEngine;

public class Mural : InteractiveObject
{
    public enum MuralState
    {
        None,
        CrackFilled,
        Primed,
        Painted
    }

    /// <summary>
    /// Stays null until a save is loaded; the getters then report None and no paint.
    /// </summary>
    private MuralSave saveRef;

    [SerializeField]
    private GameObject crackFilling;

    [SerializeField]
    private GameObject primer;

    [SerializeField]
    private GameObject redPaint;

    [SerializeField]
    private GameObject bluePaint;

    [SerializeField]
    private GameObject greenPaint;

    [SerializeField]
    private GameObject fullPaint;

    [SerializeField]
    private KrakenDebris krakenDebris;

    [SerializeField]
    private ScienceBoard scienceBoard;

    /// <summary>
    /// Each field holds the villager currently bringing that colour, or null when the colour is
    /// free.
    /// </summary>
    private Villager bringing_redpaint;

    private Villager bringing_bluepaint;

    private Villager bringing_greenpaint;

    public override string ObjectType
    {
        get
        {
            return "Mural";
        }
    }

    public override bool Savable()
    {
        return true;
    }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        saveRef = (save as MuralSave);
        if (saveRef == null)
        {
            saveRef = new MuralSave();
            saveRef.id = id;
            save = saveRef;
        }
        // A save that has all three colours but an earlier state is raised to Painted before the
        // visuals are built.
        if (saveRef.bluePaint && saveRef.greenPaint && saveRef.redPaint && saveRef.MuralState != MuralState.Painted)
        {
            saveRef.MuralState = MuralState.Painted;
        }
        UpdateState();
    }

    public override void OnSetup()
    {
        base.OnSetup();
        // VillagersReady triggers another UpdateState; OnDestroy removes this handler.
        EventManager.Game.VillagersReady += HandleVillagersReady;
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        EventManager.Game.VillagersReady -= HandleVillagersReady;
    }

    private void HandleVillagersReady()
    {
        UpdateState();
    }

    public MuralState GetState()
    {
        if (saveRef == null)
        {
            return MuralState.None;
        }
        return saveRef.MuralState;
    }

    public int GetStateInt()
    {
        if (saveRef == null)
        {
            return 0;
        }
        // Returns the stored integer behind MuralState, or 0 when no save is loaded.
        return saveRef._state;
    }

    public bool GetRedPaint()
    {
        if (saveRef == null)
        {
            return false;
        }
        // Painted counts as having every colour, even when the individual flag is false.
        return saveRef.redPaint || saveRef.MuralState == MuralState.Painted;
    }

    public bool GetBluePaint()
    {
        if (saveRef == null)
        {
            return false;
        }
        return saveRef.bluePaint || saveRef.MuralState == MuralState.Painted;
    }

    public bool GetGreenPaint()
    {
        if (saveRef == null)
        {
            return false;
        }
        return saveRef.greenPaint || saveRef.MuralState == MuralState.Painted;
    }

    public override void UpdateState()
    {
        switch (GetState())
        {
            // None: only the crack shows, and the mural is made a point of interest with its
            // collider enabled.
            default:
                crackFilling.SetActive(false);
                primer.SetActive(false);
                redPaint.SetActive(false);
                bluePaint.SetActive(false);
                greenPaint.SetActive(false);
                fullPaint.SetActive(false);
                isPointOfInterest = true;
                base.MyCollider.enabled = true;
                UpdateInterestRect();
                EventManager.Game.OnPointOfInterestActivated(this);
                break;
            case MuralState.CrackFilled:
                crackFilling.SetActive(true);
                primer.SetActive(false);
                redPaint.SetActive(false);
                bluePaint.SetActive(false);
                greenPaint.SetActive(false);
                fullPaint.SetActive(false);
                // CrackFilled sets activeCollider so villagers can interact to draw the plans.
                activeCollider = true;
                isPointOfInterest = true;
                base.MyCollider.enabled = true;
                UpdateInterestRect();
                EventManager.Game.OnPointOfInterestActivated(this);
                break;
            case MuralState.Primed:
                crackFilling.SetActive(false);
                primer.SetActive(true);
                // Primed shows the primer plus one layer for each colour already delivered.
                redPaint.SetActive(GetRedPaint());
                bluePaint.SetActive(GetBluePaint());
                greenPaint.SetActive(GetGreenPaint());
                fullPaint.SetActive(false);
                break;
            case MuralState.Painted:
                crackFilling.SetActive(false);
                primer.SetActive(false);
                redPaint.SetActive(false);
                bluePaint.SetActive(false);
                greenPaint.SetActive(false);
                fullPaint.SetActive(true);
                // Painted shows only the finished art and stops being a point of interest.
                DisablePointOfInterest(true);
                break;
        }
    }

    public override string ObserveString(Villager source)
    {
        if (GetState() == MuralState.None)
        {
            return "muralObsFracture";
        }
        if (GetState() == MuralState.CrackFilled)
        {
            if (scienceBoard.GetHasMuralPlansCompleted())
            {
                return "muralIsBlank";
            }
            return "needMuralPlans";
        }
        return base.ObserveString(source);
    }

    public override bool AdvanceState(Villager source)
    {
        if (source.IsDoingPlan("krakendebris-plan"))
        {
            // Each debris delivery uses one rock, and the crack counts as filled when no rocks are
            // left.
            krakenDebris.HandleDebrisUsed();
            if (krakenDebris.GetRocksLeft() <= 0)
            {
                saveRef.MuralState = MuralState.CrackFilled;
                Save();
                UpdateState();
            }
        }
        else if (source.IsDoingPlan("muralPlansDraw"))
        {
            // Drawing the plans primes the mural from any state.
            saveRef.MuralState = MuralState.Primed;
            Save();
            UpdateState();
        }
        return true;
    }

    public override void TouchStart(GameInputControl handler)
    {
        if (GetState() == MuralState.None)
        {
            // Before filling, a touch reports how many debris rocks remain.
            EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, Utils.Localize("muralDebrisInfo", krakenDebris.GetRocksLeft().ToString()), this));
        }
        // The touch always passes through to objects behind the mural.
        handler.SkipThisObject();
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        failreason = string.Empty;
        failicon = string.Empty;
        if (fromHut)
        {
            // From a hut, only a villager carrying a paint resource gets a plan.
            InteractiveObject carryingObject = source.GetCarryingObject();
            if (carryingObject == null)
            {
                return string.Empty;
            }
            // A colour already reserved by another villager yields an empty plan with no fail
            // reason.
            if (carryingObject.Identifier == "redpaint_resource" && bringing_redpaint == null)
            {
                bringing_redpaint = source;
                return "muralBringRedPaint";
            }
            if (carryingObject.Identifier == "bluepaint_resource" && bringing_bluepaint == null)
            {
                bringing_bluepaint = source;
                return "muralBringBluePaint";
            }
            if (carryingObject.Identifier == "greenpaint_resource" && bringing_greenpaint == null)
            {
                bringing_greenpaint = source;
                return "muralBringGreenPaint";
            }
        }
        else
        {
            // Outside a hut, the only plan is drawing, and it needs the science board's completed
            // mural plans.
            if (GetState() == MuralState.CrackFilled)
            {
                if (scienceBoard.GetHasMuralPlansCompleted())
                {
                    return "muralPlansDraw";
                }
                failreason = "needMuralPlans";
                failicon = "bad_action";
                return string.Empty;
            }
        }
        return string.Empty;
    }

    public override void InteractionAborted(InteractiveObject other)
    {
        // Every reservation held by this villager is released, so the colour can be offered again.
        Villager villager = other as Villager;
        if (villager != null)
        {
            if (villager == bringing_redpaint)
            {
                bringing_redpaint = null;
            }
            if (villager == bringing_bluepaint)
            {
                bringing_bluepaint = null;
            }
            if (villager == bringing_greenpaint)
            {
                bringing_greenpaint = null;
            }
        }
    }

    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
        // Drawing on the filled mural needs master research skill, and a villager without it says
        // so.
        if (GetState() == MuralState.CrackFilled && villager.SkillResearch < GameSettings.masterSkillLevel)
        {
            villager.SetCurrentThought("eSayNotEnoughResearchSkill", villager.Identifier, null);
            failure = "researchSkill";
            return false;
        }
        return base.MeetsRequirement(villager, out failure, defaultTrue);
    }

    public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
    {
        // Paint is wanted only while primed and only for a colour that is neither reserved nor
        // already applied.
        if (GetState() == MuralState.Primed)
        {
            switch (craftedId)
            {
                case "redpaint_resource":
                    return !bringing_redpaint && !GetRedPaint();
                case "bluepaint_resource":
                    return !bringing_bluepaint && !GetBluePaint();
                case "greenpaint_resource":
                    return !bringing_greenpaint && !GetGreenPaint();
            }
        }
        // Any other state or item is refused.
        return false;
    }

    public override void HandleGive(Villager source, string item)
    {
        switch (item)
        {
            case "redpaint_resource":
                // A repeat delivery of an applied colour changes nothing and is not saved.
                if (!GetRedPaint())
                {
                    saveRef.redPaint = true;
                    // With blue and green already applied, delivering red sets Painted, and
                    // UpdateState then shows only fullPaint.
                    if (GetBluePaint() && GetGreenPaint())
                    {
                        saveRef.MuralState = MuralState.Painted;
                    }
                    Save();
                    UpdateState();
                }
                break;
            case "bluepaint_resource":
                if (!GetBluePaint())
                {
                    saveRef.bluePaint = true;
                    if (GetRedPaint() && GetGreenPaint())
                    {
                        saveRef.MuralState = MuralState.Painted;
                    }
                    Save();
                    UpdateState();
                }
                break;
            case "greenpaint_resource":
                if (!GetGreenPaint())
                {
                    saveRef.greenPaint = true;
                    if (GetBluePaint() && GetRedPaint())
                    {
                        saveRef.MuralState = MuralState.Painted;
                    }
                    Save();
                    UpdateState();
                }
                break;
        }
    }
}
