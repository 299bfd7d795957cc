/*
 * A heavy log for the observatory that villagers carve and then carry in pairs. It is visible only
 * until the trunk is moved, and only while active for the chapter. On an uncut trunk, AdvanceState
 * carves it through Observatory.HandleLogCarved. After that, DecidePlan pairs two interacting
 * villagers: the asker becomes the leader, followVillager, and the other becomes secondVillager.
 * AdvanceState by the second interacting villager toggles beingMoved. While beingMoved is set,
 * Update keeps the log on the leader, angled toward the other carrier. An aborted carry drops the
 * log in place.
 */
using UnityEngine;

public class ObservatoryWoodLog : InteractiveObject
{
    [SerializeField] private Bear bear;
    [SerializeField] private Observatory observatory;
    [SerializeField] private ScienceBoard scienceBoard;

    private bool beingMoved = false;
    /// <summary>
    /// Set by DecidePlan. Update dereferences both carriers every frame while beingMoved is set.
    /// </summary>
    private Villager followVillager;
    private Villager secondVillager;
    [SerializeField] private Vector3 moveOffset;

    [SerializeField] private Digsite digSite;

    public override string ObserveMessage
    {
        get
        {
            if(!bear.GetIsAway()) { return "observatoryWoodBearPresent"; }
            return base.ObserveMessage;
        }
    }

    public override void UpdateState()
    {
        // The log hides from the moved stage on (integer 2). Its sprite shows carved once the
        // stage is cut.
        gameObject.SetActive(observatory.GetTreeTrunkInteger() < 2 && ActiveForChapter());
        if(gameObject.activeSelf)
        {
            if(observatory.GetTreeTrunkState() == Observatory.TreeTrunkState.cut)
            {
                mySprite.sprite = AssetLoader.GetSprite("Carved-Log", this);
            }
            else
            {
                mySprite.sprite = AssetLoader.GetSprite("Log", this);
            }
        }
    }

    private void OnDestroy()
    {
        base.OnDestroy();
        AssetLoader.ReturnAsset(this);
    }

    public override bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
    {
        // The bear must be away, and the science board's observatory plans must be complete,
        // before anyone may work the log.
        if(!bear.GetIsAway())
        {
            failure = "observatoryWoodBearPresent";
            villager.SetCurrentThought("observatoryWoodBearPresent", villager.Identifier);
            return false;
        }
        if(!scienceBoard.GetHasObservatoryPlansCompleted())
        {
            failure = "observatoryWoodNoPlans";
            villager.SetCurrentThought("observatoryWoodNoPlans", villager.Identifier);
            return false;
        }
        return base.MeetsRequirement(villager, out failure, defaultTrue);
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        if(!digSite.GetExploded())
        {
            failreason = "observatoryNeedLocation";
            failicon = "bad_action";
            return string.Empty;
        }
        // While uncut, no plan is returned, only a failure reason. More than one villager gets the
        // too-many reason, otherwise the log is reported as too heavy.
        if(observatory.GetTreeTrunkInteger() < 1)
        {
            if(VillagerInteractingCount > 1)
            {
                failreason = "eTooManyInteractionThe";
                failicon = "bad_action";
                return string.Empty;
            }
            failreason = "observatoryWoodHeavy";
            failicon = "bad_action";
            return string.Empty;
        }
        // A lone villager waits for a second carrier.
        if(VillagerInteractingCount == 1 && VillagerIsInteractingWith(source))
        {
            return "observatoryWoodMoveWait";
        }
        if(VillagerInteractingCount == 2 && VillagerIsInteractingWith(source))
        {
            // The villager already doing observatoryWoodMove1 moves on to the actual move.
            // Otherwise the asker becomes the leader that the log follows.
            if(source.IsDoingPlan("observatoryWoodMove1"))
            {
                return "observatoryWoodDoMove";
            }
            else
            {
                // The other carrier, whichever of the two asks.
                Villager v = VillagerInteractingWith(VillagerInteractingWith(0) == source ? 1 : 0);
                if(v != null)
                {
                    secondVillager = v;
                }
                followVillager = source;
                return "observatoryWoodMove1";
            }
        }

        failreason = "eSayConfused";
        failicon = "confused";
        return string.Empty;
    }

    public override void InteractionAborted(InteractiveObject other)
    {
        if(beingMoved)
        {
            // The dropped log is placed at the position of other, turned upright and made
            // interactive again.
            transform.position = other.transform.position;
            transform.localRotation = Quaternion.identity;
            beingMoved = false;
            EnableCollider();
            EnablePOI();
            UpdateInterestRectPositionOnly();
            SetZ(0f);
        }
    }

    private void Update()
    {
        if(beingMoved)
        {
            transform.position = followVillager.transform.position + moveOffset;
            SetZ(-1f);
            mySprite.flipX = !followVillager.GetAnimator().MovingRight;

            // The log's angle follows the line between the two carriers, with an extra −90° when
            // the sprite is flipped and a fixed 34° added.
            float angle = Utils.ZAngle(followVillager.transform.position - secondVillager.transform.position) + (mySprite.flipX ? -90f : 0f) + 34f;
            transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    public override bool AdvanceState(Villager source)
    {
        if(observatory.GetTreeTrunkInteger() < 1)
        {
            observatory.HandleLogCarved();
            return true;
        }

        // Starting a move needs exactly two villagers. Once moving, the toggle is allowed with any
        // count.
        if(!beingMoved && VillagerInteractingCount != 2)
        {
            return false;
        }

        // Only the second interacting villager toggles the move. Starting gives the other carrier
        // the observatoryWoodMove2 idle plan and hides the point of interest. A second toggle
        // stops the move and makes that carrier forget its plans.
        if(VillagerInteractingWith(1) == source)
        {
            if(!beingMoved)
            {
                beingMoved = true;
                DisablePointOfInterest(true);
                secondVillager.SetIdlePlan("observatoryWoodMove2", true, false);
            }
            else
            {
                beingMoved = false;
                secondVillager.ForgetPlans();
            }
        }
        return true;
    }
}
