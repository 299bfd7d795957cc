/*
 * Checks the game definitions held by DataStorage: a loading start loads them exactly once, and
 * ids that one kind of definition refers to resolve in another kind (crafting pages and
 * combinations, object properties, daily reward pools, collectibles, tutorials). A lookup must not
 * hand out the stored definition for editing. The second test checks that a collectible's first
 * find opens its menu, and that a repeat find does not.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class DefinitionsTests : GameTest
{
	[Fact]
	public void LoadingStartLoadsTheDefinitionsOnceAndTheirIdsResolveAcrossKinds()
	{
		int loadedEvents = 0;
		EventManager.VoidDelegate countLoaded = () => loadedEvents++;
		// The static event would outlive the test, so the finally block removes the counter
		// whatever fails.
		EventManager.Load.DefinitionLoaded += countLoaded;
		try
		{
			// Adding the component makes DataStorage exist, but nothing is loaded until loading
			// starts.
			new GameObject("Definitions", typeof(DataStorage));
			Assert.True(DataStorage.Exists());
			Assert.False(DataStorage.Loaded);

			EventManager.Game.OnLoadingControlStarted();
			// Raising the start a second time must not load again, so the count stays at 1.
			EventManager.Game.OnLoadingControlStarted();

			Assert.Equal(1, loadedEvents);
			Assert.True(DataStorage.Loaded);
			Assert.Equal(500, DataStorage.MainControl.CurrenciesMaximum["FD"]);

			Assert.True(DataStorage.CraftingPages.Count >= 2);
			foreach (CraftingPage page in DataStorage.CraftingPages)
			{
				foreach (string id in page.items)
				{
					// Each page item id must map to the item with that same id.
					Assert.Equal(id, DataStorage.GetCraftingItem(id).id);
				}
			}
			CraftingCombinationDefinition oil = DataStorage.GetCraftingFromCombination("oil_resource");
			Assert.Equal(2, oil.items.Count);
			Assert.All(oil.items, id => Assert.NotNull(DataStorage.GetCraftingItem(id)));
			// A combination lookup returns null for an id that has no combination.
			Assert.Null(DataStorage.GetCraftingFromCombination("water_resource"));

			foreach (ObjectPropertiesDefinition properties in DataStorage.ObjectProperties)
			{
				if (properties.rechargeItemType == "resource")
				{
					Assert.NotNull(DataStorage.GetCraftingItem(properties.rechargeItem));
				}
			}
			ObjectPropertiesDefinition vine = DataStorage.GetObjectProperties("vineSource");
			vine.rechargeTime = 86400f;
			// Changing the object a lookup returned must not change what the next lookup gives.
			Assert.NotEqual(86400f, DataStorage.GetObjectProperties("vineSource").rechargeTime);

			DailyRewardsRewardPoolDefinition week1 = DataStorage.DailyRewards.GetRewardPool("wheelspin_week1");
			Assert.Equal(8, week1.items.Count);
			foreach (DailyRewardsRewardPoolItemDefinition slice in week1.items)
			{
				// Slices other than FD, TP and LS name another reward pool, whose items must all
				// be crafting items.
				if (slice.id != "FD" && slice.id != "TP" && slice.id != "LS")
				{
					Assert.All(DataStorage.DailyRewards.GetRewardPool(slice.id).items, item => Assert.NotNull(DataStorage.GetCraftingItem(item.id)));
				}
			}
			Assert.Null(DataStorage.DailyRewards.GetRewardPool("wheelspin_week9"));
			Assert.Equal(20, DataStorage.DailyRewards.GetNumDays());
			List<DailyRewardsMultiplierDefinition> multipliers = DataStorage.DailyRewards.Multipliers;
			for (int i = 1; i < multipliers.Count; i++)
			{
				// Multiplier days must rise strictly from one entry to the next.
				Assert.True(multipliers[i].day > multipliers[i - 1].day);
			}

			foreach (CollectibleCollectionDefinition collection in DataStorage.CollectibleCollections)
			{
				Assert.All(collection.items, id => Assert.Contains(DataStorage.CollectibleItems, x => x.id == id));
			}
			Assert.Equal("trigger", DataStorage.GetTutorial("CraftHutIntro").triggerType);
			Assert.Null(DataStorage.GetTutorial("NoSuchTutorial"));
		}
		finally
		{
			EventManager.Load.DefinitionLoaded -= countLoaded;
		}
	}

	[Fact]
	public void ACollectibleFoundForTheFirstTimeIsShownOnce()
	{
		StartGame();
		// Passing true finds the menu while it is still inactive.
		NewCollectibleMenu menu = GameObject.Find("CanvasRoot").GetComponentInChildren<NewCollectibleMenu>(true);
		string id = DataStorage.CollectibleItems[0].id;

		// An id that is not a collectible leaves the menu hidden.
		CollectiblesManager.ItemAcquired("water_resource");
		Assert.False(menu.gameObject.activeSelf);
		CollectiblesManager.ItemAcquired(id);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("Collectible_" + id, menu.transform.Find("m_itemName").GetComponent<UnityEngine.UI.Text>().text);

		menu.Hide();
		CollectiblesManager.ItemAcquired(id);
		// After the menu is hidden, finding the same collectible again does not reopen it.
		Assert.False(menu.gameObject.activeSelf);
	}
}
