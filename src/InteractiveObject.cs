using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The base of every object on the island that villagers and the player interact with. Its
/// identifier names it on the island and in the save; its setup identifier finds its properties.
/// Villagers work on it through plans: they ask DecidePlan and MeetsRequirement, walk to a stand
/// point, call InteractWithObject, then AdvanceState once a step until the plan ends.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
	[SerializeField] string m_identifier = string.Empty;

	public ObjectPropertiesDefinition properties = null;

	public InteractiveObjectSave save = null;

	public SpriteRenderer mySprite = null;

	/// <summary>
	/// Points, relative to the object, where a villager stands to work on it.
	/// </summary>
	public List<Vector2> standPoints = new List<Vector2>();

	public bool isPointOfInterest = false;

	protected Rect interestRect;

	List<Villager> m_interacting = new List<Villager>();
	bool m_setup = false;
	bool m_interestDisabled = false;

	public virtual string Identifier
	{
		get { return m_identifier; }
	}

	/// <summary>
	/// The id of the object's properties; the identifier unless a kind of object shares them.
	/// </summary>
	public virtual string SetupIdentifier
	{
		get { return Identifier; }
	}

	public virtual string ObjectType
	{
		get { return "InteractiveObject"; }
	}

	/// <summary>
	/// What a villager says when looking at the object.
	/// </summary>
	public virtual string ObserveMessage
	{
		get
		{
			if (properties == null || string.IsNullOrEmpty(properties.observeString))
			{
				return "observeMessage";
			}
			return properties.observeString;
		}
	}

	/// <summary>
	/// True for objects whose SubUpdate the island runs on its loop.
	/// </summary>
	public virtual bool SubUpdateLoop
	{
		get { return false; }
	}

	public int VillagerInteractingCount
	{
		get { return m_interacting.Count; }
	}

	/// <summary>
	/// The villager working on the object (the first, or the one at index), or null.
	/// </summary>
	public Villager VillagerInteractingWith(int index = 0)
	{
		return index < m_interacting.Count ? m_interacting[index] : null;
	}

	protected virtual void Start()
	{
		Setup();
	}

	protected virtual void OnDestroy()
	{
		DisablePointOfInterest(true);
		AssetLoader.ReturnAsset(this);
	}

	/// <summary>
	/// Loads the properties, then the save of a savable object, then runs OnSetup; once only.
	/// </summary>
	public void Setup()
	{
		if (m_setup)
		{
			return;
		}
		m_setup = true;
		properties = DataStorage.GetObjectProperties(SetupIdentifier);
		if (properties != null)
		{
			OnPropertiesLoaded();
		}
		if (Savable())
		{
			LoadInteractiveObjectSave(Identifier);
		}
		OnSetup();
	}

	public virtual void OnPropertiesLoaded()
	{
	}

	public virtual void OnSetup()
	{
	}

	/// <summary>
	/// Runs when the village is set up again after time away (forced when the player asks).
	/// </summary>
	public virtual void OnVillagePrep(bool forced)
	{
	}

	public virtual bool Savable()
	{
		return false;
	}

	public virtual void LoadInteractiveObjectSave(string id)
	{
		save = GameSave.InteractiveObjects.GetObject(id);
	}

	public virtual void Save()
	{
		if (save == null)
		{
			return;
		}
		save.id = Identifier;
		GameSave.InteractiveObjects.SetObject(save);
	}

	public virtual void UpdateState()
	{
	}

	public virtual void SubUpdate()
	{
	}

	/// <summary>
	/// The plan a villager would follow here, or empty with the reason and icon when it cannot.
	/// </summary>
	public virtual string DecidePlan(Villager source, ref string failreason, ref string failicon, bool fromHut = false)
	{
		return "genericInteracting";
	}

	/// <summary>
	/// Whether the villager may work here; the object's age range, when it has one.
	/// </summary>
	public virtual bool MeetsRequirement(Villager villager, out string failure, bool defaultTrue = true)
	{
		failure = string.Empty;
		if (properties != null && properties.requirements.maxAge > 0)
		{
			if (villager.Age() < properties.requirements.minAge)
			{
				failure = "tooYoung";
				villager.SetCurrentThought("eSayTooYoung", villager.Identifier);
				return false;
			}
			if (villager.Age() > properties.requirements.maxAge)
			{
				failure = "tooOld";
				villager.SetCurrentThought("eSayTooOld", villager.Identifier);
				return false;
			}
		}
		return defaultTrue;
	}

	/// <summary>
	/// Whether the object takes the crafted item a villager brings.
	/// </summary>
	public virtual bool MeetsCraftedObjectRequirement(Villager villager, string craftedId, ref string message, bool defaultTrue = true)
	{
		return false;
	}

	/// <summary>
	/// Whether the object's research requirement is met by the village: the research level its
	/// properties ask for.
	/// </summary>
	public virtual bool MeetsVillageTechRequirement()
	{
		return properties == null || GameSave.GetResearchState(SkillType.research) >= properties.requirements.researchLevel;
	}

	/// <summary>
	/// Another object (a villager) starts working on this one. The user interaction is the
	/// player's doing.
	/// </summary>
	public virtual bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
	{
		return true;
	}

	/// <summary>
	/// One step of the plan a villager works here.
	/// </summary>
	public virtual bool AdvanceState(Villager source)
	{
		return true;
	}

	/// <summary>
	/// The other object stopped working on this one before its plan ended.
	/// </summary>
	public virtual void InteractionAborted(InteractiveObject other)
	{
	}

	/// <summary>
	/// The villager starts its plan here.
	/// </summary>
	public void InteractionStarted(Villager villager)
	{
		if (!m_interacting.Contains(villager))
		{
			m_interacting.Add(villager);
		}
	}

	/// <summary>
	/// The villager's plan here is over, ended or aborted.
	/// </summary>
	public void InteractionEnded(Villager villager, bool aborted)
	{
		m_interacting.Remove(villager);
		if (aborted)
		{
			InteractionAborted(villager);
		}
	}

	/// <summary>
	/// A villager gives the object an item it carries.
	/// </summary>
	public virtual void HandleGive(Villager source, string item)
	{
	}

	public virtual Vector2 GetStandPoint(Villager source = null)
	{
		if (standPoints.Count > 0)
		{
			return standPoints[0];
		}
		return Vector2.zero;
	}

	/// <summary>
	/// The player touches the object: its report shows, and the touch goes on to the selected
	/// villager.
	/// </summary>
	public virtual void TouchStart(GameInputControl handler)
	{
		EventManager.Game.OnStatusUpdate(new StatusReport(Identifier, null, Utils.Localize(ObserveMessage), this));
		handler.SkipThisObject();
	}

	public virtual bool Highlight()
	{
		return true;
	}

	public virtual bool AlwaysShowInterest()
	{
		return false;
	}

	/// <summary>
	/// Marks the object a point of interest again where it stands now.
	/// </summary>
	public void UpdateInterestRect()
	{
		if (m_interestDisabled || !(isPointOfInterest || AlwaysShowInterest()))
		{
			return;
		}
		isPointOfInterest = true;
		UpdateInterestRectPositionOnly();
		EventManager.Game.OnPointOfInterestActivated(this);
	}

	/// <summary>
	/// Moves the interest area to where the object stands, its sprite's size around it.
	/// </summary>
	public void UpdateInterestRectPositionOnly()
	{
		Vector2 size = mySprite != null ? (Vector2)mySprite.bounds.size : Vector2.zero;
		interestRect = new Rect(transform.position.x - size.x * 0.5f, transform.position.y - size.y * 0.5f, size.x, size.y);
	}

	/// <summary>
	/// Takes the object off the points of interest; for good when the object is gone.
	/// </summary>
	public void DisablePointOfInterest(bool permanent = false)
	{
		m_interestDisabled = permanent;
		if (isPointOfInterest)
		{
			isPointOfInterest = false;
			EventManager.Game.OnPointOfInterestRemoved(this);
		}
	}

	/// <summary>
	/// Sets the depth from the height on the island, nearer objects in front, plus the offset.
	/// </summary>
	public void SetZ(float offset)
	{
		Vector3 position = transform.position;
		transform.position = new Vector3(position.x, position.y, position.y + offset);
	}
}
