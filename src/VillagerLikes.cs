/// <summary>
/// What a villager likes or dislikes; the code numbers them 0 to 20 and keeps them as numbers.
/// </summary>
public enum VillagerLikes
{
}
