using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The island: the root of every island object, found by identifier.
/// </summary>
public class Island : MonoBehaviour
{
	public static Island instance = null;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// The island object with this identifier, or null.
	/// </summary>
	public InteractiveObject GetTarget(string id)
	{
		foreach (InteractiveObject target in GetComponentsInChildren<InteractiveObject>(true))
		{
			if (target.Identifier == id)
			{
				return target;
			}
		}
		return null;
	}

	/// <summary>
	/// The island objects a target names: every object with that identifier. The first villager
	/// among them is handed back in villager.
	/// </summary>
	public List<InteractiveObject> ParseVillagerTarget(string target, InteractiveObject source, ref InteractiveObject villager)
	{
		List<InteractiveObject> results = new List<InteractiveObject>();
		foreach (InteractiveObject candidate in GetComponentsInChildren<InteractiveObject>(true))
		{
			if (candidate.Identifier == target)
			{
				results.Add(candidate);
				if (villager == null && candidate is Villager)
				{
					villager = candidate;
				}
			}
		}
		return results;
	}

	/// <summary>
	/// The island's daily-reward crate shows while a daily reward waits to be collected.
	/// </summary>
	public void CheckForDailyRewardCrate()
	{
		InteractiveObject crate = GetTarget("dailyRewardCrate");
		if (crate != null)
		{
			crate.gameObject.SetActive(DailyRewardsMenu.HasTimeElapsed());
		}
	}
}
