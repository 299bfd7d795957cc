/// <summary>
/// A villager's gender; none until one is given.
/// </summary>
public enum VillagerGender
{
	male,
	female,
	none
}
