/*
 * Exercises the sound controller's music and effect players. It covers volumes taken from saved
 * settings, setting music or effects to zero, unknown ids and reuse of pooled effect players. It
 * also covers effect groups, nested mutes and music found in device folders. Sources are checked
 * through their AudioSource clip, loop and volume. Definitions are changed by a DefinitionLoaded
 * handler added before StartGame and removed in finally, so the change applies only to that load.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
	static AudioSource Audio(SoundSource source)
	{
		return source.GetComponent<AudioSource>();
	}

	[Fact]
	public void MusicAndEffectsPlayAtTheSavedVolumesAndAFinishedEffectFreesItsPlayer()
	{
		Directory.CreateDirectory(Path.Combine(DataDir, "data"));
		// Settings is itself a JSON string inside the save map, hence the doubly escaped quotes.
		// Music 1.0 and sfx 0.5 reappear as the volumes checked below.
		File.WriteAllText(Path.Combine(DataDir, "data", "data1.gm3s"), "{\"settings\":\"{\\\"music\\\":1.0,\\\"sfx\\\":0.5}\"}");
		StartGame();
		Assert.True(SoundController.IsReady);

		SoundSource music = SoundController.PlayMusic("music_island");
		SoundSource effect = SoundController.PlayEffect("congrats");

		// The id music_island plays the clip named island, set to loop.
		Assert.Equal("island", Audio(music).clip.name);
		Assert.True(Audio(music).loop);
		Assert.Equal(1f, Audio(music).volume);
		Assert.Equal("congrats", Audio(effect).clip.name);
		Assert.Equal(0.5f, Audio(effect).volume);
		Assert.True(SoundController.IsPlayingMusic());
		Assert.Equal("music_island", SoundController.GetCurrentMusicID());

		// After 16 frames the effect must have ended while the music keeps playing, and the next
		// effect must be given that same freed player.
		Frames(16);
		Assert.False(effect.Playing);
		Assert.True(music.Playing);
		Assert.Same(effect, SoundController.PlayEffect("wheelspin"));
		Assert.Equal("wheelspin", Audio(effect).clip.name);
	}

	[Fact]
	public void TurningMusicOffStopsItPlaysNoMoreAndIsSaved()
	{
		StartGame();
		SoundSource music = SoundController.PlayMusic("music_island");

		SoundController.SetMusicVolume(0f);
		Assert.False(music.Playing);
		Assert.False(SoundController.IsPlayingMusic());
		Assert.Equal(string.Empty, SoundController.GetCurrentMusicID());
		Assert.Null(SoundController.PlayMusic("music_island"));

		RestartGame();
		Assert.Equal(0f, SoundController.GetMusicVolume());
		Assert.Null(SoundController.PlayMusic("music_island"));

		SoundController.SetMusicVolume(1f);
		Assert.True(SoundController.PlayMusic("music_island").Playing);
	}

	[Fact]
	public void TurningEffectsDownRelevelsThemAndOffStopsThem()
	{
		StartGame();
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
	public void UnknownSoundsPlayNothing()
	{
		StartGame();

		Assert.Null(SoundController.PlayEffect("no such effect"));
		Assert.Null(SoundController.Play("no_such_sound"));
		Assert.Null(SoundController.PlayMusic("no_such_music"));
		Assert.False(SoundController.IsPlayingMusic());
	}

	[Fact]
	public void ABusyPoolGivesUpTheSoundNearestItsEndButNeverALoopingEffect()
	{
		StartGame();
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
	public void AnEffectGroupPlaysEachOfItsSounds()
	{
		EventManager.VoidDelegate add = () =>
		{
			// Two definitions share the splash collection; they are added as soon as definitions
			// load, before the game uses them.
			DataStorage.Audios.def.Add(new SoundDefinition { id = "splash_a", FilePath = "Audio/UI/congrats", EffectCollection = "splash" });
			DataStorage.Audios.def.Add(new SoundDefinition { id = "splash_b", FilePath = "Audio/UI/wheelspin", EffectCollection = "splash" });
		};
		EventManager.Load.DefinitionLoaded += add;
		try
		{
			StartGame();
		}
		finally
		{
			EventManager.Load.DefinitionLoaded -= add;
		}

		HashSet<string> played = new HashSet<string>();
		for (int i = 0; i < 40; i++)
		{
			SoundInfo info;
			SoundController.PlayEffect("splash", out info);
			played.Add(info.ID);
			// Stopping all effects after each play means every play starts with free players.
			SoundController.StopAllSFX();
		}
		Assert.Equal(new HashSet<string> { "splash_a", "splash_b" }, played);
	}

	[Fact]
	public void SoundComesBackOnlyOnceEveryMuteIsUndone()
	{
		StartGame();
		float volume = AudioListener.volume;
		SoundController sound = Object.FindObjectOfType<SoundController>();
		sound.Mute();
		sound.Mute();
		sound.UnMute();
		Assert.Equal(0f, AudioListener.volume);
		sound.UnMute();
		Assert.Equal(volume, AudioListener.volume);
	}

	[Fact]
	public void DeviceMusicIsTheAudioFilesOfAnyCaseAndWithoutMusicNoneIsPicked()
	{
		// Removes every music definition, so GetRandomMusicDef has nothing to return.
		EventManager.VoidDelegate drop = () => DataStorage.Audios.def.RemoveAll(def => def.Music);
		EventManager.Load.DefinitionLoaded += drop;
		try
		{
			StartGame();
		}
		finally
		{
			EventManager.Load.DefinitionLoaded -= drop;
		}
		Assert.Null(SoundController.GetRandomMusicDef());

		// The device's folders are looked for beside the working folder, under its name and "mnt".
		string working = Directory.GetCurrentDirectory();
		Directory.CreateDirectory(Path.Combine(DataDir, "device"));
		Directory.CreateDirectory(Path.Combine(DataDir, "devicemnt", "Music"));
		File.WriteAllText(Path.Combine(DataDir, "devicemnt", "Music", "Song.MP3"), "");
		File.WriteAllText(Path.Combine(DataDir, "devicemnt", "Music", "notes.kit"), "");
		// With the working folder set to DataDir/device, the Music folder under devicemnt is
		// scanned. The uppercase .MP3 file is taken and the .kit file is not, giving a single
		// music def named Song.
		Directory.SetCurrentDirectory(Path.Combine(DataDir, "device"));
		try
		{
			SoundController.AddDeviceMusic();
		}
		finally
		{
			// Restored in finally because the working folder is process-wide and would otherwise
			// stay changed.
			Directory.SetCurrentDirectory(working);
		}
		Assert.Equal("Song", SoundController.GetRandomMusicDef().name);
		Assert.Single(SoundController.GetMusicDefs());
	}
}
