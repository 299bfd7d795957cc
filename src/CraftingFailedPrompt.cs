/*
 * Shows a popup after a failed craft, with the two ingredient sprites, a title, a message and one
 * or two buttons. An animator bool named "Open" and its states "Closed" and "Opened" drive it.
 * Each Show method sets the texts, the secondary button and the failure type, then InternalShow
 * loads the sprites and opens the window. Closing starts a coroutine that waits for the Closed
 * state before it deactivates the window and releases the sprites. The buttons react only when the
 * window is fully open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftingFailedPrompt : MonoBehaviour
{
    /// <summary>
    /// Records which failure is shown, so HandleButton2 knows whether to upgrade a table or open
    /// the tech menu.
    /// </summary>
    public enum Type
    {
        BadCombo,
        RandomFail,
        BadLevel,
        BadChapter
    }

    [SerializeField]
    private CraftingMenu craftMenu;
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private Image item1Sprite;
    [SerializeField]
    private Image item2Sprite;

    [SerializeField]
    private Text title;
    [SerializeField]
    private Text info;

    [SerializeField]
    private GameObject secondaryButton;
    [SerializeField]
    private Text button1;
    [SerializeField]
    private Text button2;

    [SerializeField]
    private GameObject blocker;
    [SerializeField]
    private GameObject windowHolder;

    private Type currentType;
    /// <summary>
    /// The running close watcher, or null when none is running.
    /// </summary>
    private Coroutine waitForClose;

    /// <summary>
    /// Starts hidden so the popup appears only when opened.
    /// </summary>
    private void Awake()
    {
        blocker.SetActive(false);
        windowHolder.SetActive(false);
    }

    private bool Open
    {
        get
        {
            return animator.GetBool("Open");
        }
        set
        {
            // Closing restarts the watcher, so only one watcher hides the window after the close
            // animation.
            if(!value)
            {
                if(waitForClose != null)
                {
                    StopCoroutine(waitForClose);
                }
                waitForClose = StartCoroutine(WaitForClose());
            }
            else
            {
                // Opening again while closing stops the watcher, so it does not hide the new
                // window. Objects are activated before the animator bool is set so the open
                // animation can play.
                if(waitForClose != null)
                {
                    StopCoroutine(waitForClose);
                    waitForClose = null;
                }
                blocker.SetActive(true);
                windowHolder.SetActive(true);
            }
            animator.SetBool("Open", value);
        }
    }

    private bool Showing
    {
        // True in any animator state not named Closed, so the watcher waits through the whole
        // close animation.
        get { return !animator.GetCurrentAnimatorStateInfo(0).IsName("Closed"); }
    }

    private bool FullyShowing
    {
        get { return animator.GetCurrentAnimatorStateInfo(0).IsName("Opened"); }
    }

    public void ShowBadCombination(string item1, string item2, bool quickFail)
    {
        if (quickFail)
        {
            title.text = Utils.Localize("Crafting_MixFail_Title");
            info.text = Utils.Localize("Crafting_MixFail_Already");
        }
        else
        {
            title.text = Utils.Localize("Crafting_MixFail_Title");
            info.text = Utils.Localize("Crafting_MixFail_First");
        }

        secondaryButton.SetActive(false);
        button1.text = Utils.Localize("Crafting_Fail_Okay");
        currentType = Type.BadCombo;
        InternalShow(item1, item2);
    }

    public void ShowRandomFailure(string item1, string item2)
    {
        title.text = Utils.Localize("Crafting_RandomFail_Title");
        // The upgrade button is offered only while the menu has a table that can be upgraded.
        CraftingTable buyTable = craftMenu.GetUpgradableTable();
        if(buyTable == null)
        {
            info.text = Utils.Localize("Crafting_RandomFail_Max");
            secondaryButton.SetActive(false);
        }
        else
        {
            info.text = Utils.Localize("Crafting_RandomFail_Upgradable");
            secondaryButton.SetActive(true);
        }
        button1.text = Utils.Localize("Crafting_Fail_Okay");
        button2.text = Utils.Localize("Crafting_Fail_Upgrade");
        currentType = Type.RandomFail;
        InternalShow(item1, item2);
    }

    public void ShowBadLevel(string item1, string item2, bool quickFail)
    {
        if (quickFail)
        {
            title.text = Utils.Localize("Crafting_TechFail_Quick_Title");
            info.text = Utils.Localize("Crafting_TechFail_Quick_Msg");
        }
        else
        {
            title.text = Utils.Localize("Crafting_TechFail_Title");
            info.text = Utils.Localize("Crafting_TechFail_Msg");
        }
        
        // BadLevel and RandomFail can show the second button. BadCombo and BadChapter hide it and
        // leave its text unchanged.
        secondaryButton.SetActive(true);
        button1.text = Utils.Localize("Crafting_Fail_Okay");
        button2.text = Utils.Localize("Crafting_Fail_Tech");
        currentType = Type.BadLevel;
        InternalShow(item1, item2);
    }

    public void ShowBadChapter(string item1, string item2, bool quickFail)
    {
        if (quickFail)
        {
            title.text = Utils.Localize("Crafting_ChapterFail_Quick_Title");
            info.text = Utils.Localize("Crafting_ChapterFail_Quick_Msg");
        }
        else
        {
            title.text = Utils.Localize("Crafting_ChaperFail_Title");
            info.text = Utils.Localize("Crafting_ChapterFail_Msg");
        }
        
        secondaryButton.SetActive(false);
        button1.text = Utils.Localize("Crafting_Fail_Okay");
        currentType = Type.BadChapter;
        InternalShow(item1, item2);
    }

    /// <summary>
    /// The sprites are owned by this prompt and are released in WaitForClose or OnDestroy.
    /// </summary>
    private void InternalShow(string item1, string item2)
    {
        CraftingItemDefinition def1 = DataStorage.GetCraftingItem(item1);
        CraftingItemDefinition def2 = DataStorage.GetCraftingItem(item2);
        item1Sprite.sprite = AssetLoader.GetSprite(def1.sprite, this);
        item2Sprite.sprite = AssetLoader.GetSprite(def2.sprite, this);
        Open = true;
    }

    public void HandleButton1()
    {
        // A tap while the popup is opening or closing is ignored.
        if(FullyShowing)
        {
            Open = false;
        }
    }

    public void HandleButton2()
    {
        if(FullyShowing)
        {
            Open = false;
            if(currentType == Type.RandomFail)
            {
                // upgrade a table that can upgrade
                CraftingTable toUpgrade = craftMenu.GetUpgradableTable();
                toUpgrade.HandleUpgrade();
            }
            else
            {
                // jump/open tech menu
                MenuController.Show("TechMenu", new object[0], false);
            }
        }
    }

    private void OnDestroy()
    {
        if(waitForClose != null)
        {
            StopCoroutine(waitForClose);
        }
        item1Sprite.sprite = null;
        item2Sprite.sprite = null;
        AssetLoader.ReturnAsset(this);
    }

    /// <summary>
    /// Checks once per frame until the Closed state is reached, then tears the window down and
    /// clears its own handle.
    /// </summary>
    private IEnumerator WaitForClose()
    {
        while(Showing)
        {
            yield return null;
        }
        blocker.SetActive(false);
        windowHolder.SetActive(false);
        item1Sprite.sprite = null;
        item2Sprite.sprite = null;
        AssetLoader.ReturnAsset(this);
        waitForClose = null;
    }
}
