using UnityEngine;

/// <summary>
/// Moves the camera over the island: it glides to a target over a duration, can be locked against
/// the player's moves, and shakes.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static CameraController instance = null;

	bool m_locked = false;
	bool m_hasTarget = false;
	Vector3 m_target;
	Vector3 m_from;
	float m_duration;
	float m_elapsed;
	float m_shake;
	float m_shakeRolloff;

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

	public Transform MainCameraTransform
	{
		get { return transform; }
	}

	/// <summary>
	/// Glides the camera to the point over the duration in seconds (at once for none), keeping
	/// its depth.
	/// </summary>
	public void SetTarget(Vector3 target, float duration = 1f)
	{
		m_target = new Vector3(target.x, target.y, transform.position.z);
		m_from = transform.position;
		m_duration = duration;
		m_elapsed = 0f;
		m_hasTarget = true;
		if (duration <= 0f)
		{
			transform.position = m_target;
			m_hasTarget = false;
		}
	}

	/// <summary>
	/// True while the camera glides to its target and is farther from it than the distance.
	/// </summary>
	public bool TargetActive(float distance)
	{
		return m_hasTarget && ((Vector2)(m_target - transform.position)).magnitude > distance;
	}

	/// <summary>
	/// A locked camera does not follow the player's moves.
	/// </summary>
	public void SetCameraLock(bool locked)
	{
		m_locked = locked;
	}

	/// <summary>
	/// Shakes the camera for this frame.
	/// </summary>
	public void CameraShake(float intensity)
	{
		m_shake = Mathf.Max(m_shake, intensity);
		m_shakeRolloff = 0f;
	}

	/// <summary>
	/// Shakes the camera, the shake dying away over the seconds given.
	/// </summary>
	public void CameraShakeRolloff(float intensity, float seconds)
	{
		m_shake = intensity;
		m_shakeRolloff = seconds > 0f ? intensity / seconds : intensity;
	}

	void Update()
	{
		if (m_hasTarget)
		{
			m_elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(m_elapsed / m_duration);
			transform.position = Vector3.Lerp(m_from, m_target, t);
			m_hasTarget = t < 1f;
		}
		m_shake = m_shakeRolloff > 0f ? Mathf.Max(0f, m_shake - m_shakeRolloff * Time.deltaTime) : 0f;
	}
}
