/*
 * Holds one ad campaign's settings: play caps, timing limits, payer filters, rewards, event
 * triggers and group weighting. It is built either empty or from a PlayFab catalog item, whose
 * CustomData JSON is deserialized into a temporary instance and copied field by field. Bundled
 * currencies and items on that catalog item are then merged into the rewards. SetResources can
 * later overlay values from a GameSwrveBridge.CampaignResources, keeping the current value
 * wherever the resource gives a negative number, null or an empty string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PlayFab.Json;
using PlayFab.ClientModels;

[Serializable]
public class AdCampaignDefinition {

	public string 						name;
	public string						id;
	public string						adType = string.Empty;

	public bool							attemptCacheOnStart;
	public int							invalidateForSeconds;
	public bool							forceCampaignReward;

	public List<string>					useNetworks = new List<string>();

	/// <summary>
	/// Both caps start at -1; SetResources replaces them only with values of 0 or more.
	/// </summary>
	public int 							maxPerSession = -1;
	public int 							maxPerDay = -1;

	public float 						minTimeBetweenPlays;
	public float 						minTimeBetweenAnyPlays;
	public float 						minSecondsBeforePlay;
	public float 						minDaysBeforePlay;

	public Dictionary<string, object>	arguments = new Dictionary<string, object>();
	public Dictionary<string, float> 	rewards = new Dictionary<string, float>();

	public bool 						disableForPayingUsers;
	public bool 						disableForNonpayingUsers;

	public Dictionary<string, int> 		eventTriggers = new Dictionary<string, int>();

	public string 						groupId = string.Empty;
	public float 						groupTime;
	public float 						groupWeight = 1.0f;


	public AdCampaignDefinition() { }


	public AdCampaignDefinition(CatalogItem item) {

		AdCampaignDefinition c = JsonWrapper.DeserializeObject<AdCampaignDefinition>(item.CustomData);

		this.id = c.id;
		// The name comes from the catalog item's display name, not from the JSON.
		this.name = item.DisplayName;

		this.attemptCacheOnStart = c.attemptCacheOnStart;
		this.invalidateForSeconds = c.invalidateForSeconds;
		// Set to true whatever the JSON holds.
		this.forceCampaignReward = true;

		this.adType = c.adType;
		this.groupId = c.groupId;
		this.groupWeight = c.groupWeight;
		this.groupTime = c.groupTime;

		this.maxPerDay = c.maxPerDay;
		this.maxPerSession = c.maxPerSession;

		this.minTimeBetweenPlays = c.minTimeBetweenPlays;
		this.minTimeBetweenAnyPlays = c.minTimeBetweenAnyPlays;
		this.minSecondsBeforePlay = c.minSecondsBeforePlay;
		this.minDaysBeforePlay = c.minDaysBeforePlay;

		this.disableForNonpayingUsers = c.disableForNonpayingUsers;
		this.disableForPayingUsers = c.disableForPayingUsers;

		this.eventTriggers = c.eventTriggers;
		this.useNetworks = c.useNetworks;
		this.arguments = c.arguments;
		this.rewards = c.rewards;
		// Rewards must be non-null here because the bundle merge below calls ContainsKey and Add
		// on it.
		if (this.rewards == null) { this.rewards = new Dictionary<string, float>(); }

		// Bundled reward, if any
		if (item.Bundle != null) {
			if (item.Bundle.BundledVirtualCurrencies != null && item.Bundle.BundledVirtualCurrencies.Count > 0) {
				// Example: JSON rewards {"GC": 10} plus a bundled GC of 5 gives GC = 15; a
				// currency absent from the JSON is added with its bundled amount.
				List<string> currKeys = new List<string>(item.Bundle.BundledVirtualCurrencies.Keys);
				for (int i=0; i<currKeys.Count; ++i) {
					// A currency already in the JSON rewards gets the bundled amount on top. The uint
					// amount widens to float.
					if (this.rewards.ContainsKey(currKeys[i])) {
						this.rewards[currKeys[i]] += item.Bundle.BundledVirtualCurrencies[currKeys[i]];
					} else {
						this.rewards.Add(currKeys[i], item.Bundle.BundledVirtualCurrencies[currKeys[i]]);
					}
				}
			}

			if (item.Bundle.BundledItems != null && item.Bundle.BundledItems.Count > 0) {
				// Each bundled item adds 1, so an item listed twice, as in ["gem", "gem"], ends
				// with a count of 2.
				for (int i=0; i<item.Bundle.BundledItems.Count; ++i) {
					if (this.rewards.ContainsKey(item.Bundle.BundledItems[i])) {
						this.rewards[item.Bundle.BundledItems[i]]++;
					} else {
						this.rewards.Add(item.Bundle.BundledItems[i], 1);
					}
				}
			}
		}

	}


	/// <summary>
	/// Each field is overwritten only when the resource value is 0 or more; for example, a
	/// dailyFrequency of -1 leaves maxPerDay as it was.
	/// </summary>
	public void SetResources(GameSwrveBridge.CampaignResources resource) {

		if (resource.dailyFrequency >= 0) 			{ this.maxPerDay = resource.dailyFrequency; }
		if (resource.sessionFrequency >= 0) 		{ this.maxPerSession = resource.sessionFrequency; }
		if (resource.timeBefore >= 0) 				{ this.minSecondsBeforePlay = resource.timeBefore; }
		if (resource.timeBetween >= 0) 				{ this.minTimeBetweenPlays = resource.timeBetween; }
		if (resource.timeBetweenAny >= 0) 			{ this.minTimeBetweenAnyPlays = resource.timeBetweenAny; }
		// These flags arrive as ints: 0 gives false, above 0 gives true, and a negative value
		// leaves the flag unchanged.
		if (resource.disableForPayingUsers >= 0)	{ this.disableForPayingUsers = (resource.disableForPayingUsers > 0); }
		if (resource.disableForNonpayingUsers >= 0) { this.disableForNonpayingUsers = (resource.disableForNonpayingUsers > 0); }

		// The dictionary is replaced, not merged, so any rewards built by the catalog constructor,
		// bundled amounts included, are dropped.
		if (resource.rewards != null)				{ this.rewards = resource.rewards; }
		if (resource.events != null)				{ this.eventTriggers = resource.events; }

		if (!string.IsNullOrEmpty(resource.groupId)){ this.groupId = resource.groupId; }
		if (resource.groupTime >= 0) 				{ this.groupTime = resource.groupTime; }
		if (resource.groupWeight >= 0) 				{ this.groupWeight = resource.groupWeight; }

	}


}
