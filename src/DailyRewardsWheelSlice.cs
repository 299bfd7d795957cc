/*
 * Draws one wheel slice. Setup resolves the reward id, writes the amount on the top label and the
 * localized reward name on the bottom one, then bends both labels with skew and curve effects
 * sized to their text. FD, TP and LS are used directly; any other id names a nested reward pool
 * from which one item is picked at random and its crafting-item sprite shown. IsSelected toggles
 * the highlight that the spinner moves as the wheel turns.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardsWheelSlice : MonoBehaviour
{
	[SerializeField]
	private Text m_titleTop;

	[SerializeField]
	private Text m_titleBottom;

	[SerializeField]
	private GameObject m_highlight;

	[SerializeField]
	private Image m_itemImage;

	private bool m_bSelected;

	private DailyRewardsRewardPoolItemDefinition m_itemDef;

	private string m_rewardItemId;

	private SkewEffect m_skewTop;

	private SkewEffect m_skewBottom;

	private CurveEffect m_curveTop;

	private CurveEffect m_curveBottom;

	private const float SkewForText = 200f;

	public bool IsSelected
	{
		get
		{
			return m_bSelected;
		}
		set
		{
			if (value != m_bSelected)
			{
				m_bSelected = value;
				m_highlight.SetActive(m_bSelected);
			}
		}
	}

	public string RewardId
	{
		get
		{
			return m_rewardItemId;
		}
	}

	public int RewardAmount
	{
		get
		{
			return m_itemDef.amount;
		}
	}

	public void Setup(DailyRewardsRewardPoolItemDefinition itemDef)
	{
		m_itemDef = itemDef;
		SetupRewardItem();
		SetupText();
		// The IsSelected setter only acts on a change, so the highlight object is synced here
		// directly.
		m_highlight.SetActive(m_bSelected);
	}

	private float GetSkewForText(Text text)
	{
		// Returns 0 when there is no text or it has not been laid out yet.
		if (text == null || string.IsNullOrEmpty(text.text) || text.cachedTextGenerator.characterCountVisible == 0 || text.cachedTextGenerator.lineCount == 0)
		{
			return 0f;
		}
		// Integer division: 23 visible characters on 2 lines gives 11; with font size 30 the
		// result is 900 / 200 * 11 = 49.5.
		float charsPerLine = text.cachedTextGenerator.characterCountVisible / text.cachedTextGenerator.lineCount;
		float size = text.fontSize;
		size *= size;
		return size / SkewForText * charsPerLine;
	}

	private void SetupText()
	{
		if (m_skewTop == null)
		{
			m_skewTop = m_titleTop.GetComponent<SkewEffect>();
		}
		if (m_skewBottom == null)
		{
			m_skewBottom = m_titleBottom.GetComponent<SkewEffect>();
		}
		if (m_curveTop == null)
		{
			m_curveTop = m_titleTop.GetComponent<CurveEffect>();
		}
		if (m_curveBottom == null)
		{
			m_curveBottom = m_titleBottom.GetComponent<CurveEffect>();
		}
		m_titleTop.text = m_itemDef.amount.ToString();
		switch (m_rewardItemId)
		{
		case "FD":
			m_titleBottom.text = Utils.Localize("Resource_food_resource");
			break;
		case "LS":
			m_titleBottom.text = Utils.Localize("Resource_lavastone_resource");
			break;
		case "TP":
			m_titleBottom.text = Utils.Localize("Resource_techpoints_resource");
			break;
		default:
			m_titleBottom.text = Utils.Localize("Resource_" + m_rewardItemId);
			break;
		}
		// Layout must be current so the cached text generator holds fresh character and line
		// counts.
		Canvas.ForceUpdateCanvases();
		float skewForText = GetSkewForText(m_titleTop);
		// Both lower corners move inward by the same amount, narrowing the label's bottom edge.
		m_skewTop.lowerLeftOffset = new Vector2(skewForText, 0f);
		m_skewTop.lowerRightOffset = new Vector2(0f - skewForText, 0f);
		m_curveTop.strength = skewForText;
		skewForText = GetSkewForText(m_titleBottom);
		m_skewBottom.lowerLeftOffset = new Vector2(skewForText, 0f);
		m_skewBottom.lowerRightOffset = new Vector2(0f - skewForText, 0f);
		m_curveBottom.strength = skewForText;
	}

	private void SetupRewardItem()
	{
		if (m_itemDef.id == "FD" || m_itemDef.id == "TP" || m_itemDef.id == "LS")
		{
			m_rewardItemId = m_itemDef.id;
			return;
		}
		DailyRewardsRewardPoolDefinition rewardPool = DataStorage.DailyRewards.GetRewardPool(m_itemDef.id);
		// RewardId becomes this random pick, so the item paid out is fixed at Setup, not at spin
		// time.
		m_rewardItemId = rewardPool.items.GetRandom().id;
		if (m_itemImage.sprite != null)
		{
			AssetLoader.ReturnAsset(this);
		}
		m_itemImage.sprite = AssetLoader.GetSprite(DataStorage.GetCraftingItem(m_rewardItemId).sprite, this);
		m_itemImage.SetNativeSize();
		m_itemImage.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
	}

	private void OnDestroy()
	{
		AssetLoader.ReturnAsset(this);
	}
}
