using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar filled to a fraction, from 0 (empty) to 1 (full).
/// </summary>
public class ProgressBar : MonoBehaviour
{
	[SerializeField] private Image m_fill = null;

	public float percent
	{
		get { return m_fill.fillAmount; }
		set { m_fill.fillAmount = Mathf.Clamp01(value); }
	}
}
