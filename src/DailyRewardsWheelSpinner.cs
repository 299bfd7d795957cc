/*
 * Turns the wheel in slice units of 45 degrees, so 8 units is a full turn. SpinAt sets a
 * destination of r plus eight units per over-spin; Update eases towards it with SpinFunction at
 * ten units per unscaled second. SetAt applies each rotation, moves the highlight with a tick
 * sound as the slice under the pointer changes, and tilts the ticker. When the animation ends,
 * OnSpinDone receives the slice at the destination.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyRewardsWheelSpinner : MonoBehaviour
{
	[SerializeField]
	private List<DailyRewardsWheelSlice> m_slices;

	[SerializeField]
	private Transform m_ticker;

	public Action<DailyRewardsWheelSlice> OnSpinDone;

	private Transform m_myTrans;

	private Quaternion m_rotation = Quaternion.identity;

	private bool m_bAnimating;

	private float m_currentAnimationTime;

	private float m_animationTime;

	private float m_currentSource;

	private float m_currentDestination;

	private int m_currentSlice;

	public int SliceCount
	{
		get
		{
			return m_slices.Count;
		}
	}

	public DailyRewardsWheelSlice GetSlice(int i)
	{
		return m_slices[i];
	}

	public void Setup(DailyRewardsRewardPoolDefinition rewardPoolDef)
	{
		SetupImp(rewardPoolDef);
	}

	public void SpinAt(float r, int overSpin = 0)
	{
		// Duration equals distance, so a target of 2 with 5 over-spins (42 units) takes 4.2 s.
		m_animationTime = r + overSpin * 8f;
		m_currentAnimationTime = 0f;
		m_bAnimating = true;
		// Starts from the last destination reduced into 0..8, so each spin begins where the
		// previous one stopped.
		m_currentSource = Mathf.Repeat(m_currentDestination, 8f);
		m_currentDestination = r + overSpin * 8f;
	}

	public int GetIndexForRotation(float r)
	{
		// Example: r = 3 gives 7 - (int)2.5 = 5 before the modulo by 8.
		return Utils.Mod(7 - (int)(r - 0.5f), 8);
	}

	public float GetRotationForIndex(int i)
	{
		return Mathf.Repeat(8f - i, 8f);
	}

	private void Awake()
	{
		m_myTrans = GetComponent<Transform>();
	}

	private void SetupImp(DailyRewardsRewardPoolDefinition rewardPoolDef)
	{
		int count = rewardPoolDef.items.Count;
		for (int i = 0; i < m_slices.Count; i++)
		{
			if (i < count)
			{
				m_slices[i].Setup(rewardPoolDef.items[i]);
			}
		}
	}

	private float SpinFunction(float f, float length)
	{
		float x = Utils.Pinch01(f / length, 2.5f);
		return Mathf.Sin(x * length * 2f * (float)Math.PI + (float)Math.PI) * x * (0.07f / length) + x;
	}

	private void Update()
	{
		if (m_bAnimating)
		{
			m_currentAnimationTime += Time.unscaledDeltaTime * 10f;
			if (m_currentAnimationTime > m_animationTime)
			{
				// Clamping makes the equality test below exact, so completion runs once.
				m_currentAnimationTime = m_animationTime;
			}
			float f = SpinFunction(m_currentAnimationTime, m_animationTime);
			SetAt(Mathf.Lerp(m_currentSource, m_currentDestination, f));
			if (m_currentAnimationTime == m_animationTime)
			{
				m_bAnimating = false;
				int indexForRotation = GetIndexForRotation(m_currentDestination);
				if (OnSpinDone != null)
				{
					OnSpinDone(m_slices[indexForRotation]);
				}
			}
		}
	}

	private void SetAt(float r)
	{
		m_rotation = Quaternion.Euler(0f, 0f, r * 45f);
		m_myTrans.localRotation = m_rotation;
		if (m_bAnimating)
		{
			int indexForRotation = GetIndexForRotation(r);
			if (indexForRotation != m_currentSlice)
			{
				SoundController.PlayEffect("wheelspin");
				m_slices[m_currentSlice].IsSelected = false;
				m_slices[indexForRotation].IsSelected = true;
				m_currentSlice = indexForRotation;
			}
			// The ticker tilts up to 8 degrees, peaking at half units and resting within 1/6 unit
			// of whole values.
			float deflection = Mathf.Max(0f, Mathf.Abs(Mathf.Sin(r * (float)Math.PI)) * 2f - 1f);
			m_ticker.localRotation = Quaternion.Euler(0f, 0f, deflection * 8f);
		}
	}
}
