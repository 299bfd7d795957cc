/*
 * Draws one crafting item slot: a localized title, the count still free to use, the item or
 * ingredient images, and a status line saying how to get more. The player can click the slot or
 * drag its image to put the item on a crafting table. Setup must run before clicks do anything. It
 * first releases the sprites this holder requested for its previous item, then rebuilds every
 * visual. The free count is the inventory count minus what CraftingMenu's tables already hold, and
 * clicks use the same rule. Active tutorial flags override a normal click.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CraftingElementHolder : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Text statusText;
    [SerializeField]
    private Image itemImage;

    [Space]
    [SerializeField]
    private Image itemImage1;
    [SerializeField]
    private Image itemImage2;

    [Space]
    [SerializeField]
    private GameObject notFound;
    [SerializeField]
    private GameObject notFoundCombo;
    [SerializeField]
    private GameObject chapterLock;

    [Space]
    [SerializeField]
    private Image holderImage;
    [SerializeField]
    private Sprite normalSprite;
    [SerializeField]
    private Sprite comboSprite;

    private CraftingItemDefinition currentItem;
    private InventoryItem inventoryItem;
    private bool dragging;
    /// <summary>
    /// The image's local position before a drag, restored when the drag ends.
    /// </summary>
    private Vector3 originalDrag = Vector3.zero;

    /// <summary>
    /// When true, a click reports the item to CraftingMenu instead of placing it on a table, and
    /// dragging is disabled.
    /// </summary>
    private bool fromVillager;

    /// <summary>
    /// The holder's own width while the magic concentrate has it widened; below zero otherwise.
    /// </summary>
    private float normalWidth = -1f;

    /// <summary>
    /// Empty when no item is set, and OnPointerClick checks for that before selecting.
    /// </summary>
    public string ID
    {
        get
        {
            if (currentItem == null)
            {
                return string.Empty;
            }
            return currentItem.id;
        }
    }

    public void Setup(CraftingItemDefinition item, InventoryItem inventoryItem, bool fromVillager)
    {
        this.currentItem = item;
        this.fromVillager = fromVillager;
        this.inventoryItem = inventoryItem;
        // Images are cleared before ReturnAsset(this), so no image keeps a sprite that was handed
        // back. Every sprite fetched with this holder as owner is released in that one call.
        itemImage.sprite = null;
        itemImage1.sprite = null;
        itemImage2.sprite = null;
        AssetLoader.ReturnAsset(this);

        // cc is the combination whose result is this item. Its presence gives the slot the combo
        // background.
        CraftingCombinationDefinition cc = item != null ? DataStorage.GetCraftingFromCombination(item.id) : null;
        bool isCombo = cc != null;
        if (item != null && item.id == "softpot_resource")
        {
            // soft pot shows a combo slot
            isCombo = true;
        }

        holderImage.sprite = isCombo ? comboSprite : normalSprite;

        // Fires the OilSee tutorial flag once, when oil is shown while the tutorial is waiting for
        // it.
        if (item != null && item.id == "oil_resource" && Tutorial.TutorialController.IsListeningForFlag("OilSee"))
        {
            GameSave.TriggerOnce("OilSee");
        }

        if(item != null && item.id == "magicconcentrate_resource")
        {
            // This one item widens the holder to 240; its own width is kept for the next item.
            var size = holderImage.rectTransform.sizeDelta;
            // Only the first widening saves the width. Later magic-concentrate setups then keep
            // the real width instead of saving 240. Example: a holder 180 wide is set to 240 and
            // remembers 180. The next item restores 180 and resets the field to -1.
            if (normalWidth < 0f)
            {
                normalWidth = size.x;
            }
            size.x = 240f;
            holderImage.rectTransform.sizeDelta = size;
        }
        else if (normalWidth >= 0f)
        {
            var size = holderImage.rectTransform.sizeDelta;
            size.x = normalWidth;
            holderImage.rectTransform.sizeDelta = size;
            normalWidth = -1f;
        }

        // With no item, cc is null and so isCombo is false. The slot then shows only the plain
        // not-found marker.
        if (currentItem == null)
        {
            itemImage.gameObject.SetActive(false);
            itemImage1.gameObject.SetActive(false);
            itemImage2.gameObject.SetActive(false);
            countText.gameObject.SetActive(false);
            statusText.gameObject.SetActive(false);
            notFoundCombo.SetActive(isCombo);
            chapterLock.SetActive(false);
            notFound.SetActive(!isCombo);
            titleText.gameObject.SetActive(false);
        }
        else
        {
            titleText.gameObject.SetActive(true);

            if(string.IsNullOrEmpty(currentItem.name))
            {
                titleText.text = Utils.Localize("Resource_" + currentItem.id);
            }
            else
            {
                titleText.text = Utils.Localize(currentItem.name);
            }

            // The chapter lock depends only on the item's chapter being past the saved chapter,
            // whether the item is owned or not.
            chapterLock.SetActive(currentItem.chapter > GameSave.IslandGenericSave.chapter);
            // The item is defined but has no inventory entry, so only the not-found marker (or its
            // combo version) is shown.
            if (inventoryItem == null)
            {
                itemImage.gameObject.SetActive(false);
                itemImage1.gameObject.SetActive(false);
                itemImage2.gameObject.SetActive(false);
                countText.gameObject.SetActive(false);
                statusText.gameObject.SetActive(false);
                notFoundCombo.SetActive(isCombo);
                notFound.SetActive(!isCombo);
            }
            else
            {
                notFound.SetActive(false);
                notFoundCombo.SetActive(false);
                // Available count is inventory minus what the tables already hold, and may fall
                // below zero.
                int available = inventoryItem.count;
                // check how many of the current item the tables are holding
                available -= CraftingMenu.Instance.CurrentlyUsed(inventoryItem.id);
                // A combo with none free shows its first two ingredients instead, so cc.items is
                // expected to hold at least two ids.
                if (isCombo && available <= 0 && cc != null)
                {
                    itemImage1.sprite = AssetLoader.GetSprite(DataStorage.GetCraftingItem(cc.items[0]).sprite, this);
                    itemImage2.sprite = AssetLoader.GetSprite(DataStorage.GetCraftingItem(cc.items[1]).sprite, this);
                    itemImage.gameObject.SetActive(false);
                    itemImage1.gameObject.SetActive(true);
                    itemImage2.gameObject.SetActive(true);
                }
                else
                {
                    itemImage.gameObject.SetActive(true);
                    itemImage.sprite = AssetLoader.GetSprite(currentItem.sprite, this);
                    itemImage1.gameObject.SetActive(false);
                    itemImage2.gameObject.SetActive(false);
                }
                // Example: count 3 with the tables using 5 gives -2. The text shows 0, the status
                // line appears and the images turn gray.
                countText.text = Mathf.Max(0, available).ToString();

                if (available <= 0)
                {
                    statusText.gameObject.SetActive(true);
                    UpdateGatherText();
                    // All three images are tinted because either the single image or the
                    // ingredient pair may be the visible one.
                    itemImage.color = Color.gray;
                    itemImage1.color = Color.gray;
                    itemImage2.color = Color.gray;
                }
                else
                {
                    itemImage.color = Color.white;
                    itemImage1.color = Color.white;
                    itemImage2.color = Color.white;
                    statusText.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Writes the status text for an item with none free. For a combination it lists the
    /// ingredients. Otherwise it names where the item can be gathered, or says it cannot be
    /// gathered.
    /// </summary>
    private void UpdateGatherText()
    {
        if (currentItem == null)
        {
            statusText.text = string.Empty;
            return;
        }

        var combinationDef = DataStorage.GetCraftingFromCombination(currentItem.id);
        if (combinationDef != null)
        {
            string itemStr = string.Empty;
            for (int i = 0; i < combinationDef.items.Count; i++)
            {
                // Only the last index after the first gets the "and" joiner. Example: [a, b, c]
                // becomes "A, B and C", [a, b] becomes "A and B", and [a] becomes just "A".
                if (i >= combinationDef.items.Count - 1 && i > 0)
                {
                    itemStr += Utils.Localize("Crafting_Combine_And") + Utils.Localize("Resource_" + combinationDef.items[i]);
                }
                else if (i > 0)
                {
                    itemStr += Utils.Localize("Crafting_Combine_Comma") + Utils.Localize("Resource_" + combinationDef.items[i]);
                }
                else
                {
                    itemStr += Utils.Localize("Resource_" + combinationDef.items[i]);
                }
            }
            statusText.text = Utils.Localize("Crafting_Combine_Text", new string[] { itemStr });
        }
        else
        {
            // The island is asked for an object that produces this resource. Fireflies and the
            // three berries are handled by hand only when no object is found.
            InteractiveObject resourceObject = Island.instance.GetInteractibleObjectGeneratingResource(currentItem.id);
            if (resourceObject != null)
            {
                statusText.text = Utils.Localize("Crafting_GatherFrom", new string[] { Utils.Localize(resourceObject.Identifier) });
            }
            else if (currentItem.id == "firefly_resource")
            {
                statusText.text = Utils.Localize("Crafting_GatherFrom", new string[] { Utils.Localize("firefly") });
            }
            else if (currentItem.id == "blueberries_resource" || currentItem.id == "strawberries_resource" || currentItem.id == "rhubarb_resource")
            {
                GardenSpot gardenSpot = Island.instance.GetTarget("garden") as GardenSpot;
                // Berries count as gatherable only after the garden spot is cleaned and has its
                // tree planted.
                if (gardenSpot != null && gardenSpot.GetCleaned() && gardenSpot.GetTreePlanted())
                {
                    statusText.text = Utils.Localize("Crafting_GatherFrom", new string[] { Utils.Localize("garden") });
                }
                else
                {
                    statusText.text = Utils.Localize("Crafting_CantGather");
                }
            }
            else
            {
                statusText.text = Utils.Localize("Crafting_CantGather");
            }
        }
    }

    public void OnPointerClick(PointerEventData data)
    {
        // Same availability rule as Setup: the tables' share is subtracted first.
        if (inventoryItem == null || inventoryItem.count - CraftingMenu.Instance.CurrentlyUsed(inventoryItem.id) <= 0)
        {
            return;
        }

        // These tutorial flags put a fixed resource on a free table, whichever slot was clicked.
        // OilFail selects oil instead. Each flag stops the normal handling that follows.
        if (Tutorial.TutorialController.IsListeningForFlag("CoalCraft"))
        {
            CraftingTable table = CraftingMenu.Instance.GetFreeTable();
            if (table != null)
            {
                table.SetItem("coal_resource");
            }
            return;
        }
        if (Tutorial.TutorialController.IsListeningForFlag("WaterCraft"))
        {
            CraftingTable table = CraftingMenu.Instance.GetFreeTable();
            if (table != null)
            {
                table.SetItem("water_resource");
            }
            return;
        }

        if (Tutorial.TutorialController.IsListeningForFlag("OilFail"))
        {
            CraftingMenu.Instance.CraftingItemSelected(DataStorage.GetCraftingItem("oil_resource"));
            return;
        }

        if (fromVillager)
        {
            if (!string.IsNullOrEmpty(ID))
            {
                CraftingMenu.Instance.CraftingItemSelected(currentItem);
            }
        }
        else
        {
            // With no free table, the click does nothing.
            CraftingTable table = CraftingMenu.Instance.GetFreeTable();
            if (table != null)
            {
                table.SetItem(ID);
            }
        }
    }

    /// <summary>
    /// Releases the sprites this holder still owns when it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        itemImage.sprite = null;
        AssetLoader.ReturnAsset(this);
    }

    public void OnBeginDrag(PointerEventData data)
    {
        // Dragging checks raw count, not the tables' share, and is off for villager slots.
        if (fromVillager || currentItem == null || inventoryItem == null || inventoryItem.count <= 0)
        {
            return;
        }

        originalDrag = itemImage.transform.localPosition;
        // The image is moved under the crafting menu with its world position kept, so it stays
        // where it was on screen.
        itemImage.transform.SetParent(CraftingMenu.Instance.transform, true);
        dragging = true;
    }

    public void OnDrag(PointerEventData data)
    {
        if (!dragging)
        {
            return;
        }

        Vector3 result = Vector3.zero;
        // Turns the pointer's screen position into a world point on the image's plane, using the
        // camera the menu provides for dragging.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(itemImage.rectTransform, data.position, CraftingMenu.Instance.CameraForDrag, out result);
        itemImage.transform.position = result;
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (dragging)
        {
            // Putting the image back as first sibling draws it behind the holder's other children,
            // as UI draws earlier siblings first. Then its saved local position is restored.
            itemImage.transform.SetParent(transform, true);
            itemImage.transform.SetAsFirstSibling();
            itemImage.transform.localPosition = originalDrag;
            dragging = false;
        }
    }
}
