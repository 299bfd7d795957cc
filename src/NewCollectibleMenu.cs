/*
 * Pops up a notice for a newly found collectible. ShowItem asks MenuController to show this menu
 * with the item id as its only parameter. Showing reads that id and fills in the sprite and
 * localized name. Hiding releases the sprites only once the menu is no longer still queued.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewCollectibleMenu : MenuBase
{
    [SerializeField]
    private Image m_itemImage;

    [SerializeField]
    private Text m_itemName;

    private static NewCollectibleMenu s_instance;

    private string m_itemId;

    #region Static Methods

    public static void ShowItem(string itemId)
    {
        MenuController.Show("NewCollectibleMenu", new object[] { itemId }, false);
    }

    #endregion Static Methods

    #region Messages

    public override void Showing(object[] parameters)
    {
        base.Showing(parameters);
        // With a missing id, an error is logged and the window keeps its earlier contents.
        if (parameters == null || parameters.Length < 1)
        {
            DebugTool.LogError("Bad parameter setup for this window", null);
            return;
        }
        m_itemId = (string)parameters[0];
        Setup();
    }

    public override void Hiding(bool stillQueued)
    {
        base.Hiding(stillQueued);
        // While still queued the sprite is kept. It is released only when the menu leaves the
        // queue.
        if (!stillQueued)
        {
            AssetLoader.ReturnAsset(this);
        }
    }

    protected override void OnAwake()
    {
        base.OnAwake();
        s_instance = this;
    }

    private void OnDestroy()
    {
        s_instance = null;
    }

    #endregion Messages

    #region Private Methods

    private void Setup()
    {
        // An unknown id leaves the previous image, but the name is still localized from the id.
        CollectibleItemDefinition item = DataStorage.CollectibleItems.Find(x => x.id == m_itemId);
        if(item != null)
        {
            m_itemImage.sprite = AssetLoader.GetSprite(item.sprite, this);
            // Resizes the image to the sprite's native pixel size.
            m_itemImage.SetNativeSize();
        }
        m_itemName.text = Utils.Localize("Collectible_" + m_itemId);
    }

    #endregion Private Methods
}
