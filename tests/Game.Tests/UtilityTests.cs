/*
 * Exercises the game's standalone helpers one by one: progress aggregation, the string-to-int
 * dictionary, typed metadata, random draws, localization fallbacks, the QuickAnimator clip player,
 * canvas scaling, number formatting, directory creation and pushing a UI box clear of a sprite.
 * Each test builds its own objects, calls the helper directly and checks the result against
 * numbers worked out by hand. The animation test advances frames with Frames(count, 0.1f), and its
 * expected positions count each frame as a tenth of a second.
 */
using System.Collections.Generic;
using System.IO;
using TinyDictionary;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class UtilityTests : GameTest
{
	[Fact]
	public void ProgressTrackingAveragesTheActiveTrackersAndJoinsTheirJobs()
	{
		new GameObject("QueryWatch", typeof(ProgressTracking));
		MultiProgressTracker save = new MultiProgressTracker();
		MultiProgressTracker load = new MultiProgressTracker();
		MultiProgressTracker idle = new MultiProgressTracker();
		// Idle is added but never set up, and the expected value averages only two trackers.
		ProgressTracking.AddQuery(idle);
		save.SetupNewQueries(2);
		save.StartQuery(2);
		save.CurrentJob = "Saving";
		load.SetupNewQueries(2);
		load.StartQuery(2);
		load.FinishQuery(1);
		load.CurrentJob = "Loading";

		// The expected value counts a started query as half and a finished one as whole: save has
		// 2 started of 2, giving 0.5, and load has 1 finished and 1 started, giving 0.75.
		Assert.Equal((0.5f + 0.75f) / 2f, ProgressTracking.GetProgress(), 4);
		Assert.True(ProgressTracking.IsActive());
		// The current jobs of the two active trackers are joined by a newline in the order save,
		// load.
		Assert.Equal("Saving\nLoading", ProgressTracking.GetCurrentJob());

		save.FinishQuery(2);
		load.FinishQuery(1);
		Assert.False(ProgressTracking.IsActive());
		// With nothing active, passing true reports 1 while the default call reports 0.
		Assert.Equal(1f, ProgressTracking.GetProgress(true));
		Assert.Equal(0f, ProgressTracking.GetProgress());
	}

	[Fact]
	public void TinyDictionaryLooksUpByKeyAndKeepsTheFirstOfADuplicate()
	{
		StringInt counts = new StringInt();
		counts.Add("wood", 3);
		counts.Add("stone", 5);
		// Adding wood a second time is expected to keep 3, whereas the indexer on the next line
		// overwrites stone with 6.
		counts.Add("wood", 9);
		counts["stone"] = 6;

		Assert.Equal(2, counts.Count());
		Assert.Equal(3, counts["wood"]);
		Assert.Equal(6, counts["stone"]);
		// A missing key reads as 0, not as an exception.
		Assert.Equal(0, counts["clay"]);
		counts.RemoveKey("wood");
		Assert.Equal(new List<string> { "stone" }, counts.Keys());
	}

	[Fact]
	public void MetadataKeepsTypedValuesAsTextAndTheLatestSetterWins()
	{
		Metadata.Metadata data = new Metadata.Metadata();
		data.SetKey("count", 7);
		data.SetKey("speed", 1.5f);
		data.SetKey("open", true);
		data.SetKey("tint", Color.red);

		Assert.Equal(7, data["count"].GetInt());
		Assert.Equal(1.5f, data["speed"].GetFloat());
		Assert.True(data["open"].GetBool());
		Assert.Equal(Color.red, data["tint"].GetColor());
		Assert.Null(data.GetValue("missing"));

		// Setting a string on an int key replaces the entry with a String-typed one, and reading
		// it as an int then gives 0.
		data.SetKey("count", "many");
		Assert.Equal(Metadata.Type.String, data["count"].Type);
		Assert.Equal(0, data["count"].GetInt());
	}

	[Fact]
	public void RandomControllerDrawsWithinItsBoundsInEitherOrder()
	{
		for (int i = 0; i < 200; i++)
		{
			// The upper bound is exclusive, so GetInt(3, 8) must give 3 to 7, while GetInt(5, 5)
			// further down gives 5.
			int n = RandomController.GetInt(3, 8);
			Assert.InRange(n, 3, 7);
			Assert.InRange(RandomController.GetFloat(2f, 4f), 2f, 4f);
			// With 1 excluded, 2 is the only value GetRandomNot may return.
			Assert.Equal(2, new List<int> { 1, 1, 1, 2 }.GetRandomNot(1));
		}
		Assert.Equal(5, RandomController.GetInt(5, 5));
		// Twenty-one unique draws from 21 values must be 0 to 20, so the sorted list ends at 20.
		List<int> unique = RandomController.GetRandomUniqueNumbers(21, 21);
		unique.Sort();
		Assert.Equal(21, unique.Count);
		Assert.Equal(20, unique[20]);
		Assert.NotNull(GameObject.Find("RandomController"));
	}

	[Fact]
	public void LocalizeShowsTheKeyOfAMissingTermWithItsPlaceholdersFilled()
	{
		// A term with no translation comes back as its own key, and "[0]" is filled with the first
		// argument.
		Assert.Equal("gdprTitle", "gdprTitle".Localize());
		Assert.Equal("Wait 5 more", "Wait [0] more".Localize("5"));
		Assert.Null(((string)null).Localize());
		Assert.Equal("none", "gdprTitle".TryLocalize("none"));
		Assert.False("gdprTitle".CanLocalize());
	}

	[Fact]
	public void QuickAnimatorStepsThroughItsNodesAndStopsOnTheLast()
	{
		QuickAnimAnimation clip = ScriptableObject.CreateInstance<QuickAnimAnimation>();
		clip.nodes.Add(new QuickAnim_Node { position = Vector2.zero, time = 1f });
		clip.nodes.Add(new QuickAnim_Node { position = new Vector2(10f, 0f), time = 1f });
		clip.nodes.Add(new QuickAnim_Node { position = new Vector2(10f, 20f), time = 1f });
		QuickAnimator animator = new GameObject("Anim").AddComponent<QuickAnimator>();
		List<int> stopped = new List<int>();
		animator.AnimationStopped += (a, step) => stopped.Add(step);

		animator.Play(clip, false);
		// Five frames make 0.5 seconds into the first one-second segment, so x lies strictly
		// between 0 and 10.
		Frames(5, 0.1f);
		Assert.True(animator.IsPlaying);
		Assert.Equal(0, animator.CurrentStep);
		Assert.InRange(animator.Position.x, 0.1f, 9.9f);

		// A pause of two seconds leaves the clip where it was.
		float pausedAt = animator.Position.x;
		animator.Pause();
		Frames(20, 0.1f);
		animator.Play();
		Assert.True(animator.IsPlaying);
		Assert.Equal(0, animator.CurrentStep);
		Assert.Equal(pausedAt, animator.Position.x, 3);

		// One more second, 1.5 seconds of play in all, reaches the second segment, which moves
		// only along y, so x stays at 10.
		Frames(10, 0.1f);
		Assert.Equal(1, animator.CurrentStep);
		Assert.Equal(10f, animator.Position.x, 3);

		Frames(10, 0.1f);
		Assert.False(animator.IsPlaying);
		// AnimationStopped fired on the pause at step 0 and again when the clip ended at step 2,
		// leaving the last node's position.
		Assert.Equal(new List<int> { 0, 2 }, stopped);
		Assert.Equal(new Vector2(10f, 20f), animator.Position);
	}

	[Fact]
	public void CanvasScaleFormatsAndFoldersFollowTheEngineAndTheFileSystem()
	{
		// The screen is 1920 x 1080: against 800 x 600 that is 2.4 across and 1.8 down. Expand
		// takes the smaller, so the whole reference fits; Shrink the larger.
		CanvasScaler scaler = new GameObject("Scaler").AddComponent<CanvasScaler>();
		scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		Assert.Equal(1.8f, Utils.GetOutputScale(scaler), 3);
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
		Assert.Equal(2.4f, Utils.GetOutputScale(scaler), 3);

		// A camera 20 x 10 units wide over a 10 x 10 rect: 2 across and 1 down.
		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		camera.aspect = 2f;
		Assert.Equal(2f, Utils.GetOutputScaleForRect(scaler, camera, new Rect(0f, 0f, 10f, 10f)), 3);
		scaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Expand;
		Assert.Equal(1f, Utils.GetOutputScaleForRect(scaler, camera, new Rect(0f, 0f, 10f, 10f)), 3);

		// Values are rounded to whole numbers, and thousands are grouped with a comma.
		Assert.Equal("0", Utils.NumberFormat(0.3f));
		Assert.Equal("1,235", Utils.NumberFormat(1234.6f));

		string folder = Path.Combine(DataDir, "made", "here");
		// The nested folders are created in a single call.
		Utils.EnsureDirectory(folder);
		Assert.True(Directory.Exists(folder));
	}

	[Fact]
	public void AnOverlappedBoxIsPushedOutOfTheObstacleMeasuredFromItsParentOnAScaledCanvas()
	{
		Transform parent = new GameObject("Parent").transform;
		parent.position = new Vector3(100f, 0f, 0f);
		GameObject obstacle = new GameObject("Obstacle");
		obstacle.transform.position = new Vector3(120f, 0f, 0f);
		obstacle.AddComponent<SpriteRenderer>().sprite = new Sprite();
		RectTransform source = new GameObject("Source", typeof(RectTransform)).GetComponent<RectTransform>();
		source.sizeDelta = new Vector2(2f, 2f);
		CanvasScaler scaler = new GameObject("Scaler").AddComponent<CanvasScaler>();
		scaler.scaleFactor = 2f;

		// The obstacle is 20 right of the parent, 10 on the canvas at scale 2: its unit box spans
		// 9.5 to 10.5, and a box at 10.2 is pushed right until its edge meets 10.5.
		Vector3 moved = MathStuff.GetClosestPosition(new Vector3(10.2f, 0f, 0f), parent, source, obstacle, scaler);
		// The source box is 2 wide, so its left edge meets 10.5 when its centre is at 11; the
		// horizontal-only variant gives the same x.
		Assert.Equal(11f, moved.x, 3);
		Assert.Equal(11f, MathStuff.GetClosestHorizontal(new Vector3(10.2f, 0f, 0f), parent, source, obstacle, scaler).x, 3);
	}
}
