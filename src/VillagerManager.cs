using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the island's villagers.
/// </summary>
public class VillagerManager : MonoBehaviour
{
	public static VillagerManager instance = null;

	public List<Villager> villagers = new List<Villager>();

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

	public int VillagersCount()
	{
		return villagers.Count;
	}

	/// <summary>
	/// Takes the villagers whose death has been recorded off the island.
	/// </summary>
	public void VillagersAliveCheck()
	{
		List<Villager> dead = villagers.FindAll(v => !v.IsAlive());
		if (dead.Count == 0)
		{
			return;
		}
		for (int i = 0; i < dead.Count; i++)
		{
			villagers.Remove(dead[i]);
			Destroy(dead[i].gameObject);
		}
		EventManager.Game.OnVillagersUpdated();
	}
}
