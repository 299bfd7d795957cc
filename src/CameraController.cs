using UnityEngine;

/// <summary>
/// Moves the camera over the island.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static CameraController instance = null;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	/// <summary>
	/// Centres the camera on the point, keeping its depth.
	/// </summary>
	public void SetTarget(Vector3 target)
	{
		transform.position = new Vector3(target.x, target.y, transform.position.z);
	}
}
