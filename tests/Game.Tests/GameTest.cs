using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine over a fresh data folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		Engine.Reset();
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		Directory.Delete(DataDir, true);
	}

	/// <summary>
	/// Starts the game as the start program does: the first scene is built and runs for a second.
	/// With accepted, the player accepted the terms on an earlier launch.
	/// </summary>
	protected static void StartGame(bool accepted = true)
	{
		if (accepted)
		{
			PlayerPrefs.SetInt("acceptedTerms", 1);
			PlayerPrefs.Save();
		}
		Scenes.Register();
		Engine.LoadFirstScene("Loading");
		Program.Run(1f);
	}

	/// <summary>
	/// Quits the game and starts it again over the same data folder, as a player reopening it.
	/// </summary>
	protected static void RestartGame()
	{
		Engine.Quit();
		Engine.Reset();
		StartGame();
	}

	/// <summary>
	/// Starts the game, taps the way into it and lets the boat bring the villagers ashore.
	/// </summary>
	protected static void EnterGame()
	{
		StartGame();
		Play("tap GotoGame");
		Play("wait 25");
	}

	/// <summary>
	/// The new village's first villager on the island.
	/// </summary>
	protected static Villager Kai
	{
		get { return (Villager)Island.instance.GetTarget("Villager0"); }
	}

	/// <summary>
	/// The text at this path; null when no active object stands there.
	/// </summary>
	protected static string Text(string path)
	{
		GameObject go = GameObject.Find(path);
		return go != null ? go.GetComponent<Text>().text : null;
	}

	/// <summary>
	/// Gives the game one input line of the start program, then lets half a second pass.
	/// </summary>
	protected static void Play(string input)
	{
		Assert.Null(Program.Input(input));
		Program.Run(0.5f);
	}

	protected static void Frames(int count, float seconds = 0.1f)
	{
		for (int i = 0; i < count; i++)
		{
			Engine.Step(seconds);
		}
	}
}
