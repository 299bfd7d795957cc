/// <summary>
/// The groups of sounds. The sound controller keeps one list of players per group, indexed by
/// this value, and a sound plays only on a player of its own group.
/// </summary>
public enum SoundCollections
{
	SC_MUSIC = 0,
	SC_UI = 1,
	SC_ALERT = 2,
	SC_NORMAL = 3,
	SC_AMBIENT = 4
}
