/*
 * Fills a fixed row of collection display slots from the stored collectible collections, one page
 * at a time, and lets a static call close the menu when a collection is completed. OnAwake records
 * the live instance and sets the page size to the slot count. Showing then refreshes every slot
 * and raises the collectibles-updated game event.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionsMenu : MenuBase
{
    [SerializeField]
    private CollectionDisplay[] m_collectionDisplays;

    private static CollectionsMenu s_instance;
    private int m_currentPageNum = 0;
    private int m_numCollectionsPerPage;

    #region Static Methods

    /// <summary>
    /// Hides the instance that woke most recently, and does nothing if none has woken.
    /// </summary>
    public static void CollectionComplete()
    {
        if (s_instance != null)
        {
            s_instance.Hide();
        }
    }

    #endregion Static Methods

    #region Messages

    protected override void OnAwake()
    {
        base.OnAwake();
        s_instance = this;
        m_currentPageNum = 0;
        // One page holds as many collections as there are slots.
        m_numCollectionsPerPage = m_collectionDisplays.Length;
    }

    public override void Showing(object[] parameters)
    {
        base.Showing(parameters);
        UpdateCollectionDisplays();
        EventManager.Game.OnCollectiblesUpdated();
    }

    #endregion Messages

    #region Private Methods

    private void UpdateCollectionDisplays()
    {
        List<CollectibleCollectionDefinition> collections = DataStorage.CollectibleCollections;
        int numCollections = collections.Count;
        for(int i = 0; i < m_numCollectionsPerPage; ++i)
        {
            // Example: with 4 slots on page 0 and 3 collections, slots 0–2 get collections 0–2,
            // and slot 3 (index 3, not below 3) gets null.
            int index = i + (m_currentPageNum * m_numCollectionsPerPage);
            if(index < numCollections)
            {
                m_collectionDisplays[i].Init(collections[index]);
            }
            else
            {
                // A null tells the slot it has no collection to show.
                m_collectionDisplays[i].Init(null);
            }
        }
    }

    #endregion Private Methods

    #region Public Methods

    public void ShowInfo()
    {
        AlertPop.ShowAlert("collectibles", "AP_Collectible_Title", "AP_Collectible_Msg", null, false, 600);
    }

    #endregion Public Methods
}
