using UnityEngine;

/// <summary>
/// The base of every object on the island that villagers and the player interact with.
/// </summary>
public class InteractiveObject : MonoBehaviour
{
}
