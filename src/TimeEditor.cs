/*
 * A window that shows played time, game time and the village start date every frame. It can
 * fast-forward the village by a typed number of seconds, minutes, hours, days or game years. Each
 * Add method parses its field, asks for confirmation above three days and starts ProcessAge.
 * ProcessAge moves the pause and last-save times back by the span, then runs the villager
 * simulation loop with a progress alert while saving is locked. The window refuses to close while
 * simulation is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Perception;
using UnityEngine;
using UnityEngine.UI;

public class TimeEditor : FloatingWindow
{
	[SerializeField] Text info;
	[SerializeField] InputField seconds;
	[SerializeField] InputField minutes;
	[SerializeField] InputField hours;
	[SerializeField] InputField days;
	[SerializeField] InputField gameYears;

	/// <summary>
	/// Set while ProcessAge runs and cleared at its end; HandleClose keeps the window open while it
	/// is not null.
	/// </summary>
	Coroutine simulation;

	protected MultiProgressTracker progressTracker = new MultiProgressTracker();

	void Start()
	{
		progressTracker.Start();
	}

	void OnDestroy()
	{
		progressTracker.OnDestroy();
	}

	private void Update()
	{
		System.TimeSpan timePassed = GameSave.TimeSinceInstall;
		int days, hours, minutes;
		float seconds;
		Utils.TimeSpanConvert(timePassed, out days, out hours, out minutes, out seconds);

		string baseText =
			"Played Time: " + days + "d " + hours + ":" + minutes + ":" + seconds.ToString("F2") + "\n";

		timePassed = GameSave.VillageAge;
		Utils.TimeSpanConvert(timePassed, out days, out hours, out minutes, out seconds);
		baseText +=
			"Game Time: " + days + "d " + hours + ":" + minutes + ":" + seconds.ToString("F2") + "\n";

		DateTime gameStarted = GameSave.VillageStartedDate;
		// Prints the year padded to four digits, the day padded to two, then a three-letter month.
		baseText += "Villager Started: " + gameStarted.Year.ToString("D4") + "/" + gameStarted.Day.ToString("D2") + "/";
		switch (gameStarted.Month)
		{
			case 1: baseText += "JAN"; break;
			case 2: baseText += "FEB"; break;
			case 3: baseText += "MAR"; break;
			case 4: baseText += "APR"; break;
			case 5: baseText += "MAY"; break;
			case 6: baseText += "JUN"; break;
			case 7: baseText += "JUL"; break;
			case 8: baseText += "AUG"; break;
			case 9: baseText += "SEP"; break;
			case 10: baseText += "OCT"; break;
			case 11: baseText += "NOV"; break;
			case 12: baseText += "DEC"; break;
		}
		info.text = baseText;
	}

	public void AddSeconds()
	{
		float sec = 0;
		// A failed parse leaves 0, and the int cast drops fractions, so "2.7" simulates 2 seconds.
		// An empty field still starts a zero-length simulation.
		float.TryParse(seconds.text, out sec);
		TimeSpan sim = new TimeSpan(0, 0, (int)sec);
		CheckTimeSpan(sim, () => { simulation = StartCoroutine(ProcessAge(sim)); });
		seconds.text = string.Empty;
	}

	public void AddMinutes()
	{
		float min = 0;
		float.TryParse(minutes.text, out min);
		TimeSpan sim = new TimeSpan(0, (int)min, 0);
		CheckTimeSpan(sim, () => { simulation = StartCoroutine(ProcessAge(sim)); });
		minutes.text = string.Empty;
	}

	public void AddHours()
	{
		float hour = 0;
		float.TryParse(hours.text, out hour);
		TimeSpan sim = new TimeSpan((int)hour, 0, 0);
		CheckTimeSpan(sim, () => { simulation = StartCoroutine(ProcessAge(sim)); });
		hours.text = string.Empty;
	}

	public void AddDays()
	{
		float day = 0;
		float.TryParse(days.text, out day);
		TimeSpan sim = new TimeSpan((int)day, 0, 0, 0);
		CheckTimeSpan(sim, () => { simulation = StartCoroutine(ProcessAge(sim)); });
		days.text = string.Empty;
	}

	public void AddGameYear()
	{
		float year = 0;
		float.TryParse(gameYears.text, out year);
		// Game years are converted to real seconds before truncation. For example, 0.5 years at
		// 600 seconds per game year gives 300 seconds.
		TimeSpan sim = new TimeSpan(0, 0, (int)(year * GameSettings.gameYearToRealSeconds));
		CheckTimeSpan(sim, () => { simulation = StartCoroutine(ProcessAge(sim)); });
		gameYears.text = string.Empty;
	}

	protected override bool HandleClose()
	{
		if (simulation != null) return false;
		return true;
	}

	private IEnumerator ProcessAge(TimeSpan timePassed)
	{
		// Waits a frame first, so simulation is set before it is cleared, even for a span
		// simulated without a pause.
		yield return null;

		// Both stored times move earlier by the span, so the time measured since each of them
		// grows by that span.
		GameSave.SimulationPauseTime = GameSave.SimulationPauseTime.Subtract(timePassed);
		GameSave.SetVillageLastSave(GameSave.VillagerLastSave.Subtract(timePassed), true);

		// Without a VillagerManager, the shifted times are only saved and no simulation loop runs.
		if (VillagerManager.instance == null)
		{
			SaveController.ForceSave();
			simulation = null;
			yield break;
		}

		string baseText = "Please wait while time is being simulated...\n";
		AlertWindow window = CheatsMain.SShowAlert(
			"Simulating...",
			baseText,
			true,
			new Vector2(240f, 128f),
			new string[] { }, null, null,
			AlertType.NoScroll);

		SaveController.LockSave("simulating-process age");

		// Start up the progress tracker
		progressTracker.CurrentJob = "Loading_Simulating";
		// Estimated slice count for the progress bar: the span's seconds divided by the seconds
		// per age slice. For example, 3600 s at 600 s per game year and 10 slices per year gives
		// 3600 / 60 = 60 slices, set up as 61 queries.
		int slices = Mathf.FloorToInt((float)timePassed.TotalSeconds / (GameSettings.gameYearToRealSeconds / GameSettings.ageSlices));
		progressTracker.SetupNewQueries(slices + 1);

		// Run the villager age simulation
		bool done = false;

		// Yields one frame after every four loop steps: pause goes 2, 1, 0, -1 and is reset to 3
		// at -1.
		int pause = 3;
		int currentLoop = 0;
		while (!done)
		{
			progressTracker.StartQuery(1);

			DateTime currentTime = GameSystem.GetVillageDateTime();
			// The loop ends only when VillagersSimUpdate returns true; currentLoop counts the
			// steps from 0.
			done = VillagerManager.instance.VillagersSimUpdate(currentLoop, currentTime);
			currentLoop++;

			progressTracker.FinishQuery(1);

			window.SetMessage(baseText + "estimated progress: " + (progressTracker.Progress * 100f).ToString("F1") + "%");

			pause--;
			if (pause < 0)
			{
				yield return null;
				pause = 3;
			}
		}

		// After the loop, the last save is set to the current game time. The wrap-up then runs,
		// and saving is unlocked before the forced save.
		GameSave.SetVillageLastSave(GameSystem.GetGameDateTime());
		VillagerManager.instance.VillagersAliveCheck();
		Island.instance.SubUpdateAll();

		// Clean up the progress tracker and shut things down
		progressTracker.FinishAllQuery();
		EventManager.Game.OnGameTick();

		SaveController.UnlockSave("simulating-process age");
		SaveController.ForceSave();

		window.ButtonTap(0);
		simulation = null;
	}

	private void CheckTimeSpan(TimeSpan span, System.Action confirmed)
	{
		// Spans over 3 days need the first alert button (Confirm), and Cancel drops the request.
		// Exactly 3 days runs without asking.
		if (span.TotalDays > 3.0)
		{
			CheatsMain.SShowAlert(
				"Warning!",
				"Simulating more than 3 days at a time is discouraged! (Game logic never simulates more than that) Are you sure?",
				true,
				new Vector2(240f, 180f),
				new string[] { "Confirm", "Cancel" }, null,
				(b) => {
					if (b == 0)
					{
						confirmed();
					}
				},
				AlertType.NoScroll);
		}
		else
		{
			confirmed();
		}
	}
}
