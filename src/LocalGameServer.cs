using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using PlayFab.Json;

/// <summary>
/// Stand-in for the game server's cloud scripts, which are not here. The client plugin hands it
/// each cloud script request; it answers at once through CloudScriptResponse from what the request
/// carries and the game's own save and definitions, and with an "error" where those hold no answer.
/// The server's currencies and inventory are the ones the game saves.
/// </summary>
public static class LocalGameServer
{
	public static void HandleCloudScriptRequest(string function, object arguments)
	{
		JsonObject reply;
		switch (function)
		{
			case "AdWatched":
				reply = AdWatched(arguments as Dictionary<string, object>);
				break;
			case "Deeplinking":
				reply = Deeplinking(arguments as string);
				break;
			case "RevokeInventoryItem":
				reply = RevokeInventoryItem(arguments as string);
				break;
			default:
				reply = Error("No cloud script function " + function);
				break;
		}
		EventManager.Cloud.OnCloudScriptResponse(function, reply);
	}

	/// <summary>
	/// The currencies the game holds are already the server's, so only the inventory is told of.
	/// </summary>
	public static void HandleCurrenciesAndServerInventoryRequest()
	{
		EventManager.Cloud.OnServerInventoryUpdated();
	}

	static JsonObject Error(string error)
	{
		JsonObject reply = new JsonObject();
		reply["error"] = error;
		return reply;
	}

	/// <summary>
	/// Grants the rewards the watched campaign names (those the request carries, else its
	/// definition's): two-letter codes are currencies, other names items.
	/// </summary>
	static JsonObject AdWatched(Dictionary<string, object> extra)
	{
		object id = null;
		AdCampaignDefinition campaign = extra != null && extra.TryGetValue("campaign_id", out id) ? VeltaliaAdSystem.GetAdCampaignDefinitionByID(id as string) : null;
		if (campaign == null)
		{
			return Error("Unknown ad campaign " + id);
		}
		object carried;
		Dictionary<string, float> rewards = extra.TryGetValue("rewards", out carried) ? JsonConvert.DeserializeObject<Dictionary<string, float>>(carried as string) : campaign.rewards;
		AdWatchedReturn granted = new AdWatchedReturn();
		granted.id = campaign.id;
		granted.success = true;
		granted.currencies = new Dictionary<string, int>();
		granted.items = new List<string>();
		foreach (KeyValuePair<string, float> reward in rewards)
		{
			int amount = (int)reward.Value;
			if (reward.Key.Length == 2)
			{
				GameSave.GainCurrency(reward.Key, amount, "AdWatched", null, false, false);
				granted.currencies[reward.Key] = amount;
				continue;
			}
			for (int i = 0; i < amount; i++)
			{
				Grant(reward.Key);
				granted.items.Add(reward.Key);
			}
		}
		return JsonConvert.DeserializeObject<JsonObject>(JsonConvert.SerializeObject(granted));
	}

	/// <summary>
	/// A "gift^ITEM" link adds the item to the server inventory.
	/// </summary>
	static JsonObject Deeplinking(string link)
	{
		if (link == null || !link.StartsWith("gift^") || link.Length == "gift^".Length)
		{
			return Error("Unknown deep link " + link);
		}
		Grant(link.Substring("gift^".Length));
		JsonObject reply = new JsonObject();
		reply["deeplink"] = link;
		reply["itemgranted"] = true;
		return reply;
	}

	static JsonObject RevokeInventoryItem(string instanceId)
	{
		ServerInventoryItem item = GameSave.ServerInventory.Find(i => i.ItemInstanceId == instanceId);
		if (item == null)
		{
			return Error("No inventory item " + instanceId);
		}
		GameSave.ServerInventory.Remove(item);
		GameSave.SaveServerInventory();
		JsonObject reply = new JsonObject();
		reply["revoked"] = instanceId;
		return reply;
	}

	static void Grant(string itemId)
	{
		ServerInventoryItem item = new ServerInventoryItem();
		item.ItemId = itemId;
		item.ItemInstanceId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
		GameSave.ServerInventory.Add(item);
		GameSave.SaveServerInventory();
	}
}
