/*
 * Pressing the button starts a coroutine that opens each of four menus twice in a row, pausing
 * half a second after every call, eight calls in all.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MultiPopTest : MonoBehaviour
{
    public MultiPopTest()
    {
    }

    public void OnButtonPressed()
    {
        // StartCoroutine ties the sequence to this component, and each press starts its own run,
        // so several runs can overlap.
        StartCoroutine(this.SlowLaunch());
    }


    IEnumerator SlowLaunch()
    {
        MausoleumMenu.ShowMausoleum();
        yield return new WaitForSeconds(0.5f);

        MausoleumMenu.ShowMausoleum();
        yield return new WaitForSeconds(0.5f);

        CraftingMenu.ShowCrafting();
        yield return new WaitForSeconds(0.5f);

        CraftingMenu.ShowCrafting();
        yield return new WaitForSeconds(0.5f);

        // Both resource menus get a null first argument and the same two strings on each call.
        LemurCraftingElementMenu.ShowResource(null, "sand_resource", "Sand_Ready");
        yield return new WaitForSeconds(0.5f);

        LemurCraftingElementMenu.ShowResource(null, "sand_resource", "Sand_Ready");
        yield return new WaitForSeconds(0.5f);

        NewCraftingElementMenu.ShowResource(null, "sand_resource", "Sand_Ready");
        yield return new WaitForSeconds(0.5f);

        NewCraftingElementMenu.ShowResource(null, "sand_resource", "Sand_Ready");
        yield return new WaitForSeconds(0.5f);
    }
}
