/*
 * A gathering node that villagers harvest on a timer; its save holds the last collect time and the
 * current recharge length. A lastCollect of DateTime(0) means ready now. Otherwise the spot is
 * ready once the village clock is nextCollectTime seconds past lastCollect. DecidePlan checks
 * readiness and a fixed CraftHut and returns the "gatherFinish" plan. AdvanceState then grants the
 * item, rolls a new recharge time, saves and redraws the sprite. Tutorial flags can force success
 * or failure for the waterSource and minerockb identifiers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tutorial;

public class ResourceGatheringSpot : InteractiveObject
{
    [SerializeField]
    protected List<Sprite> spriteList;

    protected GatheringSourceSave gatherSave;

    [SerializeField]
    protected string failString = "eSourceNotReady";

    [SerializeField]
    protected string failIcon = "clock";

    public override bool Highlight()
    {
        return false;
    }

    /// <summary>
    /// Falls back to the generic "observeMessage" key when there is no custom string or the
    /// recharge item is already in the inventory.
    /// </summary>
    public override string ObserveMessage
    {
        get 
        {
            if (properties == null || string.IsNullOrEmpty(properties.observeString) || GameSave.InventoryItems.HasObjectKey(properties.rechargeItem))
            {
                return "observeMessage";
            }
            else
            {
                return properties.observeString;
            }
        }
    }

    public override string ObjectType
    {
        get
        {
            return "GatherSource";
        }
    }

    public override bool Savable()
    {
        return true;
    }

    public float GetNextCollectTime()
    {
        return gatherSave.nextCollectTime;
    }

    /// <summary>
    /// Seconds since the last collect on the village clock, or 0 while the ready sentinel is set.
    /// </summary>
    public float GetLastCollected()
    {
        if (gatherSave.lastCollect == new DateTime(0))
        {
            return 0f;
        }

        return (float)GameSystem.GetVillageDateTime().Subtract(gatherSave.lastCollect).TotalSeconds;
    }

    /// <summary>
    /// Sets the ready sentinel so CanCollect passes at once. Subclasses can change lastCollect in
    /// MakeCollectableImp before the save.
    /// </summary>
    public void MakeCollectable()
    {
        gatherSave.lastCollect = new DateTime(0);
        MakeCollectableImp();

        Save();
    }

    protected virtual void MakeCollectableImp()
    {
    }

    /// <summary>
    /// A spot without a gathering save gets a new one that starts ready, with a freshly rolled
    /// recharge time.
    /// </summary>
    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);

        gatherSave = save as GatheringSourceSave;
        if (gatherSave == null)
        {
            gatherSave = new GatheringSourceSave();
            gatherSave.id = id;
            gatherSave.lastCollect = new DateTime(0);
            gatherSave.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
            save = gatherSave;
            Save();
        }
    }

    public override bool SubUpdateLoop
    {
        get
        {
            return true;
        }
    }

    public override void SubUpdate()
    {
        UpdateState();
    }

    /// <summary>
    /// Sprites run from ready at index 0 to just collected at the last index, picked by the share
    /// of the recharge still left. Example with 4 sprites and nextCollectTime 100: 30 s after a
    /// collect, (100-30)/100 = 0.7 and floor(2.8) gives 2. Right after a collect, 1.0 gives 4,
    /// capped to 3. Once overdue, the clamp gives 0.
    /// </summary>
    public override void UpdateState()
    {
        // With fewer than two sprites there is nothing to step through, and the current sprite is
        // kept.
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
            float timePer = Mathf.Clamp01((gatherSave.nextCollectTime - (float)GameSystem.GetVillageDateTime().Subtract(gatherSave.lastCollect).TotalSeconds) / gatherSave.nextCollectTime);
            int index = Mathf.Min(spriteList.Count - 1, Mathf.FloorToInt(timePer * spriteList.Count));
            mySprite.sprite = spriteList[index];
        }
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        // A villager can't gather until a CraftHut exists and is fixed. The refusal shows a
        // thought and a bubble, and sends a fail event only for user-driven interaction.
        if (other.ObjectType == "Villager")
        {
            Villager villager = other as Villager;

            CraftHut craftHut = Island.instance.GetTargetType<CraftHut>();
            if (craftHut == null || craftHut.IsFixed() == false)
            {
                villager.SetCurrentThought("eNoCraftHut", villager.Identifier, null);
                villager.ShowBubble("confused", 4.5f);

                if (userInteraction)
                {
                    villager.SendRequirementFailEvent(Identifier + "-plan", "noPlans");
                }
                return false;
            }
        }

        bool result = base.InteractWithObject(source, other, userInteraction);
        if (result == true)
        {
            // On success, at most one tutorial flag fires, chosen by identifier and by the flag
            // the tutorial is listening for.
            if (Identifier == "waterSource" && TutorialController.IsListeningForFlag("WaterBucket") == true)
            {
                GameSave.TriggerOnce("WaterBucket");
            }
            else if (Identifier == "waterSource" && TutorialController.IsListeningForFlag("WaterBucket2") == true)
            {
                GameSave.TriggerOnce("WaterBucket2");
            }
            else if (Identifier == "minerockb" && TutorialController.IsListeningForFlag("MineRock") == true)
            {
                GameSave.TriggerOnce("MineRock");
            }
        }
        return result;
    }

    /// <summary>
    /// CanCollect here never fills the fail strings, so failString and failIcon supply them.
    /// Readiness is checked before the CraftHut, so a recharging spot reports that first. On
    /// success both strings are cleared.
    /// </summary>
    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        if (CanCollect(ref failreason, ref failicon) == false)
        {
            if (string.IsNullOrEmpty(failreason))
            {
                failreason = failString;
            }
            if (string.IsNullOrEmpty(failicon))
            {
                failicon = failIcon;
            }

            source.SendAttemptSkillEvent("crafting", false, failreason, Identifier.ToLower());

            return string.Empty;
        }

        CraftHut craftHut = Island.instance.GetTargetType<CraftHut>();
        if (craftHut == null || craftHut.IsFixed() == false)
        {
            failreason = "eNoCraftHut";
            failicon = "confused";
            source.SendAttemptSkillEvent("crafting", false, failreason, Identifier.ToLower());
            return string.Empty;
        }

        failreason = string.Empty;
        failicon = string.Empty;

        return "gatherFinish";
    }

    /// <summary>
    /// While the tutorial listens for a success flag, the spot counts as collectable whatever its
    /// timer says.
    /// </summary>
    public virtual bool CanCollect(ref string failReason, ref string failIcon)
    {
        if (Identifier == "waterSource" && TutorialController.IsListeningForFlag("WaterBucketSuccess") == true)
        {
            return true;
        }
        else if (Identifier == "minerockb" && TutorialController.IsListeningForFlag("MineRockSuccess") == true)
        {
            return true;
        }

        return (gatherSave.lastCollect == new DateTime(0)) || (GameSystem.GetVillageDateTime().Subtract(gatherSave.lastCollect).TotalSeconds >= gatherSave.nextCollectTime);
    }

    public virtual bool CanApplyGatherPotion()
    {
        return true;
    }

    public override bool AdvanceState(Villager source)
    {
        string failReason = string.Empty;
        string failicon = string.Empty;

        // The tutorial's scripted failure comes first and returns before any item is given.
        if (Identifier == "waterSource" && TutorialController.IsListeningForFlag("WaterBucketFail") == true)
        {
            GameSave.TriggerOnce("WaterBucketFail");

            source.SetIdlePlan("shake_head", true, true);
            source.ShowBubble("bad_action", 4.5f);

            return true;
        }

        if (CanCollect(ref failReason, ref failicon) == true)
        {
            string item = GetItem();
            // The yield is rechargeAmount plus a random extra. Each unit spawns a resource prefab
            // at a random offset from the villager and is also added to the inventory.
            int amount = properties.rechargeAmount + RandomController.GetInt(properties.rechargeAmountRand + 1);

            for (int i = 0; i < amount; i++)
            {
                GameObject go = Island.instance.CreatePrefab(item, "CraftingResources", string.Empty, source.transform);
                go.transform.position = source.transform.position + (Vector3)RandomController.GetVec2(16, -16);
            }

            GameSave.GainItem(item, properties.rechargeItemType, amount);
            CollectiblesManager.ItemAcquired(item);

            // These success flags are triggered after the item is given, since CanCollect may have
            // passed only because of them.
            if (Identifier == "waterSource" && TutorialController.IsListeningForFlag("WaterBucketSuccess") == true)
            {
                GameSave.TriggerOnce("WaterBucketSuccess");
            }
            else if (Identifier == "minerockb" && TutorialController.IsListeningForFlag("MineRockSuccess") == true)
            {
                GameSave.TriggerOnce("MineRockSuccess");
            }

            AnalyticSystem.ReportEvent("VVO2.GATHERING.RESOURCE_GATHERED", new Dictionary<string, object>()
            {
                { "itemID", item },
                { "villagerStatus", source == null ? "null" : source.GetAnalyticStatus() }
            });

            // Until AllResources has fired once, checks that every rechargeItem of an
            // object-properties entry typed "resource" is among the inventory item ids.
            if (!GameSave.HasTriggeredOnce("AllResources"))
            {
                bool missingResource = false;
                List<string> resourceKeys = new List<string>();
                List<string> inventoryKeys = new List<string>();

                for (int i = 0; i < GameSave.InventoryItems.Count; i++)
                {
                    inventoryKeys.Add(GameSave.InventoryItems[i].id);
                }

                for (int i = 0; i < DataStorage.ObjectProperties.Count; i++)
                {
                    if (DataStorage.ObjectProperties[i].rechargeItemType == "resource")
                    {
                        resourceKeys.Add(DataStorage.ObjectProperties[i].rechargeItem);
                    }
                }

                for (int i = 0; i < resourceKeys.Count; i++)
                {
                    if (!inventoryKeys.Contains(resourceKeys[i]))
                    {
                        // The event fires only when nothing is missing.
                        missingResource = true;
                        break;
                    }
                }

                if (!missingResource)
                {
                    GameSave.TriggerOnce("AllResources");
                    AnalyticSystem.ReportEvent("VVO2.CRAFTING.ALL_RESOURCES_GATHERED");
                }
            }

            // A new recharge time is rolled after every collect, so the wait between harvests
            // varies.
            gatherSave.lastCollect = GameSystem.GetVillageDateTime();
            gatherSave.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);

            Save();
            UpdateState();
        }
        else
        {
            // On failure the villager shows the fail icon, or "bad_action" when there is none, and
            // shakes its head. It also thinks the fail reason if one was set. The method returns
            // true either way.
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

    protected virtual string GetItem()
    {
        return properties.rechargeItem;
    }
}
