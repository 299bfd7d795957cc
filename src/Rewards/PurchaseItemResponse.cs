/*
 * Serializable purchase result. It holds the granted items both as ServerInventoryItem and as
 * PlayFab ItemInstance, integer currency and bonus amounts keyed by string, the applied cost and
 * currency, an error string and the sku. Collections and strings start empty.
 */
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;

namespace Rewards
{
    [Serializable]
    public class PurchaseItemResponse
    {
        public float discount;

        public List<ServerInventoryItem> items = new List<ServerInventoryItem>();
        public List<ItemInstance> inventory = new List<ItemInstance>();
        public Dictionary<string, int> currencies = new Dictionary<string, int>();
        public Dictionary<string, int> bonuses = new Dictionary<string, int>();

        public int appliedcost;
        public string appliedcurrency = string.Empty;

        public string error = string.Empty;

        public string sku = string.Empty;
    }
}
