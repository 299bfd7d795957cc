/*
 * Keeps the dock repair count: pieces gathered and pieces fixed, each capped at the number of wood
 * pile objects, with the loose remainder shown on the pile. hiddenWood is not saved and subtracts
 * pieces villagers have picked up through DockWood. UpdateState redraws the pile and the dock
 * sprite, toggles DockWood and refreshes the trade boat. The save also records when the trade boat
 * was last shown.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Docks : InteractiveObject 
{
	DocksSave saveRef;
	[SerializeField]
	List<GameObject> woodPile;

	[SerializeField]
	DockWood dockWood;
	[SerializeField]
	TradeBoat tradeBoat;
	[SerializeField]
	CraftHut craftHut;

	[SerializeField]
	Sprite fixedSprite;
	[SerializeField]
	Sprite brokenSprite;

	int hiddenWood=0;

	public override string ObjectType
	{
		get
		{
			return "Docks";
		}
	}

	public override bool Savable () 
	{
		return true;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave (id);
		saveRef = save as DocksSave;
		if (saveRef == null)
		{
			saveRef = new DocksSave();
			saveRef.id = id;
			save = saveRef;
		} 

		UpdateState ();
	}

	public int GetWoodGathered()
	{
		if (saveRef == null)
			return 0;

		return Mathf.Min(saveRef.woodGathered,woodPile.Count);
	}

	public int GetWoodFixed()
	{
		if (saveRef == null)
			return 0;

		return Mathf.Min(saveRef.woodFixed,woodPile.Count);
	}

	public int GetWoodNeededToFix()
	{
		if (saveRef == null)
			return woodPile.Count;

		return (woodPile.Count - Mathf.Min(saveRef.woodFixed,woodPile.Count));
	}

	public int GetWoodTotal()
	{
		if (saveRef == null)
			return 0;

		// Loose wood is gathered minus fixed, each capped at the pile size, with a floor of zero.
		// With 5 piles, 4 gathered and 1 fixed, 3 pieces lie loose.
		return Mathf.Max(0, Mathf.Min(saveRef.woodGathered,woodPile.Count) - Mathf.Min(saveRef.woodFixed,woodPile.Count));
	}

	public float GetTimeSinceShown()
	{
		// A zero DateTime means the boat was never shown, which is reported as zero seconds.
		if (saveRef.lastTradeBoat == new DateTime (0))
			return 0f;

		return (float)GameSystem.GetVillageDateTime ().Subtract (saveRef.lastTradeBoat).TotalSeconds;
	}


	public override void UpdateState ()
	{
		// Pile objects light up from index 0. For example, 3 loose pieces with 1 hidden light
		// indices 0 and 1.
		int visibleWood = GetWoodTotal()-hiddenWood;

		for (int i=0; i<woodPile.Count; i++)
		{
			if (visibleWood>i)
			{
				woodPile[i].SetActive(true);
			} else
			{
				woodPile[i].SetActive(false);	
			}
		}



		if (GetWoodNeededToFix () <= 0) 
		{
			mySprite.sprite = fixedSprite;
		}
		else
		{
			mySprite.sprite = brokenSprite;
		}

		dockWood.SetInteractive (visibleWood > 0);
		tradeBoat.UpdateState ();
	}

	public override void TouchStart(GameInputControl handler)
	{
		// Both branches skip this object for the input handler. While the dock is unfinished, a
		// status message first reports fixed pieces against the pile count.
		if (GetWoodNeededToFix () > 0) {
			EventManager.Game.OnStatusUpdate (new StatusReport (Identifier, null, Utils.Localize ("DockFixingMessage", new string[] { GetWoodFixed ().ToString (), woodPile.Count.ToString () }), this));
			handler.SkipThisObject ();
		} else 
		{
			handler.SkipThisObject ();
		}
	}

	public void HideWood()
	{
		hiddenWood++;
		UpdateState ();
	}

	public void ShowWood()
	{
		hiddenWood--;
		if (hiddenWood < 0)
		{
			hiddenWood=0;
		}
		else
		{
			UpdateState ();
		}
	}

	public void HandleBoatShown()
	{
		saveRef.lastTradeBoat = GameSystem.GetVillageDateTime ();
		Save ();
		UpdateState ();
	}

	public void OffsetBoatShown(TimeSpan span)
	{
		// Sets the last-shown time to now plus span, so a negative span makes the boat look as if
		// it was shown earlier.
		saveRef.lastTradeBoat = GameSystem.GetVillageDateTime ().Add (span);
		Save ();
		UpdateState ();
	}

	public int ShownWood()
	{
		return GetWoodTotal()-hiddenWood;
	}

	public void HandleWoodPile()
	{
		// Gathered wood only counts while the dock still needs pieces.
		if (GetWoodNeededToFix () > 0)
		{
			saveRef.woodGathered++;
		}
		Save ();
		UpdateState ();
	}

	public override bool AdvanceState (Villager source)
	{
		// Only the nailing plan fixes a piece. Once no pieces are needed and the craft hut can be
		// used, the one-time DockFixed trigger fires.
		if (source.IsDoingPlan ("dockWood-plan")) {
			if (GetWoodNeededToFix () > 0) {
				saveRef.woodFixed ++;
			}
			// The piece the villager picked up, and hid, is nailed in now.
			hiddenWood = Mathf.Max(0, hiddenWood - 1);
		
			Save ();
			UpdateState ();

			if (GetWoodNeededToFix () <= 0 && craftHut.CanBeUsed ()) 
			{
				GameSave.TriggerOnce ("DockFixed");
			}
		}
		return true;
	}
}
