/*
 * Lets a villager bury a dead villager here: the given item string names a target, and a villager
 * target that is not alive is marked buried and the island state advances with "buryDead".
 * Touching the mausoleum opens its menu.
 */
using UnityEngine;

public class Mausoleum : InteractiveObject
{
    public override string ObjectType {
        get {
            return "Mausoleum";
        }
    }

    public override void OnSetup () {
        SetZ(0);
    }

    public override void HandleGive(Villager source, string item) {
        if (string.IsNullOrEmpty(item)) {
            return;
        }

        InteractiveObject target = Island.instance.GetTarget(item);
        // A living villager or a target that is not a villager leaves everything unchanged.
        if (target.ObjectType == "Villager") {
            Villager v = target as Villager;
            if (v.IsAlive()) {
                return;
            }

            v.SetBuried(true);
            Island.instance.AdvanceState(v, this, "buryDead");

            return;
        }
    }

    public void UpdateTombStones () {

    }

    public override bool SpiritualState() {
        return true;
    }

    public override void TouchStart(GameInputControl handler) {
        MausoleumMenu.ShowMausoleum();
    }
}
