using UnityEngine;

/// <summary>
/// Turns its object round and round, one whole turn every duration seconds.
/// </summary>
public class TweenRotation : MonoBehaviour
{
	public float duration = 1f;

	void Update()
	{
		transform.localRotation = transform.localRotation * Quaternion.Euler(0f, 0f, -360f * Time.unscaledDeltaTime / duration);
	}
}
