/*
 * Turns a button into a price tag for a currency: it shows the price, and on click it either
 * spends the price (m_handleSpend) or only checks the balance. A failure invokes m_onFailure at
 * once. A success invokes m_onButtonClicked and then waits for the next CurrencySpent event of the
 * currency before invoking m_onSuccess. For the currency "RM", the label shows m_realMoneyCost or
 * a decimal price, and the balance check is skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

[ExecuteInEditMode]
public class CurrencySpendButton : MonoBehaviour
{
	public string m_currency = string.Empty;
	public int m_cost = 0;
	
	public bool m_handleSpend = false;
	
	public UnityEvent m_onSuccess;
	public UnityEvent m_onFailure;
	public UnityEvent m_onDelayed;

    public UnityEvent m_onButtonClicked;
	
	public string m_reason = string.Empty;

	/// <summary>
	/// Price after any discount for m_id; the spend and balance checks below use it too.
	/// </summary>
	public int Cost { get { return GameSave.CalculateDiscount(m_id, m_cost); } }
	[SerializeField] private Text m_text = null;
	public int m_currencyOffset = 1;

	public string m_userCurrency = string.Empty;

	public string m_id = string.Empty;

	public string m_realMoneyCost = string.Empty;

	[SerializeField] private Color m_canSpend = Color.green;
	[SerializeField] private Color m_cantSpend = Color.red;
	
	private Button m_button;
	/// <summary>
	/// Set while the click listener is attached, so OnEnable adds it only once and OnDisable
	/// removes only what was added.
	/// </summary>
	private bool m_assigned = false;
	private Image m_image;
	public Button GetButton
	{
		get
		{
			return m_button;
		}
	}
	
	public void OnEnable()
	{
		if(m_button == null)
		{
			m_button = transform.GetComponent<Button>();
		}
		if(m_image == null)
		{
			m_image = transform.GetComponent<Image>();
		}
		
		if(m_button != null && !m_assigned)
		{
			m_assigned = true;
			m_button.onClick.AddListener(HandleButton);
		}

		if (m_text != null)
		{
			if (m_currency == "RM")
			{
				if (!string.IsNullOrEmpty(m_realMoneyCost))
				{
					m_text.text = m_realMoneyCost;
				}
				else
				{
					// With no text given, m_cost is divided by m_currencyOffset and shown with two
					// decimals: a cost of 199 with an offset of 100 shows 1.99.
					m_text.text = Convert.ToString(((float)m_cost/(float)m_currencyOffset).ToString("F2"));
				}
			}
			else
			{
				m_text.text = Utils.NumberFormat(Cost);
			}
		}
		
		EventManager.System.CurrencyUpdated += HandleCurrencyUpdated;
	}

	/// <summary>
	/// Refreshes the label from the current cost fields, as OnEnable does, without touching any
	/// listener.
	/// </summary>
	public void Setup()
	{
		if (m_text != null)
		{
			if (m_currency == "RM")
			{
				if (!string.IsNullOrEmpty(m_realMoneyCost))
				{
					m_text.text = m_realMoneyCost;
				}
				else
				{
					m_text.text = Convert.ToString(((float)m_cost/(float)m_currencyOffset).ToString("F2"));
				}
			}
			else
			{
				m_text.text = Utils.NumberFormat(Cost);
			}
		}
	}
	
	private void OnDisable()
	{
		if(m_button != null && m_assigned)
		{
			m_assigned = false;
			m_button.onClick.RemoveListener(HandleButton);
		}
		EventManager.System.CurrencyUpdated -= HandleCurrencyUpdated;
	}

	/// <summary>
	/// The spent subscription is cleared here because OnDisable leaves a pending wait in place, so
	/// a disabled button can still get its success.
	/// </summary>
	private void OnDestroy()
	{
		m_onSuccess.RemoveAllListeners();
        EventManager.System.CurrencyUpdated -= HandleCurrencyUpdated;
		EventManager.System.CurrencySpent -= HandleCurrencySpent;
	}

	private void HandleCurrencyUpdated(string currency, int amount)
	{
	}

	public void HandleButton()
	{
		// A free button (no currency, or a raw m_cost of 0 before any discount) succeeds at once
		// without waiting for an event.
		if(string.IsNullOrEmpty(m_currency) || m_cost == 0)
		{
			if(m_onSuccess != null)
			{
				m_onSuccess.Invoke();
			}
			return;
		}
		
		// m_onSuccess waits for the next spent event of this currency, raised after the display or
		// floating effect finishes. Only a spend or a passed check waits, and clicks before that
		// event share one wait.
		if(m_handleSpend)
		{
			if(GameSave.UseCurrency(m_currency, Cost, m_reason, gameObject) == false)
			{
				if(m_onFailure != null)
				{
					m_onFailure.Invoke();
				}
			}
			else
			{
				EventManager.System.CurrencySpent -= HandleCurrencySpent;
				EventManager.System.CurrencySpent += HandleCurrencySpent;
                if (m_onButtonClicked != null)
                {
                    m_onButtonClicked.Invoke();
                }
            }
		}
		else
		{
			// Check-only mode compares the balance with the discounted Cost and deducts nothing;
			// an "RM" price always passes.
			if(m_currency != "RM" && GameSave.GetCurrency(m_currency) < Cost)
			{
				if(m_onFailure != null)
				{
					m_onFailure.Invoke();
				}
			}
			else
			{
				EventManager.System.CurrencySpent -= HandleCurrencySpent;
				EventManager.System.CurrencySpent += HandleCurrencySpent;
                if (m_onButtonClicked != null)
                {
                    m_onButtonClicked.Invoke();
                }
            }
		}
	}

	private void HandleCurrencySpent(string currency)
	{
		if(currency == m_currency)
		{
			// Unsubscribing before the success listeners run gives one success per wait.
			EventManager.System.CurrencySpent -= HandleCurrencySpent;
			
			if(m_onSuccess != null)
			{
				m_onSuccess.Invoke();
			}
		}
	}
}
