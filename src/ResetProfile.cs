/*
 * Destroys its own object on Awake; ResetMyProfile does nothing.
 */
using UnityEngine;

public class ResetProfile : MonoBehaviour
{
	void Awake()
	{
		Destroy(gameObject);
	}

	public void ResetMyProfile()
	{
	}
}
