using UnityEngine;

/// <summary>
/// A crack in the island's ground that now and then lets out its effect; its CrackObjectSave keeps
/// when it was last checked and shown.
/// </summary>
public class GroundCrack : InteractiveObject
{
	[SerializeField] GameObject effect;

	public override bool Savable()
	{
		return true;
	}

	public override void LoadInteractiveObjectSave(string id)
	{
		base.LoadInteractiveObjectSave(id);
		if (!(save is CrackObjectSave))
		{
			save = new CrackObjectSave();
			Save();
		}
	}

	/// <summary>
	/// Starts the crack's effect, or stops it with false.
	/// </summary>
	public void PerformEffect(bool active)
	{
		effect.SetActive(active);
	}
}
