/*
 * Stores the water wheel's building progress in its save record and updates the visuals of the
 * wheel, the unfinished wheel, the wood pile and the dam from it. Progress moves one state at a
 * time through the Handle methods. Each acts only when the current state is the one before, and
 * then saves and calls UpdateState. Once the wheel is built, Update cycles three sprite frames to
 * turn it.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterWheel : InteractiveObject
{
	public enum States
	{
		WaterBlocked,
		WoodOrganized,
		BaseBuilt,
		OneCenterPiece,
		TwoCenterPiece,
		WheelBuilt
	}
	
	[SerializeField] private UnfinishedWaterWheel unfinishedWaterWheel = null;
	[SerializeField] private WoodWaterWheel woodWaterWheel = null;
	[SerializeField] private WoodDam woodDam = null;
	[SerializeField] private GameObject woodDamSprite = null;
	[Space]
	[SerializeField] private GameObject waterBlocked = null;
	[SerializeField] private GameObject waterSlow = null;
	[SerializeField] private GameObject waterFull = null;
	
	private WaterWheelSave saveRef;
	private bool animate;
	private float frameTime;
	private int frameIndex;
	private List<Sprite> animSprites = new List<Sprite>();
	
	public override string ObjectType
	{
		get
		{
			return "WaterWheel";
		}
	}
	
	public override bool Savable()
	{
		return true;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave(id);
		
		saveRef = this.save as WaterWheelSave;
		if(saveRef == null)
		{
			saveRef = new WaterWheelSave();
			saveRef.id = id;
			this.save = saveRef;
		}
		
		// The three turning frames are shown in this order by Update.
		animSprites.Add(AssetLoader.GetSprite("WaterWheel-WaterWheel_frm1", this));
		animSprites.Add(AssetLoader.GetSprite("WaterWheel-WaterWheel_frm2", this));
		animSprites.Add(AssetLoader.GetSprite("WaterWheel-WaterWheel_frm3", this));
		
		UpdateState();
	}
	
	private void OnDestroy()
	{
		if(mySprite != null)
		{
			// Clears the sprite before the loader takes back the assets this object borrowed.
			mySprite.sprite = null;
		}
		
		AssetLoader.ReturnAsset(this);
		base.OnDestroy();
	}
	
	public States GetState()
	{
		if(saveRef == null)
		{
			// Before the save is loaded the wheel counts as not started.
			return States.WaterBlocked;
		}
		
		return saveRef.State;
	}
	
	private void Update()
	{
		if(animate)
		{
			frameTime -= Time.deltaTime;
			if (frameTime <= 0f)
			{
				// Adding 0.15 instead of resetting keeps any overshoot. With 0.01 left and a 1/60
				// second frame, the time falls to about -0.0067 and the next frame comes about
				// 0.1433 seconds later.
				frameTime += 0.15f;
				frameIndex++;
				if (frameIndex >= animSprites.Count)
				{
					frameIndex = 0;
				}
				mySprite.sprite = animSprites[frameIndex];
			}
		}
	}
	
	public override void UpdateState()
	{
		// The parts update first. Each reads GetState and shows or hides itself.
		unfinishedWaterWheel.UpdateState();
		woodWaterWheel.UpdateState();
		woodDam.UpdateState();
		switch(GetState())
		{
			case(States.BaseBuilt):
			case(States.OneCenterPiece):
			case(States.TwoCenterPiece):
			{
				gameObject.SetActive(true);
				mySprite.sprite = AssetLoader.GetSprite("WaterWheel-WoodDam_Fixed", this);
				waterBlocked.SetActive(true);
				waterSlow.SetActive(true);
				waterFull.SetActive(false);
				woodDamSprite.SetActive(true);
				break;
			}
			case(States.WheelBuilt):
			{
				gameObject.SetActive(true);
				animate = true;
				waterBlocked.SetActive(true);
				waterSlow.SetActive(false);
				waterFull.SetActive(true);
				woodDamSprite.SetActive(false);
				break;
			}
			// Covers WaterBlocked and WoodOrganized. The wheel object is hidden, so Update stops
			// running, and the dam sprite shows once the dam has been picked up or moved.
			default:
			{
				waterBlocked.SetActive(true);
				waterSlow.SetActive(false);
				waterFull.SetActive(false);
				gameObject.SetActive(false);
				woodDamSprite.SetActive(!woodDam.Untouched());
				break;
			}
		}
	}
 	
	public void HandleWoodMoved()
	{
		if(saveRef != null && GetState() == States.WaterBlocked)
		{
			saveRef.State = States.WoodOrganized;
			Save();
			UpdateState();
		}
	}
	
	public void HandleBaseBuilt()
	{
		if(saveRef != null && GetState() == States.WoodOrganized)
		{
			saveRef.State = States.BaseBuilt;
			Save();
			UpdateState();
		}
	}
	
	public void HandleCenterPiece()
	{
		if(saveRef == null)
		{
			return;
		}
		
		// Two calls are needed to go from BaseBuilt to TwoCenterPiece, and HandleBuilt accepts
		// only TwoCenterPiece.
		if(GetState() == States.BaseBuilt)
		{
			saveRef.State = States.OneCenterPiece;
			Save();
			UpdateState();
		}
		else if(GetState() == States.OneCenterPiece)
		{
			saveRef.State = States.TwoCenterPiece;
			Save();
			UpdateState();
		}
	}
	
	public void HandleBuilt()
	{
		if(saveRef == null)
		{
			return;
		}
		
		if(GetState() == States.TwoCenterPiece)
		{
			saveRef.State = States.WheelBuilt;
			Save();
			UpdateState();
		}
	}
}
