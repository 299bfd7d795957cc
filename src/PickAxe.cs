/*
 * A pickaxe that offers the pickaxeRoot plan only while the apple tree has a root; Activate shows
 * it and runs Setup.
 */
using UnityEngine;

public class PickAxe : InteractiveObject
{
    [SerializeField] private AppleTreeCraft appleTree;

    public override string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
    {
        if(appleTree.HasRoot())
        {
            return "pickaxeRoot";
        }

        failreason = "eSayConfused";
        failicon = "confused";
        return string.Empty;
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        Setup();
    }
}
