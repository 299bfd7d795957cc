/*
 * Turns the first villager who uses the cloak into the village chief and then hides the cloak.
 * When villagers become ready, the cloak hides itself if a chief already exists. AdvanceState
 * returns true whether or not a chief was set.
 */
using UnityEngine;

public class ChiefCloak : InteractiveObject {
    public override string ObjectType {
      get {
        return "ChiefCloak";
      }
    }

    private void OnEnable() {
      EventManager.Game.VillagersReady += HandleGameReady;
    }

    private void OnDisable() {
      EventManager.Game.VillagersReady -= HandleGameReady;
    }

    private void HandleGameReady() {
      if (VillagerManager.instance.VillageHasChief()) {
        DisablePointOfInterest(true);
        gameObject.SetActive(false);
      }
    }

    public override bool AdvanceState(Villager source) {
      DebugTool.LogError("Advance State on chief cloak");

      if (source != null && !VillagerManager.instance.VillageHasChief()) {
        DebugTool.LogError("set chief");

        source.SetChief();

        DisablePointOfInterest(true);
        gameObject.SetActive(false);

        return true;
      }

      return true;
    }
}
