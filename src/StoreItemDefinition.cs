using System;

/// <summary>
/// An item of the store that a purchase request names.
/// </summary>
[Serializable]
public class StoreItemDefinition
{
}
