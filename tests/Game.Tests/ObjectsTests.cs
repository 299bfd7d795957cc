/*
 * Checks the island's interactive objects: the breeding hut, the chief cloak, a pickup carried,
 * dropped and given, the removal of event handlers when a pickup is destroyed, the mushroom spawn
 * cycle, totems raised from the server inventory, the chapter two fire, refusals, the research
 * table's sprite and the volcano's sounds. Get casts an island target to its type, and Send taps a
 * villager and then a target and waits the given seconds. FixBreedingHut writes a fixed save for
 * the breeding hut and reloads it.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ObjectsTests : GameTest
{
	static T Get<T>(string id) where T : InteractiveObject
	{
		return (T)Island.instance.GetTarget(id);
	}

	static Villager Lani
	{
		get { return Get<Villager>("Villager1"); }
	}

	/// <summary>
	/// The player taps the villager, then the object it goes to.
	/// </summary>
	static void Send(string villager, string target, float seconds)
	{
		Play("tap " + villager);
		Play("tap " + target);
		Play("wait " + seconds);
	}

	static void FixBreedingHut()
	{
		GameSave.InteractiveObjects.SetObject(new BreedingHutSave { id = "breedinghut", progress = 4 });
		Get<BreedingHut>("breedinghut").LoadInteractiveObjectSave("breedinghut");
	}

	[Fact]
	public void TwoVillagersInTheFixedBreedingHutMakeABabyWhenThePregnancyIsOver()
	{
		EnterGame();
		FixBreedingHut();
		// Lani is made a game year older so the breeding hut lets her in.
		Lani.Data.birthDay = Lani.Data.birthDay.AddSeconds(-GameSettings.gameYearToRealSeconds);
		Play("tap Villager1");
		Play("tap breedinghut");
		// Lani is sent first and Kai joins her.
		Send("Villager0", "breedinghut", 4);

		Assert.True(Lani.IsPregnant());
		Assert.Equal("Palani", Lani.Data.fatherLastName);
		// Moving the start back by the whole pregnancy makes the birth due.
		Lani.Data.impregnated = Lani.Data.impregnated.AddSeconds(-GameSettings.pregnancyYears * GameSettings.gameYearToRealSeconds);
		Play("wait 2");
		Assert.False(Lani.IsPregnant());
		Assert.Equal(3, VillagerManager.instance.VillagersCount());
		// The baby is third in the list, at index 2.
		Assert.Equal(0, VillagerManager.instance.villagers[2].Age());
	}

	[Fact]
	public void TheFirstVillagerToWearTheCloakIsTheOnlyChief()
	{
		EnterGame();
		Send("Villager0", "chiefcloak", 12);
		Assert.True(Kai.Data.chief);
		// The cloak is hidden once it is worn.
		Assert.False(Get<ChiefCloak>("chiefcloak").gameObject.activeSelf);

		RestartGame();
		Play("tap GotoGame");
		Assert.False(Get<ChiefCloak>("chiefcloak").gameObject.activeSelf);
		// After the restart only one saved villager is chief.
		Assert.Single(GameSave.Villagers.GetObjects(), v => v.chief);
	}

	[Fact]
	public void APickupDroppedReappearsWhereItFellAndOnceGivenIsGoneForGood()
	{
		EnterGame();
		PickupObject shell = Get<PickupObject>("shell");
		Play("tap Villager0");
		Play("tap shell");
		// Kai, sent first, gets the shell; Lani gets nothing.
		Send("Villager1", "shell", 14);
		// While carried, the shell is hidden rather than destroyed.
		Assert.False(shell.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal(new[] { "shell" }, Kai.GetCarryingObjectIds());
		Assert.Empty(Lani.GetCarryingObjectIds());

		Play("tap Villager0");
		// Tapping Input with Kai selected drops the shell where Kai stands.
		Play("tap Input");
		Assert.True(shell.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal((Vector2)Kai.transform.position, (Vector2)shell.transform.position);
		Assert.Empty(Kai.GetCarryingObjectIds());

		Send("Villager0", "shell", 4);
		Send("Villager0", "breedinghut", 12);
		// Giving the shell at the breeding hut destroys it, and it does not come back after the
		// restart.
		Assert.True(shell == null);
		RestartGame();
		Play("tap GotoGame");
		Assert.Null(GameObject.Find("shell"));
	}

	[Fact]
	public void APickupDestroyedWhileCarriedNoLongerListensForItsGiveOrDrop()
	{
		EnterGame();
		PickupObject shell = Get<PickupObject>("shell");
		Send("Villager0", "shell", 14);
		Assert.Equal(new[] { "shell" }, Kai.GetCarryingObjectIds());
		UnityEngine.Object.Destroy(shell.gameObject);
		Frames(1);
		foreach (string name in new[] { "ObjectDropped", "ObjectGiven" })
		{
			// The private static delegate fields are read by reflection; a null field means no
			// handlers.
			Delegate handlers = (Delegate)typeof(EventManager.Game).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			// ReferenceEquals compares the raw reference, so it still matches the destroyed shell.
			Assert.DoesNotContain(handlers == null ? new Delegate[0] : handlers.GetInvocationList(), d => ReferenceEquals(d.Target, shell));
		}
	}

	[Fact]
	public void AMushroomSpawnsInItsBoxAndAVillagerPicksItUntilTheDropStartsTheWaitAgain()
	{
		EnterGame();
		MushroomController controller = UnityEngine.Object.FindObjectOfType<MushroomController>();
		// The spawn time is set to now, so the next frames spawn a mushroom.
		controller.mushroomSpawnTimer = DateTime.Now;
		Play("wait 0.5");
		MushroomObject mushroom = controller.mushroom;
		Assert.True(mushroom.gameObject.activeSelf);
		Assert.InRange(mushroom.transform.position.x, 0f - 64f, 64f);
		// The mushroom is placed in a box: x from -64 to 64 and y from 568 to 632.
		Assert.InRange(mushroom.transform.position.y, 600f - 32f, 632f);

		// Unpicked until its time is up, it goes, and the next one waits its delay.
		controller.mushroomTimer = DateTime.Now;
		Play("wait 0.5");
		Assert.False(mushroom.gameObject.activeSelf);
		// After the despawn, the next spawn is at least 2 seconds away.
		Assert.True(controller.mushroomSpawnTimer > DateTime.Now.AddSeconds(2));
		controller.mushroomSpawnTimer = DateTime.Now;
		Play("wait 0.5");
		Assert.True(mushroom.gameObject.activeSelf);

		Send("Villager0", "mushroom", 20);
		Assert.False(mushroom.gameObject.activeSelf);
		Assert.Equal(new[] { "mushrooms" }, Kai.GetCarryingObjectIds());
		controller.mushroomSpawnTimer = DateTime.Now;
		Play("wait 0.5");
		// No new mushroom spawns while Kai carries one, even when the spawn time is due.
		Assert.False(mushroom.gameObject.activeSelf);

		Play("tap Input");
		// Dropping the mushroom starts the spawn wait again.
		Assert.True(controller.mushroomSpawnTimer > DateTime.Now.AddSeconds(2));
	}

	[Fact]
	public void ANewTotemOfTheServerInventoryIsSavedAndRaised()
	{
		EnterGame();
		GameSave.ServerInventory.Add(new ServerInventoryItem { ItemId = "Totem5", RemainingUses = 1 });
		EventManager.Cloud.OnServerInventoryUpdated();
		Transform totems = UnityEngine.Object.FindObjectOfType<TotemManager>().transform;
		Transform holder = totems.Find("Holder");
		// The mask shows while a new totem is being raised.
		GameObject mask = totems.Find("Mask").gameObject;
		Assert.Equal(new[] { "Totem5" }, GameSave.Totems);
		Assert.Equal("Totems-Totem5", holder.Find("Totem0").GetComponent<SpriteRenderer>().sprite.name);
		Assert.False(holder.Find("Totem1").gameObject.activeSelf);
		Assert.True(mask.activeSelf);

		Play("wait 4");
		Assert.False(mask.activeSelf);
		Assert.Equal(Vector3.zero, holder.localPosition);
		EventManager.Cloud.OnServerInventoryUpdated();
		// A repeat update does not add the same totem again.
		Assert.Single(GameSave.Totems);

		// With more totems than the row has places, the row shows the newest.
		foreach (string id in new[] { "Totem1", "Totem2", "Totem3" })
		{
			GameSave.ServerInventory.Add(new ServerInventoryItem { ItemId = id, RemainingUses = 1 });
		}
		EventManager.Cloud.OnServerInventoryUpdated();
		// Totem0 holds the newest totem, and the places behind it run back to older ones.
		Assert.Equal("Totems-Totem3", holder.Find("Totem0").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Equal("Totems-Totem1", holder.Find("Totem2").GetComponent<SpriteRenderer>().sprite.name);
	}

	[Fact]
	public void TheChapterTwoFireHalvesAHutsProgressAndOnlyWaterIsLetInUntilItIsOut()
	{
		EnterGame();
		RepairableHut hut = Get<RepairableHut>("grasshut");
		GameSave.InteractiveObjects.SetObject(new BreedingHutSave { id = "grasshut", progress = 3 });
		hut.LoadInteractiveObjectSave("grasshut");
		GameSave.IslandGenericSave.chapter = 2;
		hut.OnVillagePrep(true);
		Assert.True(hut.IsOnFire());
		Assert.Equal(1, hut.GetProgress());
		string failure;
		Assert.False(hut.MeetsRequirement(Kai, out failure));
		Assert.Equal("hutOnFire", failure);

		Kai.SetCarrying("water", true, false, "water_resource");
		// Kai carries water, so the burning hut lets him in.
		Kai.SetCurrentObject(hut, true, false, false, true, true);
		Play("wait 12");
		Assert.False(hut.IsOnFire());
		// Putting the fire out adds one step of progress: 1 gives 2.
		Assert.Equal(2, hut.GetProgress());
		hut.OnVillagePrep(true);
		// Another prep does not light the hut again.
		Assert.False(hut.IsOnFire());
	}

	[Fact]
	public void TheBreedingHutAndTheRootRefuseWhoMayNotUseThem()
	{
		EnterGame();
		Send("Villager1", "breedinghut", 1);
		Assert.Equal("eSayTooYoung", Lani.CurrentThought);
		// The refusal leaves the hut's progress unchanged.
		Assert.Equal(0, Get<BreedingHut>("breedinghut").GetProgress());

		string failure;
		Assert.False(Get<AppleTreeRoot>("appletreeroot").MeetsRequirement(Kai, out failure));
		// The root refuses Kai because he has no tool.
		Assert.Equal("noTool", failure);
		FixBreedingHut();
		BreedingHut hut = Get<BreedingHut>("breedinghut");
		Assert.True(hut.MeetsRequirement(Kai, out failure));
		Kai.SetCarrying("water", true, false, "water_resource");
		Assert.False(hut.MeetsRequirement(Kai, out failure));
		// Carrying water fills Kai's hands, so the fixed hut refuses him.
		Assert.Equal("handsFull", failure);
		Lani.Data.isPregnant = true;
		Lani.Data.birthDay = Lani.Data.birthDay.AddSeconds(-GameSettings.gameYearToRealSeconds);
		// A pregnant villager old enough for the hut is still refused.
		Assert.False(hut.MeetsRequirement(Lani, out failure));
		Assert.Equal("pregnant", failure);
	}

	[Fact]
	public void TheResearchTableShowsTheResearchLevelAsItIsRaised()
	{
		EnterGame();
		ResearchTable table = Get<ResearchTable>("researchtable");
		Assert.Equal("ResearchArea-ResearchTable_level1", table.mySprite.sprite.name);
		GameSave.GetResearchState().research = 5;
		EventManager.Game.OnTechLevelUpgraded(SkillType.research);
		// The table updates its sprite on the tech-level event: research 5 shows the level4
		// sprite.
		Assert.Equal("ResearchArea-ResearchTable_level4", table.mySprite.sprite.name);
	}

	[Fact]
	public void TheVolcanoRumblesAsHardAsItShakesAndExplodesForChapterTwo()
	{
		EnterGame();
		VolcanoController.ShakeIntensity = 5f;
		Frames(1);
		AudioSource quake = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "earthquake");
		// A shake intensity of 5 gives an earthquake volume of 0.5, compared to 3 decimals.
		Assert.Equal(0.5f, quake.volume, 3);
		VolcanoController.ShakeIntensity = 0f;
		Frames(1);
		Assert.False(quake.isPlaying);

		VolcanoController.DoChapter2Explode();
		Frames(48);
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "volcano_explode");
		Frames(3);
		// The explosion sound starts between frame 48 and frame 51, about 4.8 to 5.1 seconds.
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "volcano_explode");
	}
}
