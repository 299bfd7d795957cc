/*
 * Serializable reward pool: an identifier and its list of item entries, which starts empty rather
 * than null.
 */
using System.Collections.Generic;

[System.Serializable]
public class CraftingRewardPoolDefinition
{
    public string id;
    public List<CraftingRewardPoolItemDefinition> items = new List<CraftingRewardPoolItemDefinition>();
}
