/*
 * Serializable copy of an inventory item's fields, either built from a PlayFab ItemInstance or
 * created empty for deserialization. The nullable backing field lets RemainingUses report -1 when
 * no use count was set.
 */
using Newtonsoft.Json;
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

[Serializable]
public class ServerInventoryItem
{
    public string ItemId;
    public string ItemInstanceId;
    public string ItemClass;
    public string DisplayName;
    public string UnitCurrency;
    public uint UnitPrice;

    public Dictionary<string, string> CustomData;

    private int? m_remainingUses;
    public int RemainingUses { get { return m_remainingUses ?? -1; } set { m_remainingUses = value; } }

    public ServerInventoryItem() { }
    public ServerInventoryItem(ItemInstance item)
    {
        ItemId = item.ItemId;
        ItemInstanceId = item.ItemInstanceId;
        ItemClass = item.ItemClass;
        m_remainingUses = item.RemainingUses;
        DisplayName = item.DisplayName;
        UnitCurrency = item.UnitCurrency;
        UnitPrice = item.UnitPrice;
        // Assigns the same dictionary reference as the source item, so changes to either
        // dictionary show in both.
        CustomData = item.CustomData;
    }
}
