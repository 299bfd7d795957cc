using UnityEngine;

/// <summary>
/// A crack in the island's ground that now and then lets out its effect; its CrackObjectSave keeps
/// when it was last checked and shown.
/// </summary>
public class GroundCrack : InteractiveObject
{
	[SerializeField] GameObject effect;

	/// <summary>
	/// Starts the crack's effect, or stops it with false.
	/// </summary>
	public void PerformEffect(bool active)
	{
		effect.SetActive(active);
	}
}
