using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	/// <summary>
	/// The services as GlobalCreator makes them, then the load as the loading screen runs it, with
	/// a save whose settings hold the given music and sound-effect volumes.
	/// </summary>
	static void StartGame(float music, float sfx)
	{
		new GameObject("Definitions", typeof(DataStorage));
		new GameObject("SoundController", typeof(SoundController));
		new GameObject("GameSave", typeof(GameSave));
		EventManager.Game.OnLoadingControlStarted();
		LoadSave(music, sfx);
	}

	static void LoadSave(float music, float sfx)
	{
		Dictionary<string, SaveValue> values = new Dictionary<string, SaveValue>();
		string settings = string.Format(CultureInfo.InvariantCulture, "{{\"music\":{0},\"sfx\":{1}}}", music, sfx);
		values["settings"] = new SaveValue(settings, false, false);
		EventManager.Save.OnGameSaveLoaded(values);
		EventManager.Load.OnGameLoaded();
		Engine.Step(0.1f);
	}

	static AudioSource Audio(SoundSource source)
	{
		return source.GetComponent<AudioSource>();
	}

	[Fact]
	public void MusicAndEffectsPlayAtTheSavedVolumesAndAFinishedEffectFreesItsPlayer()
	{
		StartGame(1f, 0.5f);
		Assert.True(SoundController.IsReady);

		SoundSource music = SoundController.PlayMusic("music_island");
		SoundSource effect = SoundController.PlayEffect("congrats");

		Assert.Equal("island", Audio(music).clip.name);
		Assert.True(Audio(music).loop);
		Assert.Equal(1f, Audio(music).volume);
		Assert.Equal("congrats", Audio(effect).clip.name);
		Assert.Equal(0.5f, Audio(effect).volume);
		Assert.True(SoundController.IsPlayingMusic());
		Assert.Equal("music_island", SoundController.GetCurrentMusicID());

		Frames(16);
		Assert.False(effect.Playing);
		Assert.True(music.Playing);
		Assert.Same(effect, SoundController.PlayEffect("wheelspin"));
		Assert.Equal("wheelspin", Audio(effect).clip.name);
	}

	[Fact]
	public void TurningMusicOffStopsItPlaysNoMoreAndIsSaved()
	{
		StartGame(1f, 1f);
		SoundSource music = SoundController.PlayMusic("music_island");
		GameSave.TakeChangedValues();

		SoundController.SetMusicVolume(0f);

		Assert.False(music.Playing);
		Assert.False(SoundController.IsPlayingMusic());
		Assert.Equal(string.Empty, SoundController.GetCurrentMusicID());
		Assert.Null(SoundController.PlayMusic("music_island"));
		Assert.Equal(0f, GameSave.Settings.music);
		Assert.Contains("\"music\":0.0", GameSave.TakeChangedValues()["settings"].StringValue);

		SoundController.SetMusicVolume(1f);
		Assert.True(SoundController.PlayMusic("music_island").Playing);
	}

	[Fact]
	public void TurningEffectsDownRelevelsThemAndOffStopsThem()
	{
		StartGame(1f, 1f);
		SoundSource ambient = SoundController.PlayEffect("earthquake");
		SoundSource effect = SoundController.PlayEffect("Money Flying", 0.5f);

		SoundController.SetSFXVolume(0.5f);
		Assert.Equal(0.5f, Audio(ambient).volume);
		Assert.Equal(0.25f, Audio(effect).volume);

		SoundController.SetSFXVolume(0f);
		Assert.False(ambient.Playing);
		Assert.False(effect.Playing);
		Assert.Null(SoundController.PlayEffect("congrats"));
		Assert.Equal(0f, GameSave.Settings.sfx);
	}

	[Fact]
	public void SettingsLoadedBeforeTheDefinitionsApplyOnceThePlayersExist()
	{
		new GameObject("Definitions", typeof(DataStorage));
		new GameObject("SoundController", typeof(SoundController));
		new GameObject("GameSave", typeof(GameSave));
		LoadSave(0f, 0.5f);
		Assert.False(SoundController.IsReady);
		Assert.Null(SoundController.PlayEffect("congrats"));

		EventManager.Game.OnLoadingControlStarted();

		Assert.True(SoundController.IsReady);
		Assert.Equal(0f, SoundController.GetMusicVolume());
		Assert.Null(SoundController.PlayMusic("music_island"));
		Assert.Equal(0.5f, Audio(SoundController.PlayEffect("congrats")).volume);
	}

	[Fact]
	public void UnknownSoundsPlayNothing()
	{
		StartGame(1f, 1f);

		Assert.Null(SoundController.PlayEffect("no such effect"));
		Assert.Null(SoundController.Play("no_such_sound"));
		Assert.Null(SoundController.PlayMusic("no_such_music"));
		Assert.False(SoundController.IsPlayingMusic());
	}

	[Fact]
	public void ABusyPoolGivesUpTheSoundNearestItsEndButNeverALoopingEffect()
	{
		StartGame(1f, 1f);
		SoundSource first = SoundController.PlayEffect("wheelspin");
		Frames(2);
		SoundSource second = SoundController.PlayEffect("congrats");
		Assert.NotSame(first, second);

		SoundSource third = SoundController.PlayEffect("congrats");
		Assert.Same(first, third);
		Assert.Equal("congrats", Audio(first).clip.name);
		Assert.True(second.Playing);

		Assert.NotNull(SoundController.PlayEffect("earthquake"));
		Assert.NotNull(SoundController.PlayEffect("earthquake"));
		Assert.Null(SoundController.PlayEffect("earthquake"));
	}

	[Fact]
	public void AnEffectGroupPlaysEachOfItsSoundsAlsoWhenTheControllerStartsAfterTheDefinitions()
	{
		new GameObject("Definitions", typeof(DataStorage));
		EventManager.Game.OnLoadingControlStarted();
		DataStorage.Audios.def.Add(new SoundDefinition { id = "splash_a", FilePath = "Audio/UI/congrats", EffectCollection = "splash" });
		DataStorage.Audios.def.Add(new SoundDefinition { id = "splash_b", FilePath = "Audio/UI/wheelspin", EffectCollection = "splash" });
		new GameObject("SoundController", typeof(SoundController));
		Assert.True(SoundController.IsReady);

		HashSet<string> played = new HashSet<string>();
		for (int i = 0; i < 40; i++)
		{
			SoundInfo info;
			SoundController.PlayEffect("splash", out info);
			played.Add(info.ID);
			SoundController.StopAllSFX();
		}
		Assert.Equal(new HashSet<string> { "splash_a", "splash_b" }, played);
	}
}
