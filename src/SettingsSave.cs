using System;

/// <summary>
/// The player's settings kept in the save: music and sound volumes, and high quality.
/// </summary>
[Serializable]
public class SettingsSave
{
	public float music = 1f;

	public float sfx = 1f;

	public bool hq = true;
}
