// Stand-in for the PlayFab SDK: the client model of a catalog item, with the members the game
// reads (AdCampaignDefinition builds an ad campaign from one).

using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	[Serializable]
	public class CatalogItem
	{
		/// <summary>
		/// Game-defined data as JSON text; may be null.
		/// </summary>
		public string CustomData;

		public string DisplayName;

		/// <summary>
		/// What the item grants when it is a bundle; null otherwise.
		/// </summary>
		public CatalogItemBundleInfo Bundle;
	}

	[Serializable]
	public class CatalogItemBundleInfo
	{
		/// <summary>
		/// Ids of the items granted, one entry per copy; may be null.
		/// </summary>
		public List<string> BundledItems;

		/// <summary>
		/// Amount granted per virtual currency code; may be null.
		/// </summary>
		public Dictionary<string, uint> BundledVirtualCurrencies;
	}
}
