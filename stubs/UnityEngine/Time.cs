// Stand-in for the Unity engine: the frame clock, advanced by Engine.Step.
namespace UnityEngine
{
	/// <summary>
	/// Here realtimeSinceStartup sums the seconds passed to Advance; Unity's reads the real clock.
	/// </summary>
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;

		internal static void Advance(float seconds)
		{
			frameCount++;
			unscaledDeltaTime = seconds;
			unscaledTime += seconds;
			realtimeSinceStartup += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
		}

		internal static void ResetClock()
		{
			time = 0f;
			deltaTime = 0f;
			unscaledDeltaTime = 0f;
			unscaledTime = 0f;
			realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
