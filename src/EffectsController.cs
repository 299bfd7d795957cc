using UnityEngine;

/// <summary>
/// Plays the island's one-off effects, each a prefab named by its id.
/// </summary>
public static class EffectsController
{
	/// <summary>
	/// Places the effect prefab at the position; an effect with no prefab is skipped.
	/// </summary>
	public static GameObject Spawn(string id, Vector3 position)
	{
		GameObject prefab = Resources.Load<GameObject>("Effects/" + id);
		if (prefab == null)
		{
			DebugTool.LogWarning("No effect " + id);
			return null;
		}
		return Object.Instantiate(prefab, position, Quaternion.identity);
	}
}
