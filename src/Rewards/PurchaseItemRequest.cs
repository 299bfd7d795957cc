/*
 * Serializable purchase request: a store item plus discounts and bonuses, with both arrays
 * starting empty.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class PurchaseItemRequest
    {
        public StoreItemDefinition item;
        public Discount[] discounts = new Discount[0];
        public Bonus[] bonuses = new Bonus[0];
    }
}
