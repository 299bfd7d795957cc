namespace TinyDictionary
{
    /// <summary>
    /// One key/item entry of a TinyDictionary; each concrete pair class is serializable.
    /// </summary>
    public interface IPair<K, T>
    {
        K key { get; set; }

        T item { get; set; }
    }
}
