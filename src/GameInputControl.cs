using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The player's touches on the island. A touched object hears TouchStart first: a villager takes
/// the touch and is selected; an object that passes the touch on (SkipThisObject) has the selected
/// villager, if any, sent to it, carrying what it carries to give. A touch on the ground, where no
/// object stands, has the selected villager drop what it carries.
/// </summary>
public class GameInputControl : MonoBehaviour, IPointerClickHandler
{
	public static GameInputControl instance = null;

	bool m_skip;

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
	/// The player touches the island object.
	/// </summary>
	public void Touch(InteractiveObject target)
	{
		m_skip = false;
		target.TouchStart(this);
		Villager selected = VillagerSelectionAndReportController.SelectedVillager;
		if (m_skip && selected != null && selected != target)
		{
			selected.SetCurrentObject(target, false, true, true, selected.GetCarryingObjectIds().Count > 0, true);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Villager selected = VillagerSelectionAndReportController.SelectedVillager;
		if (selected != null)
		{
			selected.Drop();
		}
	}

	/// <summary>
	/// The object touched does not keep the touch for itself: the touch goes on to what is
	/// behind it.
	/// </summary>
	public void SkipThisObject()
	{
		m_skip = true;
	}
}
