/*
 * Runs an oven through a saved cycle: heated, loaded, cooking, then cooked. A heating rock makes
 * it hot. An uncooked pie or clay loads it, sets the result and a randomised cooking time, and
 * clears the heat, so each batch needs a fresh rock. SubUpdate calls UpdateState repeatedly, so
 * the sprite and smoke change on their own as the time runs out. Collecting a result takes two
 * AdvanceState calls: the first lifts the item and the second clears the save.
 */
using System;
using UnityEngine;

public class OvenSpot : InteractiveObject
{
    private OvenSave saveRef;
    [SerializeField] private string spriteName;
    [SerializeField] private ParticleSystem smokeHolder;

    [Space]
    [SerializeField] private DinnerTable table;
    [SerializeField] private KrakenGarden krakenGarden;

    /// <summary>
    /// Transient flag: true between lifting the cooked result and finishing the pickup. It is not
    /// saved.
    /// </summary>
    private bool carryingItem = false;

    public override string ObjectType { get { return "Oven"; } }

    public float GetTimeUntilReady()
    {
        // A started value of DateTime(0) marks an idle oven. Returning MaxValue keeps every
        // "ready" test (< 0) false.
        if(saveRef == null || saveRef.started == new DateTime(0))
        {
            return float.MaxValue;
        }
        // Remaining time is the cooking time minus the seconds elapsed since loading. For example,
        // a time of 120 with 150 seconds gone gives −30, so the oven is ready.
        return saveRef.time - (float)(GameSystem.GetVillageDateTime().Subtract(saveRef.started)).TotalSeconds;
    }
    public bool GetFurnaceHot()
    {
        if(saveRef == null) { return false; }
        return saveRef.hot;
    }
    public bool GetFurnaceLoaded()
    {
        if(saveRef == null) { return false; }
        return !string.IsNullOrEmpty(saveRef.item);
    }
    public string GetLoadedItem()
    {
        if(saveRef == null) { return null; }
        return saveRef.item;
    }
    public string GetResultItem()
    {
        if(saveRef == null) { return null; }
        return saveRef.result;
    }

    public override bool Savable() { return true; }
    public override bool SubUpdateLoop { get { return true; } }
    public override void SubUpdate() { UpdateState(); }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        saveRef = save as OvenSave;
        if(saveRef == null)
        {
            saveRef = new OvenSave();
            saveRef.id = id;
            save = saveRef;
        }

        UpdateState();
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        // Only one villager can use the oven at a time.
        if(VillagerInteractingCount > 0) { return false; }
        return base.InteractWithObject(source, other, userInteraction);
    }

    public override void TouchStart(GameInputControl handler)
    {
        float timeUntilDone = GetTimeUntilReady();
        // A negative remaining time means done. An idle oven returns MaxValue and so falls to the
        // loaded branch, where nothing is shown if it is empty. The remaining seconds are
        // truncated to whole seconds for display.
        if(timeUntilDone < 0f)
        {
            if(GetFurnaceLoaded())
            {
                EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, Utils.Localize("Cooking_Done")));
            }
        }
        else if(GetFurnaceLoaded())
        {
            EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, Utils.Localize("Cooking_ReadyIn", new string[] { Utils.SecondsToString((int)timeUntilDone) })));
        }
        // The touch is always passed on to other objects, even after a status report.
        handler.SkipThisObject();
    }

    public override void UpdateState()
    {
        // While the result is being carried, the oven is drawn as empty or hot instead of cooked.
        if(GetFurnaceLoaded() && !carryingItem)
        {
            if(GetTimeUntilReady() < 0f)
            {
                mySprite.sprite = AssetLoader.GetSprite(spriteName + "Cooked", this);
                ParticleSystemExtension.SetEmit(smokeHolder, false);
            }
            else
            {
                mySprite.sprite = AssetLoader.GetSprite(spriteName + "Cooking", this);
                ParticleSystemExtension.SetEmit(smokeHolder, true);
            }
        }
        else
        {
            ParticleSystemExtension.SetEmit(smokeHolder, false);
            if(GetFurnaceHot() && !carryingItem)
            {
                mySprite.sprite = AssetLoader.GetSprite(spriteName + "Hot", this);
            }
            else
            {
                mySprite.sprite = AssetLoader.GetSprite(spriteName + "Empty", this);
            }
        }
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        // A finished oven is checked first, and only the three known results lead to a pickup
        // plan. Any other result returns no plan, with cleared reasons.
        if(GetTimeUntilReady() < 0f)
        {
            failreason = string.Empty;
            failicon = string.Empty;
            if(GetResultItem() == "cooked_pie")
            {
                return "oven-cookedPie";
            }
            else if(GetResultItem() == "fish_pie")
            {
                return "oven-cookedFishPie";
            }
            else if(GetResultItem() == "softpot_resource")
            {
                return "oven-cookedSoftPot";
            }
            else
            {
                return string.Empty;
            }
        }
        else if(GetFurnaceLoaded())
        {
            // A pie still cooking gets its own not-ready reason; every other load gets the generic
            // one. Both show a clock icon.
            if(GetResultItem() == "cooked_pie")
            {
                failreason = "ePieNotReady";
            }
            else
            {
                failreason = "eOvenNotReady";
            }
            failicon = "clock";
            return string.Empty;
        }
        else if(!GetFurnaceHot())
        {
            failreason = "eOvenNeedHeat";
            failicon = "bad_action";
            return string.Empty;
        }

        // A hot, empty oven accepts only carried clay here; anything else gets the empty-oven
        // reason.
        InteractiveObject carrying = source.GetCarryingObject();
        if(carrying != null)
        {
            switch(carrying.Identifier)
            {
                case "clay_resource":
                    failreason = string.Empty;
                    failicon = string.Empty;
                    return "ovenGiveClay";
            }
        }

        
        failreason = "eOvenEmpty";
        failicon = "bad_action";
        return string.Empty;
    }

    public override void HandleGive(Villager source, string item)
    {
        switch(item)
        {
            case "heatingrock":
            // An invalid give makes the villager confused and shows a bad_action bubble for 4.5
            // seconds.
            if(GetFurnaceHot() || GetFurnaceLoaded())
            {
                source.SetIdlePlan("confused", true, true);
                source.ShowBubble("bad_action", 4.5f);
            }
            else
            {
                saveRef.hot = true;
                Save();
                UpdateState();
            }
            break;
            case "uncooked_pie":
            if(GetFurnaceLoaded() || !GetFurnaceHot())
            {
                source.SetIdlePlan("confused", true, true);
                source.ShowBubble("bad_action", 4.5f);
            }
            else
            {
                saveRef.item = item;
                // The pie result comes from the dinner table. Clay always yields softpot_resource.
                saveRef.result = table.GetPieToCook();
                saveRef.started = GameSystem.GetVillageDateTime();
                // Cooking time is rechargeTime plus a random amount from RandomController, based
                // on rechargeTimeRand.
                saveRef.time = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
                // Loading uses up the heat, so the next batch needs another heating rock.
                saveRef.hot = false;
                Save();
                UpdateState();
            }
            break;
            case "clay_resource":
            if(GetFurnaceLoaded() || !GetFurnaceHot())
            {
                source.SetIdlePlan("confused", true, true);
                source.ShowBubble("bad_action", 4.5f);
            }
            else
            {
                saveRef.item = item;
                saveRef.result = "softpot_resource";
                saveRef.started = GameSystem.GetVillageDateTime();
                saveRef.time = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
                saveRef.hot = false;
                Save();
                UpdateState();
            }
            break;
        }
    }

    public override bool AdvanceState(Villager source)
    {
        if(GetFurnaceLoaded() && GetTimeUntilReady() <= 0f)
        {
            // The second call finishes the pickup. For the three known results it resets item,
            // result, started and time, so the oven reads idle again. Any other result leaves the
            // carry flag set.
            if(carryingItem)
            {
                switch(GetResultItem())
                {
                    case "cooked_pie":
                    case "fish_pie":
                    case "softpot_resource":
                    saveRef.item = string.Empty;
                    saveRef.result = string.Empty;
                    saveRef.started = new DateTime(0);
                    saveRef.time = 0f;
                    carryingItem = false;
                    Save();
                    UpdateState();
                    break;
                }
            }
            else
            {
                carryingItem = true;
                UpdateState();
            }
        }
        return true;
    }

    public override void InteractionAborted(InteractiveObject other)
    {
        if(carryingItem)
        {
            carryingItem = false;
            UpdateState();
        }
    }

    /// <summary>
    /// Clay may be crafted for the oven only once the kraken garden base is built and fewer than 4
    /// clay pots have been placed there.
    /// </summary>
    public override bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
    {
        if(craftedId == "clay_resource")
        {
            if(krakenGarden.BaseBuilt && krakenGarden.GetClayPotsPlaced() < 4) { return true; }
        }
        return false;
    }
}
