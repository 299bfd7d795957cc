/*
 * Keeps the rows of totem sprites in line with the totems owned in the server inventory. Inventory
 * updates, and the map becoming ready, call HandleServerInventoryUpdated. That method collects
 * totem ids from the inventory, subtracts those already in GameSave.Totems, appends the rest and
 * saves them. It then redraws every row and animates each row that now shows a new id. The
 * animations share a counter, so only the first one steers and locks the camera and only the last
 * one to finish releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TotemManager : MonoBehaviour
{
	[System.Serializable]
	public class TotemList
	{
		/// <summary>
		/// Each row keeps one id per sprite slot in ids, parallel to totems by index.
		/// </summary>
		public List<SpriteRenderer> totems = null;
		public Transform holder = null;
		public GameObject mask = null;
		[System.NonSerialized] 
		public List<string> ids = new List<string>();
	}
	
	[SerializeField] private List<TotemList> allTotems = null;
	[SerializeField] private int defaultSortOrder = 0;

	private List<string> totemIds = new List<string>();
	private int animationCount;
	
	private void Awake()
	{
		for(int i = 0; i< allTotems.Count; ++i)
		{
			for(int j = 0; j<allTotems[i].totems.Count; ++j)
			{
				// Pads ids with one empty entry per slot, so ids[i] is a valid index when slots
				// are filled and scanned.
				allTotems[i].ids.Add(string.Empty);
			}
			allTotems[i].mask.SetActive(false);
		}
	}

	private void OnEnable()
	{
		EventManager.Cloud.ServerInventoryUpdated += HandleServerInventoryUpdated;
		EventManager.Game.MapReady += HandleGameLoaded;
		// The map may already be ready when the manager is enabled, in which case MapReady has
		// already fired.
		if(MapController.IsReady())
		{
			HandleGameLoaded();
		}
	}

	void HandleGameLoaded()
	{
		EventManager.Game.MapReady -= HandleGameLoaded;
		HandleServerInventoryUpdated();
	}


	private void OnDisable()
	{
		EventManager.Game.MapReady -= HandleGameLoaded;
		EventManager.Cloud.ServerInventoryUpdated -= HandleServerInventoryUpdated;
	}
	
	private void HandleServerInventoryUpdated()
	{
		totemIds = GameSave.Totems;
		List<string> addedIds = new List<string>();

		var itemList = new List<string>();

		for(var i = 0; i<GameSave.ServerInventory.Count; ++i)
		{
			if(GameSave.ServerInventory[i].ItemId.StartsWith("Totem"))
			{
				// A totem with no remaining uses counts once. One with uses counts once per use,
				// so Totem3 with 3 uses adds three entries.
				if(GameSave.ServerInventory[i].RemainingUses < 1)
				{
					itemList.Add(GameSave.ServerInventory[i].ItemId);
				}
				else
				{
					for(int j = 0; j < GameSave.ServerInventory[i].RemainingUses; ++j)
					{
						itemList.Add(GameSave.ServerInventory[i].ItemId);
					}
				}
			}
		}


		for(var i = 0; i<totemIds.Count; ++i)
		{
			// Remove takes out one matching entry per saved id. With two saved Totem3 entries and
			// three in the inventory, one Totem3 remains and counts as new.
			itemList.Remove(totemIds[i]);
		}

		for(var i = 0; i<itemList.Count; ++i)
		{
			totemIds.Add(itemList[i]);
			addedIds.Add(itemList[i]);
		}
		
		if(itemList.Count > 0)
		{
			GameSave.Totems = totemIds;
			EventManager.Game.OnNewTotemAdded();
		}

		for(var i = 0; i<itemList.Count; ++i)
		{
			var paramz = new Dictionary<string, object>();
			// Only Totem5 has an effect here. It raises the village size update and reports the
			// new maximum.
			switch(itemList[i])
			{
			case "Totem1":
				break;
			case "Totem2":
				break;
			case "Totem3":
				break;
			case "Totem4":
				break;
			case "Totem5":
				EventManager.Game.OnVillagersMaxUpdated();
				paramz.Add("value", VillagerManager.instance.MaxVillageSize());
				paramz.Add("source", "Totem5");
				AnalyticSystem.ReportEvent("VVO2.VILLAGE.INCREASE_POPULATION_MAX", paramz);
				break;
			}

		}

		UpdateTotemDisplay();
		
		// Each added id is removed when it is found, so a new id starts at most one row's
		// animation, even if another row shows the same id.
		for(int i = allTotems.Count-1; i >= 0; --i)
		{
			bool updated = false;
			for(int j= allTotems[i].totems.Count-1; j >= 0; --j)
			{
				string val = allTotems[i].ids[j];
				if( addedIds.Contains(val) )
				{
					updated = true;
					addedIds.Remove(val);
				}
			}
			
			if(updated)
			{
				StartCoroutine(TotemAnimation(allTotems[i]));
			}
		}
	}
	
	private void UpdateTotemDisplay()
	{
		var validIds = new List<string>(totemIds);
		int index = 0;
		int max = 0;
		for( int j = 0; j < allTotems.Count; j++)
		{
			// Rows fill in order from the end of the id list, newest first. With two rows of 3
			// slots and ids [a,b,c,d], row 0 shows d,c,b and row 1 shows a with slots 1 and 2
			// hidden.
			max = Mathf.Min(allTotems[j].totems.Count, validIds.Count);
			index = validIds.Count - 1;
			for(var k = max; k<allTotems[j].totems.Count; ++k)
			{
				allTotems[j].totems[k].gameObject.SetActive(false);
			}
			
			for( int i = 0; i < max; i++ )
			{
				allTotems[j].totems[i].gameObject.SetActive(true);
				allTotems[j].totems[i].sprite = GetSpriteFromTotemID(validIds[index] );
				allTotems[j].ids[i] = validIds[index];
				validIds.RemoveAt(index--);
			}
		}
	}

	private Sprite GetSpriteFromTotemID( string id )
	{
		Sprite sprite = AssetLoader.GetSprite( "Totems-" + id, this );
		if( sprite == null ) {
			DebugTool.LogError( "totem sprite not found for id " + id );
		}

		return sprite;
	}
	
	private IEnumerator TotemAnimation(TotemList totems)
	{
		animationCount++;
		totems.mask.SetActive(true);
		Vector3 oriPos = totems.holder.localPosition;
		// The holder first drops by a fixed offset and then rises back to oriPos over the
		// animation.
		Vector3 destPos = oriPos+new Vector3(0,-23.7f,0);
		Vector3 rand = RandomController.GetVec2(2,-2);
		totems.holder.localPosition = destPos;
		// Animations started later in the same pass see a count above 1. They skip the camera move
		// and shake at once.
		if(animationCount == 1)
		{
			//this is the first totem to be updated or added so hijack the cameracontroller to focus on the totems
			VillagerSelectionAndReportController.SelectedVillager = null;
			CameraController.instance.SetCameraLock(true);
			CameraController.instance.SetTarget(new Vector3(1796,2021));
		
			// Waits until the camera reaches the target within the given range before the rocks
			// topple.
			while(CameraController.instance.TargetActive(32))
			{
				yield return null;
			}
			
			
		}
		CameraController.instance.CameraShakeRolloff(8,0.8f);
		
		EffectsController.Spawn("RockTopple",totems.mask.transform.position);
		
		float startAnim = Time.time;
		float p = 0;
		while(p < 1)
		{
			// Takes 2 seconds. At 1 second p is 0.5, the holder is halfway up and the jitter is
			// half size. The last frame can pass 1, so the position is set exactly afterwards.
			p = (Time.time-startAnim)/2f;
			rand = RandomController.GetVec2(2,-2)*(1-p);
			totems.holder.localPosition = Vector3.Lerp(destPos,oriPos,p)+rand;
			yield return null;
		}
		totems.holder.localPosition = oriPos;
		totems.mask.SetActive(false);
		animationCount--;
		
		if(animationCount == 0)
		{
			// The camera is released only when no totem animation is still running.
			CameraController.instance.SetCameraLock(false);
		}
	}
	
}
