/*
 * Serializable bonus keyed by sku, with item details stored as strings. The write-only bonus
 * property takes the amount as text and parses it into amount, storing 0 when the text is not a
 * valid integer.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class Bonus
    {
        public string sku = string.Empty;

        public int amount;

        public string rewardItem = string.Empty;

        public string itemSkill = string.Empty;

        public string itemType = string.Empty;

        public string itemExtra1 = string.Empty;

        public string itemExtra2 = string.Empty;

        public string bonus
        {
            set
            {
                int val = 0;
                int.TryParse(value, out val);
                this.amount = val;
            }
        }
    }
}
