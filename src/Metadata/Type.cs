namespace Metadata
{
    /// <summary>
    /// Which setter wrote a Value's text.
    /// </summary>
    public enum Type
    {
        Int,
        Float,
        Bool,
        Color,
        String
    }
}
