/// <summary>
/// Serializable settings for one collectible appearance group: an id plus integer duration, chance
/// and interval values.
/// </summary>
[System.Serializable]
public class CollectibleAppearanceGroupDefinition
{
    public string id = "";
    public int appearanceDuration;
    public int appearanceChance;
    public int appearanceInterval;
}
