/*
 * Handles a carried idol that takes two villagers: it appears once the dig site has exploded and
 * disappears when the observatory reports its moon monument. DecidePlan pairs the two interacting
 * villagers and records which one leads (followVillager) and which one partners (secondVillager).
 * AdvanceState, called by the villager at interaction index 1, turns carrying on and off. While
 * carrying is on, Update pins the idol to the leader and tilts it toward the partner.
 * InteractionAborted drops the idol where the other object stands.
 */
using UnityEngine;

public class MoonIdol : InteractiveObject
{
    [SerializeField]
    private Observatory observatory;

    [SerializeField]
    private Digsite digSite;

    private bool beingMoved;

    private Villager followVillager;

    private Villager secondVillager;

    [SerializeField]
    private Vector3 moveOffset;

    public override void UpdateState()
    {
        // The idol is visible only while all three conditions hold, so placing the moon monument
        // hides it.
        base.gameObject.SetActive(digSite.GetExploded() && !observatory.GetMoonMonument() && ActiveForChapter());
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        // The idol cannot be moved while the observatory still needs framing.
        if (observatory.GetFramingNeeded() > 0)
        {
            failreason = "observatoryIdolNotReady";
            failicon = "bad_action";
            return string.Empty;
        }
        // A lone interacting villager waits for a partner.
        if (VillagerInteractingCount == 1 && VillagerIsInteractingWith(source))
        {
            return "moonIdolMoveWait";
        }
        // A source already on moonIdolMove1 is moved on to moonIdolDoMove; any other source
        // becomes the leader.
        if (VillagerInteractingCount == 2 && VillagerIsInteractingWith(source))
        {
            if (source.IsDoingPlan("moonIdolMove1"))
            {
                return "moonIdolDoMove";
            }
            // The villager at index 0 is kept as the partner that Update rotates toward.
            Villager villager = VillagerInteractingWith(0);
            if (villager != null)
            {
                secondVillager = villager;
            }
            followVillager = source;
            return "moonIdolMove1";
        }
        failreason = "eSayConfused";
        failicon = "confused";
        return string.Empty;
    }

    public override void InteractionAborted(InteractiveObject other)
    {
        if (beingMoved)
        {
            // The idol lands at the other object's position, flat, back at Z 0, and becomes
            // interactable again.
            base.transform.position = other.transform.position;
            base.transform.localRotation = Quaternion.identity;
            beingMoved = false;
            EnableCollider();
            EnablePOI();
            UpdateInterestRectPositionOnly();
            SetZ(0f);
        }
    }

    private void Update()
    {
        if (beingMoved)
        {
            // The idol sits at the leader's position plus moveOffset, at Z -1, and faces opposite
            // to the leader's walking direction.
            base.transform.position = followVillager.transform.position + moveOffset;
            SetZ(-1f);
            mySprite.flipX = !followVillager.GetAnimator().MovingRight;
            float angle = Utils.ZAngle(secondVillager.transform.position - followVillager.transform.position);
            base.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
        }
    }

    public override bool AdvanceState(Villager source)
    {
        // Without a carry in progress, both villagers must be present.
        if (!beingMoved && VillagerInteractingCount != 2)
        {
            return false;
        }
        // Only the villager at index 1 toggles the carry; calls from other villagers change
        // nothing but still return true.
        if (VillagerInteractingWith(1) == source)
        {
            if (!beingMoved)
            {
                beingMoved = true;
                DisablePointOfInterest(true);
                secondVillager.SetIdlePlan("moonIdolMove2", true, false);
            }
            else
            {
                beingMoved = false;
                secondVillager.ForgetPlans(true, false);
            }
        }
        return true;
    }
}
