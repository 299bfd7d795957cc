using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the villager the player has selected, and shows the report: the last status report of
/// an island object, and the selected villager's name, age and thought.
/// </summary>
public class VillagerSelectionAndReportController : MonoBehaviour
{
	public static Villager SelectedVillager { get; set; }

	[SerializeField] Text m_report = null;
	[SerializeField] Text m_villagerName = null;
	[SerializeField] Text m_villagerAge = null;
	[SerializeField] Text m_villagerThought = null;

	void OnEnable()
	{
		EventManager.Game.StatusUpdate += HandleStatusUpdate;
		m_report.gameObject.SetActive(false);
	}

	void OnDisable()
	{
		EventManager.Game.StatusUpdate -= HandleStatusUpdate;
	}

	/// <summary>
	/// Opens crafting for the selected villager, to pick an item the villager takes where it is
	/// used.
	/// </summary>
	public void HandleCrafting()
	{
		if (SelectedVillager != null)
		{
			CraftingMenu.ShowCrafting(SelectedVillager);
		}
	}

	void HandleStatusUpdate(StatusReport report)
	{
		m_report.text = report.message;
		m_report.gameObject.SetActive(true);
	}

	void Update()
	{
		Villager villager = SelectedVillager;
		bool shown = villager != null && villager.IsAlive();
		m_villagerName.gameObject.SetActive(shown);
		m_villagerAge.gameObject.SetActive(shown);
		m_villagerThought.gameObject.SetActive(shown && villager.CurrentThought.Length > 0);
		if (shown)
		{
			m_villagerName.text = villager.Data.name;
			m_villagerAge.text = villager.Age().ToString();
			m_villagerThought.text = villager.CurrentThought;
		}
	}
}
