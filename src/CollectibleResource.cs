/*
 * A gatherable object that a villager collects over repeated AdvanceState calls. The first call
 * only marks it as being interacted with. A later call, while a villager is still interacting,
 * grants a random amount of the recharge item, provided a fixed craft hut exists. On the first
 * find of this Identifier, when no menu is open, it sets the NR_ flag and shows the discovery menu
 * instead of being removed. Aborts, later finds and failed checks go through DestroySelf, which
 * subclasses can override to keep the object in the world.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectibleResource : InteractiveObject
{
	public override string ObjectType => "CollectibleResource";

	public override string ObserveMessage
	{
		get
		{
			// Falls back to the generic key when there are no properties, no custom text, or the
			// player already owns the recharge item.
			if (properties == null || string.IsNullOrEmpty(properties.observeString) || GameSave.InventoryItems.HasObjectKey(properties.rechargeItem))
			{
				return "observeMessage";
			}
			return properties.observeString;
		}
	}

	protected bool objectInteracting, objectPresenting;

	[SerializeField] private string CollectedSpriteId = string.Empty;

	public override bool Highlight()
	{
		return false;
	}

	protected virtual void DestroySelf(bool forced = false)
	{
		Object.Destroy(base.gameObject);
	}

	public override void InteractionAborted(InteractiveObject other)
	{
		// While the discovery menu is presenting, an abort is ignored so the object stays for the
		// menu.
		if (!objectPresenting)
		{
			objectInteracting = false;
			DestroySelf();
		}
	}

	protected virtual void OnCollected(int count)
	{
	}

	public override bool AdvanceState(Villager source)
	{
		// Once presenting, further calls are accepted but do nothing.
		if (objectPresenting)
		{
			return true;
		}
		// The first call only claims the object; the reward comes on a later call while a villager
		// is still interacting.
		if (!objectInteracting)
		{
			objectInteracting = true;
		}
		else if (VillagerInteractingCount > 0)
		{
			CraftHut craftHut = Island.instance.GetTargetType<CraftHut>();
			// Without a repaired craft hut the gather fails: the villager reacts, a failed
			// crafting attempt is reported, and the object is force-destroyed.
			if (craftHut == null || !craftHut.IsFixed())
			{
				Villager villager = VillagerInteractingWith();
				villager.ShowBubble("confused", 4.5f);
				villager.SetCurrentThought("eNoCraftHut", villager.Identifier);
				villager.SetIdlePlan("shake_head", true);
				source.SendAttemptSkillEvent("crafting", status: false, "eNoCraftHut", Identifier.ToLower());
				DestroySelf(forced: true);
				return true;
			}
			// The amount is rechargeAmount plus a random extra bounded by rechargeAmountRand + 1,
			// and OnCollected sees it before the item is added to the save.
			int amount = properties.rechargeAmount + RandomController.GetInt(properties.rechargeAmountRand + 1);
			OnCollected(amount);
			GameSave.GainItem(properties.rechargeItem, properties.rechargeItemType, amount);
			CollectiblesManager.ItemAcquired(properties.rechargeItem);
			AnalyticSystem.ReportEvent("VVO2.GATHERING.RESOURCE_GATHERED", new Dictionary<string, object>
			{
				{ "itemID", properties.rechargeItem },
				{ "villagerStatus", (source == null) ? "null" : source.GetAnalyticStatus() }
			});
			// One-time check: once every item that any object property recharges as a "resource"
			// is in the inventory, which now includes the item just gained, AllResources is set
			// and reported once.
			if (!GameSave.HasTriggeredOnce("AllResources"))
			{
				bool missingResource = false;
				List<string> resourceKeys = new List<string>();
				List<string> inventoryKeys = new List<string>();
				for (int i = 0; i < GameSave.InventoryItems.Count; i++)
				{
					inventoryKeys.Add(GameSave.InventoryItems[i].id);
				}
				for (int j = 0; j < DataStorage.ObjectProperties.Count; j++)
				{
					if (DataStorage.ObjectProperties[j].rechargeItemType == "resource")
					{
						resourceKeys.Add(DataStorage.ObjectProperties[j].rechargeItem);
					}
				}
				for (int k = 0; k < resourceKeys.Count; k++)
				{
					if (!inventoryKeys.Contains(resourceKeys[k]))
					{
						missingResource = true;
						break;
					}
				}
				if (!missingResource)
				{
					GameSave.TriggerOnce("AllResources");
					AnalyticSystem.ReportEvent("VVO2.GATHERING.ALL_RESOURCES_GATHERED");
				}
			}
			// This is read before the NR_ flag is set below, so by default it is false only on the
			// first find of this Identifier.
			if (Collected())
			{
				DestroySelf();
			}
			else
			{
				if (mySprite != null)
				{
					mySprite.enabled = true;
				}
				// If another menu is open the discovery menu is skipped, and NR_ stays unset so the
				// next find shows it.
				if (!MenuController.IsShowing())
				{
					GameSave.TriggerOnce("NR_" + Identifier);
					NewCraftingElementMenu.ShowResource(base.gameObject, Identifier, CollectedSpriteId);
					objectPresenting = true;
				}
				else
				{
					DestroySelf();
				}
			}
		}
		return true;
	}

	public override bool InteractWithObject(Vector3 source, InteractiveObject other, bool userInteraction)
	{
		if (other.ObjectType == "Villager")
		{
			Villager villager = other as Villager;
			CraftHut craftHut = Island.instance.GetTargetType<CraftHut>();
			// Villagers are refused while no fixed craft hut exists; only a user-driven attempt
			// logs the requirement failure, and other objects go straight to the base check.
			if (craftHut == null || !craftHut.IsFixed())
			{
				villager.SetCurrentThought("eNoCraftHut", villager.Identifier);
				villager.ShowBubble("confused", 4.5f);
				if (userInteraction)
				{
					villager.SendRequirementFailEvent(Identifier + "-plan", "noPlans");
				}
				return false;
			}
		}
		return base.InteractWithObject(source, other, userInteraction);
	}

	/// <summary>
	/// By default, collected means the discovery flag for this Identifier has been set.
	/// </summary>
	protected virtual bool Collected()
	{
		return GameSave.HasTriggeredOnce("NR_" + Identifier);
	}
}
