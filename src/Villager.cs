using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A villager on the island, living out the VillagerSave it was set up with. Sent to an island
/// object, it asks the object its plan, walks to the object's stand point, starts the interaction
/// and works one step of the plan; predisposed to an object, it goes back to it whenever idle.
/// Its life runs on the village clock: its age comes from its birthday, it dies with no health
/// left, and a pregnancy ends in a birth.
/// </summary>
public class Villager : InteractiveObject
{
	/// <summary>
	/// Walking speed in world units a second, and the seconds a plan step or an idle plan takes.
	/// </summary>
	public const float WalkSpeed = 64f;
	public const float StepSeconds = 2f;

	VillagerSave m_save = new VillagerSave();

	/// <summary>
	/// The bubble over the villager's head: a word that shows for a few seconds.
	/// </summary>
	[SerializeField] Text m_bubble = null;

	InteractiveObject m_target;
	string m_plan = string.Empty;
	bool m_fromHut;
	bool m_userInteraction;
	bool m_give;
	bool m_walking;
	bool m_advancing;
	Vector3 m_destination;
	float m_stepTimer;
	string m_idlePlan = string.Empty;
	float m_idleTimer;
	float m_bubbleTimer;
	string m_thought = string.Empty;
	List<string> m_carryingIds = new List<string>();
	List<InteractiveObject> m_carrying = new List<InteractiveObject>();
	MapController.TileNode m_node;

	/// <summary>
	/// A sleeping villager stands still and makes no plans.
	/// </summary>
	public bool Sleep { get; set; }

	public VillagerSave Data
	{
		get { return m_save; }
	}

	public override string Identifier
	{
		get { return "Villager" + m_save.id; }
	}

	public override string ObjectType
	{
		get { return "Villager"; }
	}

	public int Health
	{
		get { return m_save.health; }
		set { m_save.health = Mathf.Max(0, value); }
	}

	/// <summary>
	/// The thought the villager has now, localised with its subject.
	/// </summary>
	public string CurrentThought
	{
		get { return m_thought; }
	}

	void Awake()
	{
		m_bubble.gameObject.SetActive(false);
	}

	/// <summary>
	/// Takes on the saved villager: its name and place on the island.
	/// </summary>
	public void SetupVillager(VillagerSave save)
	{
		m_save = save;
		gameObject.name = Identifier;
		UpdateCurrentNode();
	}

	/// <summary>
	/// True until the villager's death has been recorded.
	/// </summary>
	public bool IsAlive()
	{
		return m_save.deathDay == new DateTime(0);
	}

	/// <summary>
	/// True once the villager has no health left, before or after the death is recorded.
	/// </summary>
	public bool IsDead()
	{
		return m_save.health <= 0;
	}

	/// <summary>
	/// Whole years on the village clock.
	/// </summary>
	public int Age()
	{
		return m_save.age;
	}

	public bool IsPregnant()
	{
		return m_save.isPregnant;
	}

	public void SetChief()
	{
		m_save.chief = true;
		GameSave.Villagers.SetObject(m_save);
	}

	/// <summary>
	/// Breeds with the partner: of a woman and a man, the woman becomes pregnant, keeping the
	/// father's skill and last name for the baby.
	/// </summary>
	public void Breed(Villager partner)
	{
		if (partner == null || partner.m_save.gender == m_save.gender)
		{
			return;
		}
		VillagerSave mother = m_save.gender == VillagerGender.female ? m_save : partner.m_save;
		VillagerSave father = mother == m_save ? partner.m_save : m_save;
		mother.isPregnant = true;
		mother.impregnated = GameSystem.GetVillageDateTime();
		mother.fatherSkill = father.skills.preferedSkill;
		mother.fatherSkillValue = father.skills.PrefferedSkillValue();
		mother.fatherLastName = father.lastName;
		GameSave.Villagers.SetObject(mother);
	}

	/// <summary>
	/// One step of the villager's life, now on the village clock.
	/// </summary>
	public override void SubUpdate()
	{
		SimUpdate(GameSystem.GetVillageDateTime());
	}

	/// <summary>
	/// Lives the villager's life on from when it was last processed toward the time, one slice of
	/// a year at most (GameSettings.ageSlices a year): a villager with no health left dies, and a
	/// pregnancy ends in a birth once its time is up. True once the time is reached.
	/// </summary>
	public bool SimUpdate(DateTime until)
	{
		if (!IsAlive())
		{
			return true;
		}
		DateTime step = m_save.lastProcessed.AddSeconds(GameSettings.gameYearToRealSeconds / GameSettings.ageSlices);
		if (m_save.lastProcessed == new DateTime(0) || step > until)
		{
			step = until;
		}
		m_save.lastProcessed = step;
		if (IsDead())
		{
			m_save.deathDay = step;
		}
		else if (m_save.isPregnant && step >= m_save.impregnated.AddSeconds(GameSettings.pregnancyYears * GameSettings.gameYearToRealSeconds))
		{
			GiveBirth();
		}
		GameSave.Villagers.SetObject(m_save);
		return step >= until;
	}

	/// <summary>
	/// The baby joins the village: named from the names of its gender with the father's last name,
	/// with the father's skill.
	/// </summary>
	void GiveBirth()
	{
		m_save.isPregnant = false;
		VillagerGender gender = (VillagerGender)RandomController.GetInt(2);
		List<string> names = gender == VillagerGender.male ? DataStorage.VillagerNameCollection.MaleNames : DataStorage.VillagerNameCollection.FemaleNames;
		string name = names.Count > 0 ? names[RandomController.GetInt(names.Count)] : "Baby";
		string lastName = string.IsNullOrEmpty(m_save.fatherLastName) ? m_save.lastName : m_save.fatherLastName;
		VillagerSave baby = new VillagerSave((name + " " + lastName).Trim(), m_save.fatherSkill, 0, gender, 0f);
		GameSave.Villagers.SetObject(baby);
		EventManager.Game.OnVillagersUpdated();
	}

	/// <summary>
	/// Sends the villager to the object: it asks the object its plan (from the hut or not), walks
	/// to its stand point and works there; predisposed, it keeps going back whenever idle; with
	/// give, it hands the object what it carries, an item brought from the hut; forced, the plan it
	/// had is dropped.
	/// </summary>
	public void SetCurrentObject(InteractiveObject target, bool fromHut, bool predispose, bool userInteraction, bool give, bool forced)
	{
		if (!forced && m_plan.Length > 0)
		{
			return;
		}
		ForgetPlans(true, false);
		if (predispose)
		{
			SetPredisposedObject(target.Identifier);
		}
		StartPlan(target, fromHut || give, userInteraction, give);
	}

	/// <summary>
	/// The object the villager goes back to whenever idle; none when empty.
	/// </summary>
	public void SetPredisposedObject(string id)
	{
		m_save.predisposed = id;
		GameSave.Villagers.SetObject(m_save);
	}

	/// <summary>
	/// A plan done in place for a while (a dance, a shake of the head); interrupting, it aborts
	/// the object plan, otherwise the object plan goes on after it. The villager may forget the
	/// object it is predisposed to.
	/// </summary>
	public void SetIdlePlan(string plan, bool interrupt, bool forgetPredisposed = false)
	{
		ForgetPlans(interrupt, forgetPredisposed);
		m_idlePlan = plan;
		m_idleTimer = StepSeconds;
	}

	/// <summary>
	/// Drops the idle plan and, when aborting, the object plan; may forget the predisposed object.
	/// </summary>
	public void ForgetPlans(bool abortCurrent = true, bool forgetPredisposed = false)
	{
		m_idlePlan = string.Empty;
		if (abortCurrent)
		{
			EndPlan(true);
		}
		if (forgetPredisposed)
		{
			SetPredisposedObject(string.Empty);
		}
	}

	bool StartPlan(InteractiveObject target, bool fromHut, bool userInteraction, bool give)
	{
		string failreason = string.Empty;
		string failicon = string.Empty;
		string plan = target.DecidePlan(this, ref failreason, ref failicon, fromHut);
		string failure;
		if (string.IsNullOrEmpty(plan))
		{
			SetCurrentThought(string.IsNullOrEmpty(failreason) ? "noPlans" : failreason, Identifier);
			ShowBubble(string.IsNullOrEmpty(failicon) ? "bad_action" : failicon);
			SendRequirementFailEvent(target.Identifier + "-plan", failreason);
		}
		else if (!target.MeetsRequirement(this, out failure))
		{
			ShowBubble("bad_action");
			SendRequirementFailEvent(target.Identifier + "-plan", failure);
			plan = string.Empty;
		}
		if (plan.Length == 0)
		{
			if (m_save.predisposed == target.Identifier)
			{
				SetPredisposedObject(string.Empty);
			}
			return false;
		}
		m_target = target;
		m_plan = plan;
		m_fromHut = fromHut;
		m_userInteraction = userInteraction;
		m_give = give;
		Vector2 stand = target.GetStandPoint(this);
		m_destination = target.transform.position + new Vector3(stand.x, stand.y, 0f);
		m_walking = true;
		return true;
	}

	/// <summary>
	/// Ends the object plan; a plan that a step of its own ends is finished, not aborted.
	/// </summary>
	void EndPlan(bool aborted)
	{
		if (m_target != null && m_plan.Length > 0 && !m_walking)
		{
			m_target.InteractionEnded(this, aborted && !m_advancing);
		}
		m_target = null;
		m_plan = string.Empty;
		m_walking = false;
	}

	void Update()
	{
		if (m_bubbleTimer > 0f)
		{
			m_bubbleTimer -= Time.deltaTime;
			m_bubble.gameObject.SetActive(m_bubbleTimer > 0f);
		}
		if (Sleep || !IsAlive())
		{
			return;
		}
		if (m_idlePlan.Length > 0)
		{
			m_idleTimer -= Time.deltaTime;
			if (m_idleTimer <= 0f)
			{
				m_idlePlan = string.Empty;
			}
			return;
		}
		if (m_plan.Length > 0 && (m_target == null || !m_target.gameObject.activeInHierarchy))
		{
			EndPlan(true);
		}
		if (m_plan.Length == 0)
		{
			InteractiveObject predisposed = m_save.predisposed.Length > 0 && Island.instance != null ? Island.instance.GetTarget(m_save.predisposed) : null;
			if (predisposed != null && predisposed.gameObject.activeInHierarchy)
			{
				StartPlan(predisposed, false, false, false);
			}
			return;
		}
		if (m_walking)
		{
			Walk();
			return;
		}
		m_stepTimer -= Time.deltaTime;
		if (m_stepTimer <= 0f)
		{
			InteractiveObject target = m_target;
			m_advancing = true;
			target.AdvanceState(this);
			m_advancing = false;
			if (m_target == target)
			{
				EndPlan(false);
			}
		}
	}

	void Walk()
	{
		Vector3 delta = m_destination - transform.position;
		delta.z = 0f;
		float step = WalkSpeed * Time.deltaTime;
		if (delta.magnitude > step)
		{
			transform.position += delta.normalized * step;
			SetZ(0f);
			return;
		}
		SetPosition(m_destination);
		m_walking = false;
		UpdateCurrentNode();
		// An object that refuses the villager (in use, not there yet) ends the plan there.
		if (!m_target.InteractWithObject(transform.position, this, m_userInteraction))
		{
			if (m_save.predisposed == m_target.Identifier)
			{
				SetPredisposedObject(string.Empty);
			}
			m_target = null;
			m_plan = string.Empty;
			return;
		}
		m_target.InteractionStarted(this);
		if (m_give)
		{
			foreach (string item in DropCarrying())
			{
				m_target.HandleGive(this, item);
				EventManager.Game.OnObjectGiven(item);
			}
		}
		m_stepTimer = StepSeconds;
	}

	public void SetPosition(Vector3 position)
	{
		transform.position = position;
		SetZ(0f);
	}

	public void SetSortingOrder(int order)
	{
		mySprite.sortingOrder = order;
	}

	/// <summary>
	/// Finds the map tile the villager stands on.
	/// </summary>
	public void UpdateCurrentNode()
	{
		m_node = MapController.GetTileAt(transform.position);
	}

	public MapController.TileNode GetCurrentTileNode()
	{
		if (m_node == null)
		{
			UpdateCurrentNode();
		}
		return m_node;
	}

	/// <summary>
	/// The villager picks up an item, shown by the object made from the prefab, beside what it
	/// carries or instead of it; a hidden item is carried out of sight.
	/// </summary>
	public void SetCarrying(string prefab, bool keepOthers, bool hidden, string item)
	{
		if (!keepOthers)
		{
			DropCarrying();
		}
		GameObject carried = Island.instance.CreatePrefab(prefab, "Carrying", item, transform);
		InteractiveObject carriedObject = carried.GetComponent<InteractiveObject>();
		if (carriedObject == null)
		{
			carriedObject = carried.AddComponent<InteractiveObject>();
		}
		if (carried.GetComponent<SpriteRenderer>() == null)
		{
			carried.AddComponent<SpriteRenderer>();
		}
		carried.SetActive(!hidden);
		m_carryingIds.Add(item);
		m_carrying.Add(carriedObject);
	}

	/// <summary>
	/// Takes away what the villager carries; returns the items it carried.
	/// </summary>
	List<string> DropCarrying()
	{
		List<string> items = new List<string>(m_carryingIds);
		for (int i = 0; i < m_carrying.Count; i++)
		{
			if (m_carrying[i] != null)
			{
				Destroy(m_carrying[i].gameObject);
			}
		}
		m_carrying.Clear();
		m_carryingIds.Clear();
		return items;
	}

	/// <summary>
	/// Drops what the villager carries where it stands.
	/// </summary>
	public void Drop()
	{
		foreach (string item in DropCarrying())
		{
			EventManager.Game.OnObjectDropped(item, transform.position);
		}
	}

	public InteractiveObject GetCarryingObject()
	{
		return m_carrying.Count > 0 ? m_carrying[0] : null;
	}

	public List<string> GetCarryingObjectIds()
	{
		return m_carryingIds;
	}

	public bool HasCarryingObject(string item)
	{
		return m_carryingIds.Contains(item);
	}

	/// <summary>
	/// The villager thinks the thought (a text key) about the subject.
	/// </summary>
	public void SetCurrentThought(string thought, string subject, string extra = null)
	{
		m_thought = extra == null ? Utils.Localize(thought, new string[] { subject }) : Utils.Localize(thought, new string[] { subject, extra });
	}

	/// <summary>
	/// Says the thought: it shows in the status report.
	/// </summary>
	public void SendCurrentThought()
	{
		EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, m_thought, this));
	}

	/// <summary>
	/// Shows the word (a text key) over the villager's head for the seconds given.
	/// </summary>
	public void ShowBubble(string bubble, float seconds = 4.5f)
	{
		m_bubble.text = bubble;
		m_bubble.gameObject.SetActive(true);
		m_bubbleTimer = seconds;
	}

	/// <summary>
	/// Tapping a villager selects it.
	/// </summary>
	public override void TouchStart(GameInputControl handler)
	{
		VillagerSelectionAndReportController.SelectedVillager = this;
	}

	public void SendAttemptSkillEvent(string skill, bool status, string reason, string target)
	{
		AnalyticSystem.ReportEvent("VVO2.VILLAGER.ATTEMPT_SKILL", new Dictionary<string, object>
		{
			{ "skill", skill }, { "status", status }, { "reason", reason }, { "objectID", target }, { "villagerStatus", GetAnalyticStatus() }
		});
	}

	public void SendRequirementFailEvent(string plan, string reason)
	{
		AnalyticSystem.ReportEvent("VVO2.VILLAGER.REQUIREMENT_FAIL", new Dictionary<string, object>
		{
			{ "plan", plan }, { "reason", reason }, { "villagerStatus", GetAnalyticStatus() }
		});
	}

	/// <summary>
	/// The villager's state as analytics report it: age, health, and pregnant or chief.
	/// </summary>
	public string GetAnalyticStatus()
	{
		return "age:" + Age() + ",health:" + m_save.health + (m_save.isPregnant ? ",pregnant" : string.Empty) + (m_save.chief ? ",chief" : string.Empty);
	}
}
