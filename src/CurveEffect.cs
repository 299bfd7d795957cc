using UnityEngine;

/// <summary>
/// Bends the graphic on its object along an arc; 0 leaves it straight.
/// </summary>
public class CurveEffect : MonoBehaviour
{
	public float strength = 0f;
}
