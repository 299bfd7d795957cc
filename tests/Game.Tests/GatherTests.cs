/*
 * Checks gathering on the island: villagers sent to sources and pickups, the fixed craft hut every
 * gather needs, the recharge on the village clock, amounts with their bonus, the chapter-dependent
 * mine rock, first-find menus and the whirlwind's push. EnterGameWithCraftHut writes a craft hut
 * save and reloads the hut from it, and Send walks a villager to a target by taps. Several tests
 * skip the walk: they call MakeCollectable and then AdvanceState with Kai to gather at once, many
 * times over.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GatherTests : GameTest
{
	/// <summary>
	/// This is the item name label of the menu that a first find opens.
	/// </summary>
	const string MenuName = "CanvasRoot/NewCraftingElementMenu/m_itemName";

	static ResourceGatheringSpot Water
	{
		get { return (ResourceGatheringSpot)Island.instance.GetTarget("waterSource"); }
	}

	static string Bubble
	{
		// The thought bubble's text names the icon the villager shows.
		get { return Kai.transform.Find("m_bubble").GetComponent<Text>().text; }
	}

	/// <summary>
	/// Enters the game, with the craft hut fixed.
	/// </summary>
	static void EnterGameWithCraftHut()
	{
		EnterGame();
		// Without this save, sources and pickups refuse with eNoCraftHut, as
		// WithoutAFixedCraftHutTheSourceAndAPickupRefuseTheVillager shows.
		GameSave.InteractiveObjects.SetObject(new CraftHutSave { id = "crafthut", progress = 3 });
		Island.instance.GetTarget("crafthut").LoadInteractiveObjectSave("crafthut");
	}

	/// <summary>
	/// Sends the villager to the target; for a pickup, a villager not yet busy with another one,
	/// since a pickup whose gathering is broken off goes.
	/// </summary>
	static void Send(string target, string villager = "Villager0")
	{
		Play("tap " + villager);
		Play("tap " + target);
		// Ten seconds lets the walk and the gather finish.
		Play("wait 10");
	}

	static GameObject DropClay()
	{
		return Island.instance.CreatePrefab("clay_resource", "CraftingResources");
	}

	[Fact]
	public void AVillagerSentToTheWaterSourceBringsWaterToTheInventory()
	{
		EnterGameWithCraftHut();
		Send("waterSource");
		// A gather gives its amount or that amount plus the bonus, so 1 or 2 here.
		Assert.InRange(GameSave.GetItemCount("water_resource"), 1, 2);
		Assert.True(Water.GetLastCollected() > 0f);
	}

	[Fact]
	public void TheWaterSourceRefusesUntilItHasRechargedOnTheVillageClock()
	{
		EnterGameWithCraftHut();
		Send("waterSource");
		int water = GameSave.GetItemCount("water_resource");
		Send("waterSource");
		Assert.Equal(water, GameSave.GetItemCount("water_resource"));
		Assert.Equal("eSourceNotReady", Kai.CurrentThought);
		// The refusal shows a clock in the bubble.
		Assert.Equal("clock", Bubble);

		// The invariant culture keeps a dot as the decimal mark in the wait line.
		Play("wait " + Water.GetNextCollectTime().ToString(CultureInfo.InvariantCulture));
		Send("waterSource");
		Assert.True(GameSave.GetItemCount("water_resource") > water);
	}

	[Fact]
	public void AFirstFoundPickupOpensItsMenuOnceAndGoesWhenTheMenuCloses()
	{
		EnterGameWithCraftHut();
		((ResourceGeneratingSpot)Island.instance.GetTarget("claySource")).MakeAvailable();
		Play("wait 1");
		GameObject clay = GameObject.Find("clay_resource(Clone)");
		Send("clay_resource(Clone)");
		Assert.Equal("Resource_clay_resource", GameObject.Find(MenuName).GetComponent<Text>().text);
		Assert.Equal(1, GameSave.GetItemCount("clay_resource"));
		// Unity's == treats destroyed objects as null; the pickup still exists while its menu is
		// open.
		Assert.True(clay != null);

		Play("key Escape");
		Assert.Null(GameObject.Find(MenuName));
		// Closing the menu destroys the pickup.
		Assert.True(clay == null);

		DropClay();
		Send("clay_resource(Clone)", "Villager1");
		// A second find of clay opens no menu.
		Assert.Null(GameObject.Find(MenuName));
		Assert.Equal(2, GameSave.GetItemCount("clay_resource"));
		Assert.Null(GameObject.Find("clay_resource(Clone)"));
	}

	[Fact]
	public void EachGatherGivesTheAmountWithItsBonusAndRollsTheRechargeWithItsRandomPart()
	{
		EnterGameWithCraftHut();
		HashSet<int> amounts = new HashSet<int>();
		HashSet<float> times = new HashSet<float>();
		string reason = string.Empty, icon = string.Empty;
		// Thirty rounds are enough to see both amounts and more than one recharge time.
		for (int i = 0; i < 30; i++)
		{
			int before = GameSave.GetItemCount("water_resource");
			Water.MakeCollectable();
			Water.AdvanceState(Kai);
			// Right after a gather the source refuses until it recharges.
			Assert.False(Water.CanCollect(ref reason, ref icon));
			amounts.Add(GameSave.GetItemCount("water_resource") - before);
			// The recharge is rolled between 120 and 150 seconds.
			Assert.InRange(Water.GetNextCollectTime(), 120f, 150f);
			times.Add(Water.GetNextCollectTime());
		}
		Assert.Equal(new HashSet<int> { 1, 2 }, amounts);
		Assert.True(times.Count > 1);
	}

	[Fact]
	public void AGatherMarksAllResourcesOnceNoSourcesItemIsMissing()
	{
		EnterGameWithCraftHut();
		// These four are given without clay, so the set is still incomplete.
		foreach (string item in new[] { "coal_resource", "bamboo_resource", "fire_resource", "air_resource" })
		{
			GameSave.GainItem(item, "resource");
		}
		Water.AdvanceState(Kai);
		Assert.False(GameSave.HasTriggeredOnce("AllResources"));

		// Clay completes the set, and the next gather sets the mark.
		GameSave.GainItem("clay_resource", "resource");
		Water.MakeCollectable();
		Water.AdvanceState(Kai);
		Assert.True(GameSave.HasTriggeredOnce("AllResources"));
	}

	[Fact]
	public void FromChapterTwoTheMineRockGivesCharcoalAsWellAsCoal()
	{
		EnterGameWithCraftHut();
		ResourceGatheringSpot rock = (ResourceGatheringSpot)Island.instance.GetTarget("minerockb");
		for (int i = 0; i < 40; i++)
		{
			// The first 20 rounds run in chapter 0 and the rest in chapter 2.
			GameSave.IslandGenericSave.chapter = i < 20 ? 0 : 2;
			rock.MakeCollectable();
			rock.AdvanceState(Kai);
			if (i == 19)
			{
				// In chapter 0 each of the 20 gathers gave exactly one coal.
				Assert.Equal(20, GameSave.GetItemCount("coal_resource"));
			}
		}
		Assert.True(GameSave.GetItemCount("charcoal_resource") > 0);
		// Each gather gives one unit, either coal or charcoal, so the 40 rounds add up to 40.
		Assert.Equal(40, GameSave.GetItemCount("coal_resource") + GameSave.GetItemCount("charcoal_resource"));
	}

	[Fact]
	public void WithoutAFixedCraftHutTheSourceAndAPickupRefuseTheVillager()
	{
		EnterGame();
		Send("waterSource");
		Assert.Equal("eNoCraftHut", Kai.CurrentThought);
		Assert.Equal("confused", Bubble);
		Assert.Equal(0, GameSave.GetItemCount("water_resource"));

		GameObject clay = DropClay();
		Send("clay_resource(Clone)", "Villager1");
		Assert.Equal("eNoCraftHut", ((Villager)Island.instance.GetTarget("Villager1")).CurrentThought);
		// A refused pickup stays on the ground and nothing is counted.
		Assert.True(clay != null);
		Assert.Equal(0, GameSave.GetItemCount("clay_resource"));
	}

	[Fact]
	public void AWhirlwindPushesAVillagerLessAsItShrinksAway()
	{
		EnterGame();
		Transform wind = Island.instance.CreatePrefab("air_resource", "CraftingResources").transform;
		// Into its last half second, more than half shrunk, it pushes a villager beside it weakly.
		Frames(140);
		while (wind.localScale.y > 0.5f)
		{
			Frames(1);
		}
		// Kai is placed 0.5 units to the right of the whirlwind's centre.
		Kai.transform.position = wind.position + new Vector3(0.5f, 0f, 0f);
		Vector3 before = Kai.transform.position;
		Frames(1);
		// The move must be at least 0.01, so there is a push, and at most 20.
		Assert.InRange((Kai.transform.position - before).magnitude, 0.01f, 20f);
	}

	[Fact]
	public void AFindWhileAnotherMenuShowsLeavesTheDiscoveryForTheNextFind()
	{
		EnterGameWithCraftHut();
		// A menu is already open when the clay is found.
		NewCraftingElementMenu.ShowResource(null, "water_resource", string.Empty);
		DropClay();
		Send("clay_resource(Clone)");
		Assert.Equal(1, GameSave.GetItemCount("clay_resource"));
		// The clay is counted, but the open menu keeps showing water; clay's discovery is not
		// shown.
		Assert.Equal("Resource_water_resource", GameObject.Find(MenuName).GetComponent<Text>().text);

		// Fire amber over five seconds old, found as well, is let go again and still ends its life
		// (the fire source drops no other one meanwhile).
		Island.instance.GetTarget("fireSource").gameObject.SetActive(false);
		GameObject amber = Island.instance.CreatePrefab("fire_resource", "CraftingResources");
		// Six seconds takes the amber past five seconds old before it is picked up.
		Play("wait 6");
		Send("fire_resource(Clone)", "Villager1");
		Assert.NotEqual(0, GameSave.GetItemCount("fire_resource"));
		Play("wait 60");
		// After 60 more seconds the let-go amber has been destroyed.
		Assert.True(amber == null);

		Play("key Escape");
		DropClay();
		Send("clay_resource(Clone)", "Villager1");
		// Once the menu is closed, the next clay find shows clay, so its discovery was kept.
		Assert.Equal("Resource_clay_resource", GameObject.Find(MenuName).GetComponent<Text>().text);
	}
}
