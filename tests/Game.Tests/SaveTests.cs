/*
 * Checks what the save controller writes to DataDir/data/data1.gm3s, read back as a
 * string-to-string map. It also checks how the game loads a stored save, an older save, a queued
 * save state and an unreadable save. Store writes both the save and the currency file data2.gm3s
 * before the game starts. Dispose clears SaveStateEditor.ToLoad so a queued state does not reach
 * the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Xunit;

public class SaveTests : GameTest
{
	string SaveFile
	{
		get { return Path.Combine(DataDir, "data", "data1.gm3s"); }
	}

	Dictionary<string, string> Stored()
	{
		// Every stored value is a string, so nested data such as triggers comes back as JSON text.
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(SaveFile));
	}

	void Store(string save, string currencies)
	{
		Directory.CreateDirectory(Path.GetDirectoryName(SaveFile));
		File.WriteAllText(SaveFile, save);
		File.WriteAllText(Path.Combine(DataDir, "data", "data2.gm3s"), currencies);
	}

	public override void Dispose()
	{
		SaveStateEditor.ToLoad = null;
		base.Dispose();
	}

	[Fact]
	public void TheGameStateIsSavedAndReadBackOnTheNextLaunch()
	{
		StartGame();
		DateTime started = GameSave.VillageStartedDate;
		Assert.Equal(1, GameSave.Sessions);
		GameSave.TriggerOnce("BreedHut");
		GameSave.GainItem("water_resource", "resource", 3);
		GameSave.SetCurrency("LS", 40);
		GameSave.Villagers.SetObject(new VillagerSave { id = GameSave.GetFreeVillagerID(), name = "Ana Lee" });

		RestartGame();
		Assert.True(GameSave.HasTriggeredOnce("BreedHut"));
		Assert.Equal(3, GameSave.GetItemCount("water_resource"));
		Assert.Equal(40, GameSave.GetCurrency("LS"));
		Assert.Equal("Ana Lee", GameSave.Villagers[0].name);
		Assert.Equal(2, GameSave.Sessions);
		Assert.Equal(started, GameSave.VillageStartedDate);
		Assert.Equal("2", Stored()["sessions"]);
	}

	[Fact]
	public void AnOlderSaveIsBroughtUpToTheCurrentVersionWithItsEntries()
	{
		// A version 0 save with one trigger, plus 12 FD in the currency file. After loading, a
		// forced save must write DataStorage.SaveVersion as saveVersion and keep the same triggers
		// text.
		Store("{\"saveVersion\":\"0\",\"triggers\":\"[\\\"Old\\\"]\"}", "{\"FD\":12}");
		StartGame();
		Assert.True(GameSave.HasTriggeredOnce("Old"));
		Assert.Equal(12, GameSave.GetCurrency("FD"));

		SaveController.ForceSave();
		Assert.Equal(DataStorage.SaveVersion.ToString(), Stored()["saveVersion"]);
		Assert.Equal("[\"Old\"]", Stored()["triggers"]);
	}

	[Fact]
	public void ASaveStateTakesThePlaceOfTheStoredSaveAndIsKept()
	{
		StartGame();
		GameSave.TriggerOnce("Mine");
		GameSaveSerializer.GameSaveData state = new GameSaveSerializer.GameSaveData();
		state.data["triggers"] = "[\"FromState\"]";
		state.currencies["LS"] = 7;

		// Set before ResetGame so that the reset loads the state instead of the stored save. The
		// Mine flag is gone afterwards, and the state is the save kept across the restart.
		SaveStateEditor.ToLoad = JsonConvert.SerializeObject(state);
		GameControlAccess.ResetGame();
		Program.Run(1f);
		Assert.Null(SaveStateEditor.ToLoad);
		Assert.True(GameSave.HasTriggeredOnce("FromState"));
		Assert.False(GameSave.HasTriggeredOnce("Mine"));
		Assert.Equal(7, GameSave.GetCurrency("LS"));

		RestartGame();
		Assert.True(GameSave.HasTriggeredOnce("FromState"));
		Assert.Equal(7, GameSave.GetCurrency("LS"));
	}

	[Fact]
	public void ALockedSaveWritesNothingUntilItIsUnlockedOrForcedPastTheLock()
	{
		StartGame();
		// Creates the file first, so Stored can be read while the lock holds back later writes.
		SaveController.ForceSave();
		SaveController.LockSave("test");
		GameSave.TriggerOnce("Locked");
		SaveController.ForceSave();
		Program.Run(6f);
		Assert.False(Stored().ContainsKey("triggers"));
		Assert.True(SaveController.ShouldSave());

		SaveController.UnlockSave("test");
		Program.Run(0.2f);
		Assert.Contains("Locked", Stored()["triggers"]);
		Assert.False(SaveController.ShouldSave());

		SaveController.LockSave("test");
		GameSave.TriggerOnce("Forced");
		SaveController.ForceSave(true);
		Assert.Contains("Forced", Stored()["triggers"]);
	}

	[Fact]
	public void AnUnreadableSaveLoadsEmptyAndIsWrittenAfresh()
	{
		// Both files hold broken JSON. The game still loads, with one session and no LS, and the
		// next forced save writes a fresh file.
		Store("{not a save", "[1, 2");
		StartGame();
		Assert.True(GameSave.Loaded);
		Assert.Equal(1, GameSave.Sessions);
		Assert.Equal(0, GameSave.GetCurrency("LS"));

		SaveController.ForceSave();
		Assert.Equal("1", Stored()["sessions"]);
	}
}
