/*
 * A gathering spot whose recharge time comes from a vine definition, with an optional daily mode.
 * In daily mode the game clock is used, and the spot is collectable once a full day, 86400 s, has
 * passed since lastCollect. Otherwise the base village-clock timer applies. UpdateState and
 * AdvanceState are rewritten to read the clock that matches the mode, and this AdvanceState has no
 * tutorial, analytics or all-resources steps.
 */
using System;

using UnityEngine;

public class VineResourceGatheringSpot : ResourceGatheringSpot
{
    private bool midnightCheck = false;

    public override string SetupIdentifier
    {
        get
        {
            return "vineSource";
        }
    }

    /// <summary>
    /// Takes the recharge time from the vine definition. Daily mode sets it to 86400 s, one day, in
    /// place of def.time.
    /// </summary>
    public override void OnPropertiesLoaded()
    {
        VineObjectDefinition def = DataStorage.GetVineObject(Identifier);
        if (def != null)
        {
            properties.rechargeTime = def.time;
            midnightCheck = def.midnight;
            if (midnightCheck)
            {
                properties.rechargeTime = 86400f;
            }
        }
    }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        // The base load leaves a new spot at the ready sentinel. Here the sentinel becomes the
        // current time on the mode's clock, so a vine begins its recharge instead of starting
        // ready.
        if (gatherSave.lastCollect == new DateTime(0))
        {
            if (midnightCheck)
            {
                gatherSave.lastCollect = GameSystem.GetGameDateTime();
            }
            else
            {
                gatherSave.lastCollect = GameSystem.GetVillageDateTime();
            }
        }
    }

    public override bool CanCollect(ref string failReason, ref string failIcon)
    {
        // Daily mode skips the base tutorial shortcuts and the rolled nextCollectTime. It passes
        // once the game clock is a whole day past lastCollect.
        if (midnightCheck)
        {
            if (gatherSave.lastCollect == new DateTime(0))
            {
                return true;
            }

            return (GameSystem.GetGameDateTime().Subtract(gatherSave.lastCollect).TotalDays >= 1);
        }
        return base.CanCollect(ref failReason, ref failIcon);
    }

    protected override void MakeCollectableImp()
    {
        if (midnightCheck)
        {
            // Backdating by two days passes the one-day check, as the sentinel would. Unlike the
            // sentinel, it is not replaced with the current time on the next load.
            gatherSave.lastCollect = GameSystem.GetGameDateTime().AddDays(-2);
        }
        base.MakeCollectableImp();
    }

    public override void UpdateState()
    {
        if (spriteList.Count < 2)
        {
            return;
        }

        if (gatherSave.lastCollect == new DateTime(0))
        {
            mySprite.sprite = spriteList[0];
        }
        else
        {
            float timePer = 0f;
            if (midnightCheck)
            {
                // Daily mode uses the share of a day still left. Six hours after a collect,
                // (86400-21600)/86400 = 0.75. Max(0) keeps an overdue spot at 0.
                timePer = Mathf.Clamp01(Mathf.Max(0f, 86400f - (float)GameSystem.GetGameDateTime().Subtract(gatherSave.lastCollect).TotalSeconds) / 86400f);
            }
            else
            {
                timePer = Mathf.Clamp01(Mathf.Max(0f, gatherSave.nextCollectTime - (float)GameSystem.GetVillageDateTime().Subtract(gatherSave.lastCollect).TotalSeconds) / gatherSave.nextCollectTime);
            }

            int index = Mathf.Min(spriteList.Count - 1, Mathf.FloorToInt(timePer * spriteList.Count));
            mySprite.sprite = spriteList[index];
        }
    }

    public override bool AdvanceState(Villager source)
    {
        string failReason = string.Empty;
        string failicon = string.Empty;
        if (CanCollect(ref failReason, ref failicon) == true)
        {
            int amount = properties.rechargeAmount + RandomController.GetInt(properties.rechargeAmountRand + 1);

            for (int i = 0; i < amount; i++)
            {
                GameObject go = Island.instance.CreatePrefab(properties.rechargeItem, "CraftingResources", string.Empty, source.transform);
                go.transform.position = source.transform.position + (Vector3)RandomController.GetVec2(16, -16);
            }

            GameSave.GainItem(properties.rechargeItem, properties.rechargeItemType, amount);
            CollectiblesManager.ItemAcquired(properties.rechargeItem);

            // lastCollect is stamped on the clock that CanCollect and UpdateState read for this
            // mode. nextCollectTime is rolled in both modes but read only outside daily mode.
            if (midnightCheck)
            {
                gatherSave.lastCollect = GameSystem.GetGameDateTime();
            }
            else
            {
                gatherSave.lastCollect = GameSystem.GetVillageDateTime();
            }
            gatherSave.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);

            Save();
            UpdateState();
        }
        else
        {
            if (!string.IsNullOrEmpty(failicon))
            {
                source.ShowBubble(failicon, 4.5f);
            }
            else
            {
                source.ShowBubble("bad_action", 4.5f);
            }
            source.SetIdlePlan("shake_head", true, true);

            if (!string.IsNullOrEmpty(failReason))
            {
                source.SetCurrentThought(failReason, source.Identifier, Identifier);
            }
        }
        return true;
    }
}
