/// <summary>
/// One reward pool entry: an item identifier, a fractional amount and an integer weight.
/// </summary>
[System.Serializable]
public class CraftingRewardPoolItemDefinition
{
    public string id;
    public float amount;
    public int weight;
}
