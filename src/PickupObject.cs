/*
 * Handles an object a villager can pick up and carry as the item named by giveId. Loading restores
 * or creates its save record and removes the object at once if it was already used. A moveable
 * pickup hides itself when advanced and hands the item to the villager. It then listens for that
 * item to be given, which marks it used, saves it and destroys it, or dropped, which shows it
 * again at the drop point. Only moveable pickups report themselves as savable.
 */
using UnityEngine;

public class PickupObject : InteractiveObject
{
	[SerializeField] private bool moveable = false;
	[SerializeField] protected SpriteRenderer sprite = null;
	[SerializeField] private BoxCollider boxCollider = null;
	[SerializeField] private string objectType = "PickupObject";
	[SerializeField] private string giveId = string.Empty;
	
	protected PickupObjectSave saveRef;
	
	public override string ObjectType
	{
		get
		{
			return objectType;
		}
	}
	
	public override bool Savable()
	{
		if(moveable)
		{
			return true;
		}
		return false;
	}
	
	public bool GetBeenUsed()
	{
		// saveRef exists only after LoadInteractiveObjectSave has run.
		return saveRef.used;
	}
	
	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave(id);
		saveRef = this.save as PickupObjectSave;
		if(saveRef == null)
		{
			saveRef = new PickupObjectSave();
			saveRef.id = id;
			this.save = saveRef;
		}
		
		// A record marked used destroys the object on load, so a pickup that was given away does
		// not return.
		SetZ(0);
		
		if(saveRef.used)
		{
			EventManager.Game.OnPointOfInterestRemoved(this);
			Destroy(this.gameObject);
		}
	}

	public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
	{
		// Refuses while any villager is already interacting, so two villagers cannot claim the
		// same pickup.
		if (VillagerInteractingCount > 0)
		{
			return false;
		}
		
		return base.InteractWithObject(source, other, userInteraction);
	}
	
	public override void OnSetup()
	{
		// Replaces the serialized references with the components on this object.
		boxCollider = GetComponent<BoxCollider>();
		sprite = GetComponent<SpriteRenderer>();
	}
	
	public void Activate()
	{
		gameObject.SetActive(true);
		UpdateInterestRect();
	}

	public override bool AdvanceState(Villager source)
	{
		// A carried pickup is hidden rather than destroyed, and stays subscribed until the item is
		// given or dropped, or the pickup is destroyed.
		if(moveable)
		{
			Hide();
			source.SetCarrying(giveId, true, false, giveId);
			source.SetPredisposedObject(string.Empty);
			// The handlers match on giveId, not on this instance, so any give or drop of that item
			// id reaches them.
			EventManager.Game.ObjectDropped += Game_ObjectDropped;
			EventManager.Game.ObjectGiven += Game_ObjectGiven;
		}
		return true;
	}
	
	public void Remove()
	{
		Game_ObjectGiven(Identifier);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// A pickup destroyed while carried, before it is given or dropped, leaves the events.
		EventManager.Game.ObjectDropped -= Game_ObjectDropped;
		EventManager.Game.ObjectGiven -= Game_ObjectGiven;
	}

	void Game_ObjectGiven(string value)
	{
		if(value == giveId)
		{
			DebugTool.LogError("pickup object given "+value);
			this.gameObject.SetActive(false);
			// Unsubscribes before Destroy so the events hold no handler for a destroyed object.
			EventManager.Game.ObjectDropped -= Game_ObjectDropped;
			EventManager.Game.ObjectGiven -= Game_ObjectGiven;
			saveRef.used = true;
			Save();
			Destroy(this.gameObject);
		}
	}

	void Game_ObjectDropped(string value, Vector3 newLoc)
	{
		if(value == giveId)
		{
            Show();
			this.transform.position = newLoc;
            // Z is reset the same way as on load, after the position is moved.
            SetZ(0);
            EventManager.Game.ObjectDropped -= Game_ObjectDropped;
            EventManager.Game.ObjectGiven -= Game_ObjectGiven;
            UpdateInterestRectPositionOnly();
		}
	}
	
	public void Show()
	{
        if(boxCollider != null)
        {
            boxCollider.enabled = true;
        }
        if(sprite != null)
        {
            sprite.enabled = true;
        }
        
        // Hide does not touch the interest rect, so Show recomputes it after the pickup reappears.
        UpdateInterestRect();
    }
    
	public void Hide()
	{
        if(boxCollider != null)
        {
            boxCollider.enabled = false;
        }
        if(sprite != null)
        {
            sprite.enabled = false;
        }
	}
}
