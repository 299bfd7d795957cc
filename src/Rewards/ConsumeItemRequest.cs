/*
 * Serializable request wrapper that carries the single server inventory item to consume.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class ConsumeItemRequest
    {
        public ServerInventoryItem item;
    }
}
