using UnityEngine;

/// <summary>
/// Plays cutscenes: each is a prefab in Resources under Cutscenes/, which plays itself once made.
/// </summary>
public static class CutsceneController
{
	public static void PlayCutscene(string id)
	{
		GameObject cutscene = Resources.Load<GameObject>("Cutscenes/" + id);
		if (cutscene == null)
		{
			DebugTool.LogError("Cutscene not found: " + id);
			return;
		}
		Object.Instantiate(cutscene);
	}
}
