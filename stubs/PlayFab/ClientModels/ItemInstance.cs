// Stand-in for the PlayFab SDK: the client model of one item in a player's inventory, with the
// members the game reads (ServerInventoryItem copies them; profiles and purchase replies hold
// lists of them).

using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	[Serializable]
	public class ItemInstance
	{
		public string ItemId;

		public string ItemInstanceId;

		public string ItemClass;

		public string DisplayName;

		/// <summary>
		/// Uses left for a consumable; null when the item has no use count.
		/// </summary>
		public int? RemainingUses;

		/// <summary>
		/// Currency code and price the item was bought for.
		/// </summary>
		public string UnitCurrency;

		public uint UnitPrice;

		/// <summary>
		/// Game-defined data for this instance; may be null.
		/// </summary>
		public Dictionary<string, string> CustomData;
	}
}
