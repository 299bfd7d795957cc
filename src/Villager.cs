using UnityEngine;

/// <summary>
/// A villager on the island, living out the VillagerSave it was set up with.
/// </summary>
public class Villager : InteractiveObject
{
	VillagerSave m_save = new VillagerSave();

	public int Health
	{
		get { return m_save.health; }
		set { m_save.health = Mathf.Max(0, value); }
	}

	/// <summary>
	/// True until the villager's death has been recorded.
	/// </summary>
	public bool IsAlive()
	{
		return m_save.deathDay == new System.DateTime(0);
	}

	/// <summary>
	/// True once the villager has no health left, before or after the death is recorded.
	/// </summary>
	public bool IsDead()
	{
		return m_save.health <= 0;
	}

	/// <summary>
	/// One step of the villager's life: a villager with no health left dies now.
	/// </summary>
	public void SubUpdate()
	{
		if (IsDead() && IsAlive())
		{
			m_save.deathDay = GameSystem.GetVillageDateTime();
			GameSave.Villagers.SetObject(m_save);
		}
	}
}
