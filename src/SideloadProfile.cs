/*
 * A window whose tap handler only locks saving under the key "sideload", plus two profile data
 * shapes. GetUserProfile holds a player ID, data records, currencies, inventory and an error text.
 * SetUserProfile is built from one and keeps just each data record's Value.
 */
using PlayFab.ClientModels;
using System;
using System.Collections.Generic;
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class SideloadProfile : FloatingWindow
{
	[SerializeField] Dropdown environment;
	[SerializeField] InputField pfid;

	GetUserProfile p;
	private Perception.AlertWindow alert = null;

	string originalEnvironment = string.Empty;
	string originalPFID = string.Empty;
	

	public void HandleTap()
	{
		SaveController.LockSave("sideload");
	}

	[Serializable]
	public class GetUserProfile
	{
		public string PFID;
		public Dictionary<string, UserDataRecord> Data;
		public Dictionary<string, int> Currencies;
		public List<ItemInstance> Inventory;

		public string Error;

		[Serializable]
		public class UserDataRecord
		{
			public string Value { get; set; }

			public DateTime LastUpdated { get; set; }

			public string Permission { get; set; }
		}
	}

	[Serializable]
	public class SetUserProfile
	{
		public string PFID;
		public Dictionary<string, string> Data;
		public Dictionary<string, int> Currencies;
		public List<ItemInstance> Inventory;

		public SetUserProfile(GetUserProfile p)
		{
			Data = new Dictionary<string, string>();
			// Keys are copied into a list first. p.Data must not be null. Currencies and Inventory
			// end up as the same objects as in p, not as copies.
			List<string> keys = new List<string>(p.Data.Keys);
			for (int i = 0; i < keys.Count; i++)
			{
				Data.Add(keys[i], p.Data[keys[i]].Value);
			}

			PFID = p.PFID;
			Currencies = p.Currencies;
			Inventory = p.Inventory;
		}
	}
}
