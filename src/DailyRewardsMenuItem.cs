/*
 * Shows one day of a daily-rewards calendar. Setup stores the day's definition, works out its
 * state from the saved reward day and last-collection time, and styles the image, background,
 * checkmark, day number and amount text to match. While the state is Available, Update pulses the
 * image; SelectItem claims the item through a game event, or hides the parent menu. The sprite is
 * borrowed from AssetLoader under this component and handed back on re-setup and on destroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardsMenuItem : MonoBehaviour
{
	public enum State
	{
		Acquired,
		Waiting,
		Available,
		Unavailable
	}

	[SerializeField]
	private Image m_itemImage;

	[SerializeField]
	private Image m_checkmarkImage;

	[SerializeField]
	private Text m_dayNumText;

	[SerializeField]
	private Text m_amountText;

	private DailyRewardsMenu parentMenu;

	private DailyRewardsItemDefinition m_itemDef;

	private State m_state;

	private bool m_bClaimed;

	private float m_counter;

	public void SelectItem()
	{
		// An item that can't be claimed, or was already claimed, closes the menu instead; a second
		// tap before the next Setup therefore never raises the event twice.
		if (m_state != State.Available || m_bClaimed)
		{
			if (parentMenu != null)
			{
				parentMenu.Hide();
			}
		}
		else
		{
			m_bClaimed = true;
			EventManager.Game.OnDailyRewardItemSelected(m_itemDef);
		}
	}

	public void Setup(DailyRewardsItemDefinition itemDef, DailyRewardsMenu from)
	{
		m_itemDef = itemDef;
		m_state = DetermineState();
		m_bClaimed = false;
		parentMenu = from;
		if (m_itemImage.sprite != null)
		{
			AssetLoader.ReturnAsset(this);
		}
		m_itemImage.sprite = AssetLoader.GetSprite(m_itemDef.sprite, this);
		m_itemImage.SetNativeSize();
		// Images larger than 70 in either dimension are fitted into a 70x70 box with aspect kept;
		// smaller ones keep native size.
		if (m_itemImage.rectTransform.sizeDelta.x > 70f || m_itemImage.rectTransform.sizeDelta.y > 70f)
		{
			m_itemImage.preserveAspect = true;
			m_itemImage.rectTransform.sizeDelta = new Vector2(70f, 70f);
		}
		m_itemImage.color = ((m_state != State.Unavailable) ? Color.white : new Color(1f, 1f, 1f, 0.4f));
		Image background = GetComponent<Image>();
		if (background != null)
		{
			background.color = ((m_state != State.Unavailable) ? Color.white : new Color(0.65f, 0.65f, 0.65f, 1f));
		}
		m_checkmarkImage.gameObject.SetActive(m_state == State.Acquired);
		// day is zero-based, so day 0 shows as 1.
		m_dayNumText.text = (m_itemDef.day + 1).ToString();
		int amount = itemDef.GetParameterAsInt();
		// The amount label stays empty for amounts of 1 or less.
		m_amountText.text = ((amount > 1) ? Utils.Localize("DailyReward_AmountCounter", amount.ToString()) : string.Empty);
	}

	private void Update()
	{
		if (m_state != State.Available)
		{
			m_itemImage.transform.localScale = Vector3.one;
			return;
		}
		// Three radians per unscaled second keeps the pulse running at timeScale 0; one cycle
		// lasts about 2.1 s and scale swings between 0.8 and 1.2, with wrapping keeping the
		// counter small.
		m_counter += Time.unscaledDeltaTime * 3f;
		if (m_counter > (float)Math.PI * 2f)
		{
			m_counter -= (float)Math.PI * 2f;
		}
		m_itemImage.transform.localScale = new Vector3(1f + (float)Math.Sin(m_counter) * 0.2f, 1f + (float)Math.Sin(m_counter) * 0.2f, 1f);
	}

	private void OnDestroy()
	{
		if (m_itemImage.sprite != null)
		{
			AssetLoader.ReturnAsset(this);
		}
	}

	/// <summary>
	/// Earlier days are Acquired and later ones Unavailable; the current day is Available once
	/// 86400 server seconds have passed since the last collection, else Waiting, except that day 0
	/// is Available while the saved day is 0.
	/// </summary>
	private State DetermineState()
	{
		int day = m_itemDef.day;
		if (day == 0 && GameSave.DailyRewards.Day == 0)
		{
			return State.Available;
		}
		if (day < GameSave.DailyRewards.Day)
		{
			return State.Acquired;
		}
		if (day > GameSave.DailyRewards.Day)
		{
			return State.Unavailable;
		}
		return ((GameSystem.GetRealServerDateTime() - GameSave.DailyRewards.TimeLastCollected).TotalSeconds >= 86400.0) ? State.Available : State.Waiting;
	}
}
