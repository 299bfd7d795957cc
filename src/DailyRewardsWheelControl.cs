/*
 * Drives the reward-wheel window. Open shows it and fills the wheel from a reward pool; Spin waits
 * until no opening, closing or spin is in progress, then spins to a random slice with extra turns.
 * When the spinner stops, the handler unsubscribes, plays a sound and raises the spin-complete
 * event with the slice's reward.
 */
using System.Collections;
using UnityEngine;

public class DailyRewardsWheelControl : MonoBehaviour
{
	[SerializeField]
	private DailyRewardsWheelSpinner m_wheelSpinner;

	[SerializeField]
	private Animator m_windowAnimator;

	private bool m_bSpinning;

	private bool m_bWaitingToSpin;

	public bool Show
	{
		get
		{
			return m_windowAnimator.GetBool("Open");
		}
		private set
		{
			m_windowAnimator.SetBool("Open", value);
		}
	}

	public bool Transitioning
	{
		get
		{
			if (m_bSpinning)
			{
				return true;
			}
			AnimatorStateInfo currentAnimatorStateInfo = m_windowAnimator.GetCurrentAnimatorStateInfo(0);
			return currentAnimatorStateInfo.IsName("Opening") || currentAnimatorStateInfo.IsName("Closing") || currentAnimatorStateInfo.IsName("WinOpening") || currentAnimatorStateInfo.IsName("WinClosing");
		}
	}

	public void Open(DailyRewardsRewardPoolDefinition rewardPoolDef)
	{
		if (!Transitioning)
		{
			Show = true;
			m_wheelSpinner.Setup(rewardPoolDef);
		}
	}

	public void Spin()
	{
		// Keeps repeated Spin calls from queuing several coroutines.
		if (!m_bWaitingToSpin)
		{
			StartCoroutine(_WaitToSpin());
		}
	}

	private IEnumerator _WaitToSpin()
	{
		m_bWaitingToSpin = true;
		while (Transitioning)
		{
			yield return 0;
		}
		int spinTo = RandomController.GetInt(m_wheelSpinner.SliceCount);
		int extra = RandomController.GetInt(8, 5);
		m_bSpinning = true;
		// Subscribed per spin and removed in HandleWheelStopped, so the event fires once per spin.
		m_wheelSpinner.OnSpinDone += HandleWheelStopped;
		m_wheelSpinner.SpinAt(spinTo, extra);
		m_bWaitingToSpin = false;
	}

	private void HandleWheelStopped(DailyRewardsWheelSlice slice)
	{
		SoundController.PlayEffect("congrats");
		m_bSpinning = false;
		m_wheelSpinner.OnSpinDone -= HandleWheelStopped;
		EventManager.Game.OnDailyRewardWheelSpinComplete(slice.RewardId, slice.RewardAmount);
	}
}
