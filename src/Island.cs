using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The island: the root of every island object, found by identifier.
/// </summary>
public class Island : MonoBehaviour
{
	public static Island instance = null;

	/// <summary>
	/// The crate that stands on the island while the day's reward waits to be collected.
	/// </summary>
	[SerializeField] GameObject m_dailyRewardCrate = null;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sets up every island object and preps the village (each object's state shown as prepped),
	/// then the map, which says it is ready.
	/// </summary>
	void Start()
	{
		List<InteractiveObject> targets = new List<InteractiveObject>(GetComponentsInChildren<InteractiveObject>(true));
		targets.RemoveAll(target => target is Villager);
		foreach (InteractiveObject target in targets)
		{
			target.Setup();
		}
		foreach (InteractiveObject target in targets)
		{
			target.OnVillagePrep(false);
			target.UpdateState();
		}
		CheckForDailyRewardCrate();
		MapController.SetupSearch();
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		MapController.Unload();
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
	/// The first island object of the type, or null.
	/// </summary>
	public T GetTargetType<T>() where T : InteractiveObject
	{
		return GetComponentInChildren<T>(true);
	}

	/// <summary>
	/// The island object whose properties say it gives the item, or null.
	/// </summary>
	public InteractiveObject GetInteractibleObjectGeneratingResource(string item)
	{
		foreach (InteractiveObject target in GetComponentsInChildren<InteractiveObject>(true))
		{
			if (target.properties != null && target.properties.rechargeItem == item)
			{
				return target;
			}
		}
		return null;
	}

	/// <summary>
	/// The island object that takes the crafted item from the villager, or null; an object that
	/// refuses may leave the villager a thought.
	/// </summary>
	public InteractiveObject GetInteractibleObjectForCraftedObject(string craftedId, Villager villager, ref string thought)
	{
		foreach (InteractiveObject target in GetComponentsInChildren<InteractiveObject>())
		{
			if (target != villager && target.MeetsCraftedObjectRequirement(villager, craftedId, ref thought))
			{
				return target;
			}
		}
		return null;
	}

	/// <summary>
	/// Makes the prefab of the group under the parent (the island when none), named as given
	/// when a name is given, and sets it up. Missing art is a blank object.
	/// </summary>
	public GameObject CreatePrefab(string id, string group, string name = "", Transform parent = null)
	{
		if (parent == null)
		{
			parent = transform;
		}
		GameObject prefab = Resources.Load<GameObject>(group + "/" + id);
		GameObject made = prefab != null ? Instantiate(prefab, parent) : new GameObject(id);
		if (prefab == null)
		{
			made.transform.SetParent(parent, false);
		}
		if (!string.IsNullOrEmpty(name))
		{
			made.name = name;
		}
		foreach (InteractiveObject target in made.GetComponentsInChildren<InteractiveObject>(true))
		{
			target.Setup();
		}
		return made;
	}

	/// <summary>
	/// Runs one step of every island object, as after time has passed.
	/// </summary>
	public void SubUpdateAll()
	{
		foreach (InteractiveObject target in GetComponentsInChildren<InteractiveObject>())
		{
			target.SubUpdate();
		}
	}

	/// <summary>
	/// Shows the daily reward crate while the day's reward waits: a day has passed on the server
	/// clock since the last collection.
	/// </summary>
	public void CheckForDailyRewardCrate()
	{
		if (m_dailyRewardCrate != null)
		{
			m_dailyRewardCrate.SetActive(DailyRewardsMenu.HasTimeElapsed());
		}
	}

	void Update()
	{
		foreach (InteractiveObject target in GetComponentsInChildren<InteractiveObject>())
		{
			if (target.SubUpdateLoop)
			{
				target.SubUpdate();
			}
		}
	}
}
