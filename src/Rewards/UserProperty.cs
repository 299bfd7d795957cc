/*
 * Serializable name and value string pair for one user property, with both starting empty.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class UserProperty
    {
        public string property = string.Empty;

        public string value = string.Empty;
    }
}
