/*
 * A single crafting menu builds a paged grid of craftable item cells, keeps a list of crafting
 * tables, and hands item picks to a villager. It is opened through MenuController.Show with a
 * parameter array whose first element is a tag, "villager" or "bowl", and whose second is a value.
 * Showing reads that array to choose between the table view and the item-select view, then
 * rebuilds the page toggles and the grid. BeingShown handles tutorial cleanup and trigger flags.
 * Page changes go from the toggles to HandleToggleUpdated and on to SetupGrid, and the result
 * prompts set a flag so the grid is rebuilt once in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CraftingMenu : MenuBase
{
    /// <summary>
    /// Set once in OnAwake, so it is null if read before the menu has woken.
    /// </summary>
    public Camera CameraForDrag
    {
        get
        {
            return cameraForDrag;
        }
    }

    /// <summary>
    /// Static reference set in OnAwake and cleared in OnDestroy; it is null whenever no menu object
    /// is alive.
    /// </summary>
    public static CraftingMenu Instance
    {
        get
        {
            return s_instance;
        }
    }

    protected override void OnAwake()
    {
        s_instance = this;

        cameraForDrag = Utils.GetCameraForLayer("UI", "Default");
    }

    void OnDestroy()
    {
        // Clearing the reference makes CheckOpen report false once the menu is destroyed.
        s_instance = null;
    }

    public static bool CheckOpen()
    {
        // With no menu alive, the menu counts as closed.
        if (s_instance == null) return false;

        return s_instance.IsOpened;
    }

    public static void ShowCrafting()
    {
        // An empty parameter array makes Showing take the table view branch.
        MenuController.Show("CraftingMenu", new object[0], false);
    }

    public static void ShowCrafting(Villager villager)
    {
        // Only the villager's Identifier is passed; Showing turns it back into a Villager through
        // Island.instance.GetTarget.
        MenuController.Show("CraftingMenu", new object[] { "villager", villager.Identifier }, false);
    }

    public static void ShowCrafting(int bowlID)
    {
        // bowlID is later used as an index into tables, and ids 1 and 2 pick the upgrade handlers
        // in Showing.
        MenuController.Show("CraftingMenu", new object[] { "bowl", bowlID }, false);
    }

    public override void Hiding(bool stillQueued)
    {
        // Walking backwards lets RemoveAt run without shifting entries that have not been visited
        // yet; after Hiding both lists are empty, so the next showing creates every toggle again.
        for (int a = elementsHolder.Count - 1; a >= 0; a--)
        {
            Destroy(elementsHolder[a].gameObject);
            elementsHolder.RemoveAt(a);
        }

        for (int a = pageToggles.Count - 1; a >= 0; a--)
        {
            // The toggle is unregistered before it is destroyed so the group holds no reference to
            // it.
            pageToggleGroup.UnregisterToggle(pageToggles[a]);
            Destroy(pageToggles[a].gameObject);
            pageToggles.RemoveAt(a);
        }

        // The close event is reported only when stillQueued is false.
        if(stillQueued == false)
        {
            AnalyticSystem.ReportEvent("VVO2.UI.CRAFTING_CLOSED");
        }
    }

    public override void BeingShown(object[] parameters)
    {
        if (Tutorial.TutorialController.TutorialActive("CraftingHut"))
        {
            // During the CraftingHut tutorial only the first in-progress crafting entry is
            // examined.
            CraftingProgress craftingProgress = GameSave.CraftingInProgress.GetObject(0);
            if (craftingProgress != null)
            {
                // A start time equal to DateTime(0) means no valid start; that entry is dropped
                // and the first table is refreshed.
                if (craftingProgress.started != new System.DateTime(0)) //valid time.
                {
                    // Remaining seconds are start plus duration minus village time; for example, a
                    // start of 10:00:00 with time 30 at a village time of 10:00:20 gives 10.
                    float timeLeft = (float)craftingProgress.started.AddSeconds(craftingProgress.time).Subtract(GameSystem.GetVillageDateTime()).TotalSeconds;
                    if (timeLeft > 0 || Tutorial.TutorialController.TutorialActive("CraftingHut"))
                    {
                        // The entry's items go back to the inventory one each before the entry is
                        // removed and the first table's state is refreshed.
                        for (int a = 0; a < craftingProgress.items.Count; a++)
                        {
                            GameSave.GainItem(craftingProgress.items[a], "resource", 1);
                        }
                        GameSave.CraftingInProgress.RemoveObject(craftingProgress);

                        tables[0].UpdateCraftingState();
                    }
                    else
                    {
                        tables[0].AutoFinish();
                    }
                }
                else
                {
                    GameSave.CraftingInProgress.RemoveObject(craftingProgress);
                    tables[0].UpdateCraftingState();
                }
            }
        }

        // This check only changes which one-time trigger fires: a villager opening or a plain
        // opening.
        if (parameters.Length >= 2 && ((string)parameters[0]) == "villager")
        {
            GameSave.TriggerOnce("CraftHutVillager");
        }
        else
        {
            GameSave.TriggerOnce("CraftHutOpened");
        }

        if (Tutorial.TutorialController.TutorialActive("CraftingItem"))
        {
            // Setting isOn fires HandleToggleUpdated, which moves to the fourth page and rebuilds
            // the grid, so at least four pages must exist.
            pageToggles[3].isOn = true;
        }
    }

    public override void Showing(object[] parameters)
    {
        base.Showing(parameters);

        if (parameters.Length >= 2 && ((string)parameters[0]) == "villager")
        {
            // The "as" cast leaves villager null if the target is not a Villager, and
            // CraftingItemSelected then does nothing.
            this.villager = Island.instance.GetTarget((string)parameters[1]) as Villager;

            tablesHolder.SetActive(false);
            selectItemHolder.SetActive(true);
        }
        else
        {
            villager = null;

            tablesHolder.SetActive(true);
            selectItemHolder.SetActive(false);
        }

        // The page count comes from data on each showing and replaces the field's default.
        pageCount = DataStorage.CraftingPages.Count;

        // The grid is built inside SetupPageToggles, after currentPage has been clamped.
        SetupPageToggles(pageCount);

        if (parameters.Length >= 2 && ((string)parameters[0]) == "bowl")
        {
            // The second parameter is unboxed to int and used directly as an index into tables.
            CraftingTable bowl = tables[(int)parameters[1]];
            // An upgradable table runs the upgrade handler for id 1 or 2, and any other id does
            // nothing; a table that is not upgradable starts crafting.
            if (bowl.Upgradable())
            {
                int bowlId = (int)parameters[1];
                if (bowlId == 1)
                {
                    bowl.HandleUpgrade2();
                }
                else if (bowlId == 2)
                {
                    bowl.HandleUpgrade3();
                }
            }
            else
            {
                bowl.StartCrafting();
            }
        }
    }

    //This function is used by villagers
    public void CraftingItemSelected(CraftingItemDefinition item)
    {
        // Only the villager view acts on a pick, and nothing happens if one unit of the item
        // cannot be used from the inventory.
        if (villager != null)
        {
            if (GameSave.UseItem(item.id, 1))
            {
                Hide(); //We hide the crafting menu 

                // Old plans are cleared before the villager is given the crafted item to carry,
                // and the carried object's sprite is set from the item definition.
                villager.ForgetPlans(true, false);
                villager.SetCarrying("CraftingItem", false, false, item.id);
                InteractiveObject carried = villager.GetCarryingObject();
                carried.GetComponent<SpriteRenderer>().sprite = AssetLoader.GetSprite(item.gameSprite, carried);

                // The lookup below may fill currentThought by ref, and it is sent further down.
                string currentThought = string.Empty;
                InteractiveObject target = Island.instance.GetInteractibleObjectForCraftedObject(item.id, villager, ref currentThought);

                // With no target the villager keeps the carried object as its current object, is
                // sent back to the craft hut and shows a bubble; the analytics entry gets
                // "invalid" as its object id.
                if (target == null)
                {
                    AnalyticSystem.ReportEvent("VVO2.GATHERING.USE_RESOURCE", new Dictionary<string, object>
                    {
                        { "itemID", item.id },
                        { "objectID",  "invalid"} });

                    villager.SetCurrentObject(carried, false, false, true, false, true);
                    villager.SetIdlePlan("return_crafthut", false, true);
                    villager.ShowBubble("bad_action", 4.5f);//Show this thought for villager.
                }
                else
                {
                    villager.SetCurrentObject(target, false, false, true, true, true);

                    AnalyticSystem.ReportEvent("VVO2.GATHERING.USE_RESOURCE", new Dictionary<string, object>
                    {
                        { "itemID", item.id },
                        { "objectID", target.Identifier } });
                }

                // A thought is sent only if the target lookup supplied one.
                if (!string.IsNullOrEmpty(currentThought))
                {
                    villager.SetCurrentThought(currentThought, villager.Identifier, null);
                    villager.SendCurrentThought();
                }

                if (Tutorial.TutorialController.IsListeningForFlag("OilFail"))
                {
                    GameSave.TriggerOnce("OilFail");
                }
            }
        }
    }

    /// <summary>
    /// Several calls in one frame lead to a single SetupGrid in LateUpdate.
    /// </summary>
    public void UpdateGrid()
    {
        updateGrid = true;
    }

    public void SetupGrid()
    {
        // currentPage must be a valid index into DataStorage.CraftingPages.
        currentPageGroup = DataStorage.CraftingPages[currentPage];

        InventoryItem inventoryItem = null;
        CraftingItemDefinition item = null;
        GameObject g;
        CraftingElementHolder holder = null;
        int level = 0;
        int gridCount = 0;
        // Old cells are destroyed and the list is cleared before the current page is rebuilt.
        for (int a = 0; a < elementsHolder.Count; a++)
        {
            Destroy(elementsHolder[a].gameObject);
        }
        elementsHolder.Clear();
        // Cells fill one row parent until gridX have been placed, then move to the next parent;
        // with gridX 4, items 0 to 3 go to row 0 and items 4 to 7 go to row 1, so a page may not
        // hold more than gridX times the number of parents.
        for (int a = 0; a < currentPageGroup.items.Count; a++)
        {
            g = Instantiate<GameObject>(elementHolderPrefab);
            g.SetActive(true);
            g.transform.SetParent(elementHolderParents[level], false);
            g.transform.localPosition = Vector3.zero;
            g.transform.SetAsLastSibling();
            holder = g.GetComponent<CraftingElementHolder>();

            // inventoryItem is filled by ref together with the definition.
            item = GetDefinition(a, currentPage, ref inventoryItem);

            // The third argument is true only in the villager view.
            holder.Setup(item, inventoryItem, (villager != null));

            holder.transform.name = item.id;

            elementsHolder.Add(holder);

            gridCount++;
            if (gridCount >= gridX)
            {
                gridCount = 0;
                level++;
            }
        }
    }

    public void HandlePageLeft()
    {
        // Left wraps around: page 0 of 3 goes to page 2. Turning the toggle on goes through
        // HandleToggleUpdated, which does the actual page switch.
        int newPage = currentPage;
        if (newPage > 0)
        {
            newPage--;
        }
        else
        {
            newPage = pageCount - 1;
        }

        if (newPage != currentPage)
        {
            pageToggles[newPage].isOn = true;
        }
    }

    public void HandlePageRight()
    {
        // Right wraps from the last page back to 0; with a single page, newPage equals currentPage
        // and nothing changes.
        int newPage = currentPage;
        if (newPage < pageCount - 1)
        {
            newPage++;
        }
        else
        {
            newPage = 0;
        }

        if (newPage != currentPage)
        {
            pageToggles[newPage].isOn = true;
        }
    }

    /// <summary>
    /// Brings the toggle count to pageCount, clamps currentPage if the pages have shrunk, marks the
    /// current page's toggle under lockToggle, then builds the grid and subtitle once.
    /// </summary>
    private void SetupPageToggles(int pageCount)
    {
        //First we clean up if we have too many elements.
        for (int a = pageToggles.Count - 1; a >= pageCount; a--)
        {
            pageToggleGroup.UnregisterToggle(pageToggles[a]);
            Destroy(pageToggles[a].gameObject);
            pageToggles.RemoveAt(a);
        }

        //Then we create new ones if we need more elements.
        for (int a = pageToggles.Count; a < pageCount; a++)
        {
            GameObject g = Instantiate<GameObject>(pageTogglePrefab);
            g.SetActive(true);
            // D3 pads the index to three digits, so page 7 becomes Page_007.
            g.transform.name = "Page_" + a.ToString("D3");
            g.transform.SetParent(pageToggleGroup.transform);
            g.transform.localPosition = Vector3.zero;
            g.transform.localScale = Vector3.one;
            g.transform.SetAsLastSibling();
            Toggle toggle = g.GetComponent<Toggle>();

            // The toggle ends up with exactly one runtime listener, HandleToggleUpdated.
            toggle.onValueChanged.RemoveAllListeners();
            toggle.onValueChanged.AddListener(HandleToggleUpdated);
            pageToggleGroup.RegisterToggle(toggle);

            pageToggles.Add(toggle);
        }

        if (currentPage >= pageCount)
        {
            currentPage = pageCount - 1;
        }

        // The lock keeps HandleToggleUpdated from rebuilding the grid for each isOn assignment
        // below.
        lockToggle = true;
        for (int a = 0; a < pageToggles.Count; a++)
        {
            pageToggles[a].isOn = (currentPage == a);
        }
        lockToggle = false;

        SetupGrid();
        // A page named "combo" gets the combo subtitle, and any other page gets the natural one.
        subTitle.text = currentPageGroup.pageName == "combo" ? Utils.Localize("Crafting_Type_Combo") : Utils.Localize("Crafting_Type_Natural"); 
    }

    public void HandleToggleUpdated(bool isOn)
    {
        // The guard also stops the nested events that the toggle group fires while this handler
        // runs.
        if (lockToggle) return;
        lockToggle = true;
        // The isOn argument is ignored; the page is taken from whichever toggle is on, and
        // currentPage stays as it was if none is on.
        for (int a = 0; a < pageToggles.Count; a++)
        {
            if (pageToggles[a].isOn)
                currentPage = a;
        }
        SetupGrid();
        subTitle.text = currentPageGroup.pageName == "combo" ? Utils.Localize("Crafting_Type_Combo") : Utils.Localize("Crafting_Type_Natural"); 
        lockToggle = false;
    }

    /// <summary>
    /// Returns the definition for the item at this page slot and sets inventoryItem from the save,
    /// or null for both.
    /// </summary>
    private CraftingItemDefinition GetDefinition(int index, int page, ref InventoryItem inventoryItem)
    {
        CraftingPage craftingPage = DataStorage.CraftingPages[page];

        string itemID = craftingPage.items[index];

        if (index >= 0 && index < craftingPage.items.Count)
        {
            inventoryItem = GameSave.GetInventoryItem(itemID);

            return DataStorage.GetCraftingItem(itemID);
        }

        inventoryItem = null;

        return null;
    }

    /// <summary>
    /// Returns the first interactible table in list order, or null.
    /// </summary>
    public CraftingTable GetFreeTable()
    {
        for (int a = 0; a < tables.Count; a++)
        {
            if (tables[a].Interactible())
            {
                return tables[a];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first upgradable table in list order, or null.
    /// </summary>
    public CraftingTable GetUpgradableTable()
    {
        for (int a = 0; a < tables.Count; a++)
        {
            if (tables[a].Upgradable())
            {
                return tables[a];
            }
        }
        return null;
    }

    /// <summary>
    /// The level is the count of unlocked tables.
    /// </summary>
    public int UpgradeLevel()
    {
        int level = 0;
        for (int a = 0; a < tables.Count; a++)
        {
            if (tables[a].Unlocked())
            {
                level++;
            }
        }
        return level;
    }

    public void ShowNewElement(string id, bool isNew, float time)
    {
        newElementHolder.Show(id, isNew, time);

        UpdateGrid();
    }

    public void ShowBadCombination(string item1, string item2, bool quickFail)
    {
        failedPrompt.ShowBadCombination(item1, item2, quickFail);

        UpdateGrid();
    }

    public void ShowRandomFailure(string item1, string item2)
    {
        failedPrompt.ShowRandomFailure(item1, item2);

        UpdateGrid();
    }

    public void ShowBadLevel(string item1, string item2, bool quickFail)
    {
        failedPrompt.ShowBadLevel(item1, item2, quickFail);

        UpdateGrid();
    }

    public void ShowBadChapter(string item1, string item2, bool quickFail)
    {
        failedPrompt.ShowBadChapter(item1, item2, quickFail);

        UpdateGrid();
    }

    public void ShowCraftingUpgradePrompt(CraftingTable toUnlock, string id)
    {
        // Both overloads show nothing when no table can be upgraded or when toUnlock is null.
        if (GetUpgradableTable() == null || toUnlock == null) return;

        upgradePrompt.Show(id, toUnlock);
    }

    public void ShowCraftingUpgradePrompt(CraftingTable toUnlock)
    {
        if (GetUpgradableTable() == null || toUnlock == null) return;

        // Level 1 gives "upgrade_2", and any other level gives "upgrade_1".
        string id = "upgrade_1";

        if (UpgradeLevel() == 1)
        {
            id = "upgrade_2";
        }

        upgradePrompt.Show(id, toUnlock);
    }

    /// <summary>
    /// Counts every slot holding this id across all tables, so an id placed twice in one table
    /// counts 2.
    /// </summary>
    public int CurrentlyUsed(string id)
    {
        int amount = 0;

        for (int a = 0; a < tables.Count; a++)
        {
            string[] items = tables[a].GetItems();
            for (int b = 0; b < items.Length; b++)
            {
                if (items[b] == id)
                {
                    amount++;
                }
            }
        }

        return amount;
    }

    void Update()
    {
        // This re-checks every frame, so the opened trigger also fires if the tutorial starts
        // listening after the menu is already open.
        if (Tutorial.TutorialController.TutorialActive("CraftingHut") && Tutorial.TutorialController.IsListeningForFlag("CraftHutOpened") && IsOpened)
        {
            GameSave.TriggerOnce("CraftHutOpened");
        }
    }

    void LateUpdate()
    {
        // The flag is cleared only after the rebuild.
        if (updateGrid)
        {
            SetupGrid();
            updateGrid = false;
        }
    }

    [SerializeField]
    private GameObject elementHolderPrefab;
    /// <summary>
    /// The row parents of the grid, filled in order.
    /// </summary>
    [SerializeField]
    private Transform[] elementHolderParents;
    /// <summary>
    /// The number of cells placed in each row.
    /// </summary>
    [SerializeField]
    private int gridX;
    [SerializeField]
    private GameObject pageTogglePrefab;
    [SerializeField]
    private ToggleGroup pageToggleGroup;
    /// <summary>
    /// Order matters: the bowl id indexes this list, and the tutorial uses the first entry.
    /// </summary>
    [SerializeField]
    private List<CraftingTable> tables;

    [SerializeField]
    private NewElementHolder newElementHolder;

    [SerializeField]
    private CraftingFailedPrompt failedPrompt;

    [SerializeField]
    private CraftingUpgradePrompt upgradePrompt;

    [SerializeField]
    private GameObject tablesHolder;
    [SerializeField]
    private GameObject selectItemHolder;

    [SerializeField]
    private Text subTitle;

    private List<CraftingElementHolder> elementsHolder = new List<CraftingElementHolder>();
    private List<Toggle> pageToggles = new List<Toggle>();
    /// <summary>
    /// Replaced in Showing by the number of crafting pages.
    /// </summary>
    private int pageCount = 3;
    private int currentPage = 0;
    private CraftingPage currentPageGroup;
    /// <summary>
    /// True while toggles are being changed in code, so HandleToggleUpdated ignores those events.
    /// </summary>
    private bool lockToggle = false;

    private static CraftingMenu s_instance = null;

    private Camera cameraForDrag;

    private Villager villager;

    /// <summary>
    /// Set by UpdateGrid and cleared in LateUpdate.
    /// </summary>
    private bool updateGrid = false;
}
