using UnityEngine;

/// <summary>
/// Skews the graphic on its object: the lower corners are moved by these offsets.
/// </summary>
public class SkewEffect : MonoBehaviour
{
	public Vector2 lowerLeftOffset = Vector2.zero;

	public Vector2 lowerRightOffset = Vector2.zero;
}
