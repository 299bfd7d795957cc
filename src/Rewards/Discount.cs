/*
 * Serializable sku discount. The write-only discount property parses text into percentage and
 * gives 0 for unparseable input.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class Discount
    {
        public float percentage;

        public string sku = string.Empty;

        public string discount {
            set
            {
                float val = 0;
                float.TryParse(value, out val);
                this.percentage = val;
            }
        }
    }
}
