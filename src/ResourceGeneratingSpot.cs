/*
 * A node that makes resources on its own. Each frame Update checks the recharge timer, and while
 * the map is ready and the game is in its Normal state, it spawns resource prefabs around the
 * node's own position and restarts the timer. No villager or inventory change is involved.
 */
using UnityEngine;
using System;

public class ResourceGeneratingSpot : InteractiveObject
{
    private GatheringSourceSave saveRef;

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

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);

        // A new save starts the timer at the current time, so the first batch waits a full
        // recharge time.
        saveRef = save as GatheringSourceSave;
        if (saveRef == null)
        {
            saveRef = new GatheringSourceSave();
            saveRef.id = id;
            saveRef.lastCollect = GameSystem.GetVillageDateTime();
            saveRef.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
            save = saveRef;
            Save();
        }
    }

    public virtual bool CanGenerate()
    {
        if (MapController.IsReady() == false || GameController.HasGameState(GameState.Normal) == false)
        {
            return false;
        }

        return (saveRef.lastCollect == new DateTime(0)) || (GameSystem.GetVillageDateTime().Subtract(saveRef.lastCollect).TotalSeconds >= saveRef.nextCollectTime);
    }

    public virtual bool CanApplyGatherPotion()
    {
        return true;
    }

    /// <summary>
    /// The DateTime(0) sentinel makes CanGenerate pass, so the next Update spawns as soon as the
    /// map and game state allow.
    /// </summary>
    public void MakeAvailable()
    {
        saveRef.lastCollect = new DateTime(0);
        MakeAvailableImp();

        Save();
    }

    protected virtual void MakeAvailableImp()
    {
    }

    protected void Generate()
    {
        if (CanGenerate() == true)
        {
            // The amount roll and spawn offsets match the gathering spot's harvest, with this node
            // as parent and anchor.
            int amount = properties.rechargeAmount + RandomController.GetInt(properties.rechargeAmountRand + 1);

            for (int i = 0; i < amount; i++)
            {
                GameObject go = Island.instance.CreatePrefab(GetItem(), "CraftingResources", string.Empty, transform);
                go.transform.position = transform.position + (Vector3)RandomController.GetVec2(16, -16);
            }

            saveRef.lastCollect = GameSystem.GetVillageDateTime();
            saveRef.nextCollectTime = properties.rechargeTime + RandomController.GetFloat(properties.rechargeTimeRand);
            Save();
        }
    }

    private void Update()
    {
        if (CanGenerate() == true)
        {
            Generate();
        }
    }

    protected virtual string GetItem()
    {
        return properties.rechargeItem;
    }
}
