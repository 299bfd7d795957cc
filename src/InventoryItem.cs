/*
 * Serializable inventory stack with an id, a type and a count, ordered and compared by id. Its
 * list position is held in listIndex, set through SetIndex and exposed as index. JSON skips index,
 * so the position is saved only once.
 */
using System;
using Newtonsoft.Json;

[Serializable]
public class InventoryItem : IComparable<InventoryItem>, IComparable<string>, ISaveObjectListObject
{
    [JsonIgnore]
    public int index { get { return listIndex; } }

    /// <summary>
    /// Stays -1 until SetIndex is called.
    /// </summary>
    public int listIndex = -1;
        
    public int count;

    public string id = string.Empty;

    public string type = string.Empty;

    public InventoryItem() {}

    public InventoryItem(string id, string type, int count = 0)
    {
        this.id = id;
        this.type = type;
        this.count = count;
    }

    public void SetIndex(int index)
    {
        this.listIndex = index;
    }

    public int CompareTo(InventoryItem to)
    {
        return this.id.CompareTo(to.id);
    }

    public int CompareTo(string to)
    {
        return this.id.CompareTo(to);
    }
}
