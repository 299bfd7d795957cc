/*
 * Checks island life: the boat that brings the first villagers, hut repair step by step, villagers
 * and hut progress surviving a restart while the clock goes on, death and birth, huts refusing
 * villagers, and taps made with no villager selected. SetHutProgress writes a save for the grass
 * hut and reloads the hut from it, so a test can start from any repair stage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class IslandTests : GameTest
{
	const string Report = "GameSystem/GameScreen/Report/";

	static RepairableHut Hut
	{
		get { return (RepairableHut)Island.instance.GetTarget("grasshut"); }
	}

	static void SetHutProgress(int progress)
	{
		GameSave.InteractiveObjects.SetObject(new BreedingHutSave { id = "grasshut", progress = progress });
		Hut.LoadInteractiveObjectSave("grasshut");
	}

	[Fact]
	public void ANewVillageGetsItsVillagersByBoat()
	{
		StartGame();
		Play("tap GotoGame");
		// The dropoff state starts as soon as the game is entered.
		Assert.True(GameController.HasGameState(GameState.Dropoff));
		Assert.Equal(new[] { "Kai Palani", "Lani Palani" }, GameSave.Villagers.GetObjects().ConvertAll(v => v.name));
		// The villagers sleep on the boat until they come ashore.
		Assert.True(Kai.Sleep);

		Play("wait 25");
		Assert.Equal(GameState.Normal, GameController.CurrentGameState);
		Assert.False(Kai.Sleep);
		Assert.Equal("villagerHolder", Kai.transform.parent.name);
		Assert.True(MapController.IsReady());
	}

	[Fact]
	public void AVillagerSentToAHutRepairsItStepByStepUntilItIsFixed()
	{
		EnterGame();
		int size = VillagerManager.instance.MaxVillageSize();
		Play("tap Villager0");
		Assert.Equal("Kai Palani", Text(Report + "m_villagerName"));
		Assert.Equal("20", Text(Report + "m_villagerAge"));

		Play("tap grasshut");
		Assert.Equal("grasshut: 0% repaired", Text(Report + "m_report"));
		Play("wait 8");
		// After 8 seconds the repair has made between 1 and 3 steps.
		Assert.InRange(Hut.GetProgress(), 1, 3);
		Play("wait 8");
		Assert.True(Hut.IsFixed());
		Assert.Equal(string.Empty, Kai.Data.predisposed);
		// A fixed hut raises the village size limit by hutVillageSize.
		Assert.Equal(size + GameSettings.hutVillageSize, VillagerManager.instance.MaxVillageSize());
	}

	[Fact]
	public void VillagersAndAHutsProgressComeBackAfterARestartAndTheClockGoesOnFromTheSave()
	{
		EnterGame();
		Play("tap Villager0");
		Play("tap crafthut");
		Play("wait 7");
		int progress = ((RepairableHut)Island.instance.GetTarget("crafthut")).GetProgress();
		Assert.True(progress > 0);
		// An hour of play ages Kai from 20 to 21.
		Play("wait 3600");
		Assert.Equal(21, Kai.Age());

		RestartGame();
		Play("tap GotoGame");
		// After the restart the village already exists, so no dropoff runs.
		Assert.False(GameController.HasGameState(GameState.Dropoff));
		Assert.Equal(2, VillagerManager.instance.VillagersCount());
		Assert.Equal(21, Kai.Age());
		Assert.True(((RepairableHut)Island.instance.GetTarget("crafthut")).GetProgress() >= progress);
		// The crafthut's entry comes back from the save as a CraftHutSave.
		Assert.IsType<CraftHutSave>(GameSave.InteractiveObjects.GetObject("crafthut"));
	}

	[Fact]
	public void AVillagerWithNoHealthDiesAndLeavesTheIslandAndAPregnancyEndsInABirth()
	{
		EnterGame();
		Villager lani = (Villager)Island.instance.GetTarget("Villager1");
		lani.Data.isPregnant = true;
		// The pregnancy start is set from pregnancyYears, so the birth below is already due.
		lani.Data.impregnated = GameSystem.GetVillageDateTimeFromYears(GameSettings.pregnancyYears);
		Kai.Health = 0;
		Play("wait 2");

		Assert.Null(Island.instance.GetTarget("Villager0"));
		Assert.NotEqual(new DateTime(0), GameSave.Villagers.GetObject(0).deathDay);
		Assert.False(lani.IsPregnant());
		// Kai is gone and the baby has come, so the count is still 2.
		Assert.Equal(2, VillagerManager.instance.VillagersCount());
		Assert.Equal(0, ((Villager)Island.instance.GetTarget("Villager2")).Age());
	}

	[Fact]
	public void AHutRefusesAVillagerTooYoungOnceFixedAndAnyoneWithoutWaterWhileOnFire()
	{
		EnterGame();
		SetHutProgress(4);
		// A birthday from GetVillageDateTimeFromYears(10) makes Kai too young for the fixed hut.
		Kai.Data.birthDay = GameSystem.GetVillageDateTimeFromYears(10);
		Vector3 position = Kai.transform.position;
		Play("tap Villager0");
		Play("tap grasshut");
		// A refused villager does not move.
		Assert.Equal(position, Kai.transform.position);
		Assert.Equal("eSayTooYoung", Kai.CurrentThought);
		Assert.Equal("bad_action", Kai.transform.Find("m_bubble").GetComponent<Text>().text);

		// Halved below half, the fixed hut's sprite goes back to its first stage.
		SetHutProgress(3);
		GameSave.IslandGenericSave.chapter = 2;
		// In chapter 2, the village prep sets the hut on fire and halves its progress: 3 gives 1
		// with whole-number steps.
		Hut.OnVillagePrep(true);
		Assert.True(Hut.IsOnFire());
		Assert.Equal(1, Hut.GetProgress());
		Assert.Equal("grasshut0", Hut.mySprite.sprite.name);
		string failure;
		Assert.False(Hut.MeetsRequirement(Kai, out failure));
		Assert.Equal("hutOnFire", failure);
	}

	[Fact]
	public void TappingAnObjectWithNoVillagerSelectedOnlyShowsItsReport()
	{
		EnterGame();
		Play("tap school");
		// An object with no villager selected reports the observe message, and no villager name
		// shows.
		Assert.Equal("observeMessage", Text(Report + "m_report"));
		Assert.Null(Text(Report + "m_villagerName"));
		Play("tap grasshut");
		Assert.Equal("grasshut: 0% repaired", Text(Report + "m_report"));
		Play("wait 4");
		// No repair is made, and Kai is given no task.
		Assert.Equal(0, Hut.GetProgress());
		Assert.Equal(string.Empty, Kai.Data.predisposed);
	}
}
