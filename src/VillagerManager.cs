using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

/// <summary>
/// Keeps the island's villagers: it makes one for each saved villager under the villager holder,
/// makes a new village's first villagers and has the boat bring them ashore, and runs their lives
/// on the village clock.
/// </summary>
public class VillagerManager : MonoBehaviour
{
	public static VillagerManager instance = null;

	public List<Villager> villagers = new List<Villager>();

	public Transform villagerHolder = null;

	[SerializeField] DropoffBoat m_dropoffBoat = null;

	/// <summary>
	/// A villager of a new village, as src/Resources/Definitions/StartingVillagers.json lists them.
	/// </summary>
	[Serializable]
	class StartingVillager
	{
		public string name = string.Empty;
		public SkillType skill = SkillType.none;
		public int skillAmount = 0;
		public VillagerGender gender = VillagerGender.male;
		public float age = 0f;
	}

	bool m_ready = false;
	float m_simTimer = 0f;
	int m_savedCount = 0;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// A boat trip does not outlive the island it brings villagers to.
	/// </summary>
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
		GameController.UpdateGameState(false);
	}

	/// <summary>
	/// True once the villagers are on the island.
	/// </summary>
	public static bool IsReady()
	{
		return instance != null && instance.m_ready;
	}

	void Start()
	{
		SetupVillagers(true, true);
	}

	public int VillagersCount()
	{
		return villagers.Count;
	}

	/// <summary>
	/// Makes a villager for each saved villager that has none yet. With newVillage, a save with no
	/// villagers first gets the new village's villagers; with dropoff, these are brought ashore by
	/// the boat. Raises VillagersReady.
	/// </summary>
	public void SetupVillagers(bool newVillage, bool dropoff)
	{
		List<VillagerSave> arriving = new List<VillagerSave>();
		if (newVillage && GameSave.Villagers.Count == 0)
		{
			TextAsset data = Resources.Load<TextAsset>("Definitions/StartingVillagers");
			foreach (StartingVillager starting in JsonConvert.DeserializeObject<List<StartingVillager>>(data.text))
			{
				arriving.Add(new VillagerSave(starting.name, starting.skill, starting.skillAmount, starting.gender, starting.age));
				GameSave.Villagers.SetObject(arriving[arriving.Count - 1]);
			}
		}
		List<Villager> boatload = new List<Villager>();
		foreach (VillagerSave save in GameSave.Villagers.GetObjects())
		{
			if (save.deathDay != new DateTime(0) || villagers.Exists(v => v.Data.id == save.id))
			{
				continue;
			}
			GameObject go = new GameObject("Villager" + save.id);
			go.SetActive(false);
			go.transform.SetParent(villagerHolder, false);
			go.transform.localPosition = new Vector3(villagers.Count * 32f, 0f, 0f);
			go.AddComponent<BoxCollider>();
			Villager villager = go.AddComponent<Villager>();
			villager.SetupVillager(save);
			go.SetActive(true);
			villagers.Add(villager);
			if (arriving.Contains(save))
			{
				boatload.Add(villager);
			}
		}
		m_ready = true;
		m_savedCount = GameSave.Villagers.Count;
		if (dropoff && boatload.Count > 0 && m_dropoffBoat != null)
		{
			m_dropoffBoat.Setup(boatload);
		}
		EventManager.Game.OnVillagersReady();
		EventManager.Game.OnVillagersUpdated();
	}

	/// <summary>
	/// Lives every villager's life on toward the time, one slice a call; true once all are there.
	/// </summary>
	public bool VillagersSimUpdate(int loop, DateTime time)
	{
		bool done = true;
		for (int i = 0; i < villagers.Count; i++)
		{
			done &= villagers[i].SimUpdate(time);
		}
		return done;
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

	/// <summary>
	/// The most villagers the village holds: its first room and the room of each repaired hut.
	/// </summary>
	public int MaxVillageSize()
	{
		int size = GameSettings.baseVillageSize;
		foreach (RepairableHut hut in Island.instance.GetComponentsInChildren<RepairableHut>(true))
		{
			if (hut.IsFixed())
			{
				size += GameSettings.hutVillageSize;
			}
		}
		return size;
	}

	public bool AreAllBuildingsFixed()
	{
		foreach (RepairableHut hut in Island.instance.GetComponentsInChildren<RepairableHut>(true))
		{
			if (!hut.IsFixed())
			{
				return false;
			}
		}
		return true;
	}

	public bool VillageHasChief()
	{
		return villagers.Exists(v => v.Data.chief);
	}

	/// <summary>
	/// Once a second, each villager lives on, villagers saved since (babies, or ones other code
	/// stored) join the island, the dead leave it, and the village's last processed time moves on.
	/// </summary>
	void Update()
	{
		m_simTimer -= Time.deltaTime;
		if (m_simTimer > 0f)
		{
			return;
		}
		m_simTimer = 1f;
		for (int i = 0; i < villagers.Count; i++)
		{
			villagers[i].SubUpdate();
		}
		if (GameSave.Villagers.Count != m_savedCount)
		{
			SetupVillagers(false, false);
		}
		VillagersAliveCheck();
		GameSave.SetVillageLastSave(GameSystem.GetVillageDateTime());
	}
}
