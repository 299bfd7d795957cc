/*
 * Serializable deep-link response that carries bonuses, discounts, user properties, sale triggers
 * and gifts, along with several flags and strings. Each array and string starts empty rather than
 * null, so a field that is absent from the source stays empty.
 */
using System;

namespace Rewards
{
    [Serializable]
    public class DeepLinkingResponse
    {
        public string deeplink = string.Empty;

        public bool itemgranted;

        public Bonus[] bonus = new Bonus[0];

        public Discount[] discount = new Discount[0];

        public bool rategame;

        public string fbbonus = string.Empty;

        public bool fbsignin;

        public string openstore = string.Empty;

        public string url = string.Empty;

        public string purchase = string.Empty;

        public UserProperty[] userprop = new UserProperty[0];

        public string eventTrigger = string.Empty;

        public string[] saleTriggers = new string[0];

        public Bonus[] gameGifts = new Bonus[0];
    }
}
