/*
 * Models a breeding hut that villagers first repair and then use. Repair progress lives in a
 * BreedingHutSave created or loaded in LoadInteractiveObjectSave, so that method must run before
 * anything that reads saveRef. Each AdvanceState step adds one to the progress, reports analytics
 * at the first step and at completion, and raises "BreedHutFixed". UpdateState then swaps the
 * sprite through three stages and hides the repair props. Once fixed, the hut pairs two
 * interacting villagers for breeding and applies age, hands and pregnancy checks.
 */
using Tutorial;
using UnityEngine;
using System.Collections.Generic;

public class BreedingHut : InteractiveObject
{
    private BreedingHutSave saveRef = null;

    [SerializeField]
    private GameObject hammerRepair;
    [SerializeField]
    private GameObject grindstoneRepair;

    /// <summary>
    /// Sprite stage: -1 means none chosen yet, then 0, 1 or 2. It only ever increases.
    /// </summary>
    [SerializeField]
    private int currentState = -1;

    [SerializeField]
    private string spriteName = string.Empty;

    public override string ObjectType {
      get {
        return "BreedingHut";
      }
    }

    public override bool Savable()
    {
        return true;
    }

    public override void LoadInteractiveObjectSave(string id)
    {
        base.LoadInteractiveObjectSave(id);
        // Drops the last character of the loaded sprite name, the stage digit, so that UpdateState
        // can append the current stage.
        spriteName = mySprite.sprite.name.Remove(mySprite.sprite.name.Length - 1);
        saveRef = save as BreedingHutSave;

        if (saveRef == null)
        {
            saveRef = new BreedingHutSave();
            saveRef.id = id;
            save = saveRef;
        }

        UpdateState();
        SetZ(0f);

        // Also raises the fixed flag on later loads, once villagers are ready.
        EventManager.Game.VillagersReady += VillagersReady;
    }

    protected void OnDestroy()
    {
        base.OnDestroy();
        EventManager.Game.VillagersReady -= VillagersReady;
    }

    public bool IsFixed()
    {
        if(saveRef.progress >= properties.stepsToCompleted)
        {
            return true;
        }

        return false;
    }

    public int GetProgress()
    {
        return saveRef.progress;
    }

    public int GetMaxProgress()
    {
        return properties.stepsToCompleted;
    }

    private void VillagersReady()
    {
        if (IsFixed())
        {
            GameSave.TriggerOnce("BreedHutFixed");
        }
    }

    public override void UpdateState()
    {
        if (IsFixed()) {
            hammerRepair.SetActive(false);
            grindstoneRepair.SetActive(false);
        } else {
            hammerRepair.SetActive(true);
            grindstoneRepair.SetActive(true);
        }

        DebugTool.Log("Update repair sprite " + saveRef.progress + " " + properties.stepsToCompleted + " " + currentState);
        // With stepsToCompleted 10, progress 0–4 gives stage 0, 5–9 gives stage 1, and 10 or more
        // gives stage 2. Each stage is assigned only if the current one is lower, so the sprite
        // never goes backward.
        if (saveRef.progress < properties.stepsToCompleted/2 && currentState < 0)
        {
            currentState = 0;
            mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
        }
        else if (saveRef.progress >= properties.stepsToCompleted/2 && saveRef.progress < properties.stepsToCompleted && currentState < 1)
        {
            currentState = 1;
            mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
        }
        else if (saveRef.progress >= properties.stepsToCompleted && currentState < 2)
        {
            currentState = 2;
            mySprite.sprite = AssetLoader.GetSprite(spriteName + currentState.ToString(), this);
            // Clamps any overshoot back to the maximum.
            saveRef.progress = properties.stepsToCompleted;
        }
    }

    public override bool AdvanceState(Villager source)
    {
        // In the fixed hut, a villager breeds with the other villager in it.
        if (IsFixed() && VillagerInteractingCount > 1)
        {
            // If the default interacting villager is source, the partner is taken at index 1,
            // otherwise at index 0.
            source.Breed(VillagerInteractingWith(VillagerInteractingWith() == source ? 1 : 0));
        }
        bool firstTime = false;
        // True only if the hut was unfixed before this step, so only the villager who completes
        // the repair dances.
        if (saveRef.progress < properties.stepsToCompleted)
        {
            firstTime = true;
        }
        saveRef.progress++;

        // Progress is clamped below, so in a fixed hut further steps reach max+1, never equal to
        // max, and do not report again. With stepsToCompleted 1, the first step reports
        // "repaired", not "started".
        if (saveRef.progress == properties.stepsToCompleted) {
          AnalyticSystem.ReportEvent("VVO2.BUILDING.BREEDING_HUT_REPAIRED");
          if (VillagerManager.instance.AreAllBuildingsFixed()) {
            AnalyticSystem.ReportEvent("VVO2.BUILDING.ALL_BUILDINGS_REPAIRED");
          }
        }
        else if (saveRef.progress == 1) {
          AnalyticSystem.ReportEvent("VVO2.BUILDING.BREEDING_HUT_STARTED");
        }

        if (IsFixed())
        {
            GameSave.TriggerOnce("BreedHutFixed");
        }
        if (saveRef.progress >= properties.stepsToCompleted)
        {
            saveRef.progress = properties.stepsToCompleted;

            //Done, so clear our object so they don't keep heading to a completed building
            source.SetPredisposedObject(string.Empty);

            if (firstTime)
            {
                source.SetIdlePlan("danceInPlace", true, true);
            }

        }
        UpdateState();
        Save();
        return true;
    }

    public override void TouchStart(GameInputControl handler)
    {
        if (!IsFixed())
        {
            // For example, 3 of 8 steps gives 37.5, and the int cast shows 37.
            float percentageComplete = (float)saveRef.progress / properties.stepsToCompleted * 100f;

            EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, 
                Utils.Localize("Building_RepairProgress", new string[]{Utils.Localize(Identifier), ((int)percentageComplete).ToString()}), this, null));
        }
        handler.SkipThisObject();
    }

    public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
    {
        bool interacted = base.InteractWithObject(source, other, userInteraction);

        if (interacted)
        {
          // If both tutorial flags are awaited, only "BreedHut" is triggered.
          if (TutorialController.IsListeningForFlag("BreedHut"))
          {
            GameSave.TriggerOnce("BreedHut");
          }
          else if (TutorialController.IsListeningForFlag("BreedHut2"))
          {
            GameSave.TriggerOnce("BreedHut2");
          }
        }

        return interacted;
    }

    public int GetAmountCompleted()
    {
        // Returns the progress capped at the maximum.
        if (saveRef.progress > properties.stepsToCompleted)
            return properties.stepsToCompleted;
        else
            return saveRef.progress;
    }

    public int GetAmountToComplete()
    {
        return properties.stepsToCompleted;
    }

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        failreason = string.Empty;
        failicon = string.Empty;

        if (IsFixed())
        {
            return "genericMaintaining";
        }

        return "forcedRepairing";
    }

    public override bool MeetsRequirement(Villager villager, out string failure,bool defaultTrue = true)
    {

        // When fixed, the checks run in order and the first failure sets the failure code and a
        // villager thought. An unfixed hut defers to the base rules.
        if (IsFixed())
        {
            failure = string.Empty;
            if(villager.Age() < properties.requirements.minAge)
            {
                villager.SetCurrentThought("eSayTooYoung", villager.Identifier);
                failure = "tooYoung";
                return false;
            }
            if (villager.Age() > properties.requirements.maxAge)
            {
                failure = "tooOld";
                villager.SetCurrentThought("eSayTooOld", villager.Identifier);
                return false;
            }
            if (villager.GetCarryingObjectIds().Count > 0) {
                villager.SetCurrentThought("eSayHandsAreFull", villager.Identifier);
                failure = "handsFull";
                return false;
            }

            if (villager.IsPregnant())
            {
                villager.SetCurrentThought("eSayCaringForBaby", villager.Identifier);
                failure = "pregnant";
                return false;
            }



            return true;
        }

        return base.MeetsRequirement(villager, out failure,defaultTrue);

    }
}
