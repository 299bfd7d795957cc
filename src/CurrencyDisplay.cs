/*
 * Shows one currency's balance as text, optionally with a maximum, and counts it up or down over
 * time when the balance changes. OnEnable reads the saved balance and maximum once definitions are
 * loaded, then listens for CurrencyUpdated. Each update restarts a coroutine that counts from the
 * amount on screen to the new value. When a count finishes, or the display is disabled first, it
 * raises the earned or spent event for the currency. A static list of enabled displays lets other
 * code ask whether a display will raise those events, and lets LockCurrency hold a display's
 * count.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CurrencyDisplay : MonoBehaviour
{
	[SerializeField] private string m_currency = string.Empty;
	[SerializeField] private Text m_text = null;
	[SerializeField] private Image m_meter = null;
	[SerializeField] private float m_animationTime = 1f;
	
	[SerializeField] private Animator m_Animator = null;

	/// <summary>
	/// Displays are added at the end of a loaded OnEnable and removed in OnDisable; Add skips
	/// duplicates and Remove skips absent entries.
	/// </summary>
	private static List<CurrencyDisplay> s_currencyDisplayList = new List<CurrencyDisplay>();

    public static void AddToList(CurrencyDisplay display)
    {
        if (!s_currencyDisplayList.Contains(display)) s_currencyDisplayList.Add(display);
    }

    public static void RemoveFromList(CurrencyDisplay display)
    {
        if (s_currencyDisplayList.Contains(display)) s_currencyDisplayList.Remove(display);
    }

    /// <summary>
    /// True when any listed display shows this currency. That display raises the earned or spent
    /// event after its own count, so other effects can leave the event to it.
    /// </summary>
    public static bool CanTriggerEventForCurrency(string currency)
    {
        if (s_currencyDisplayList == null) return false;
        for (int i = 0; i < s_currencyDisplayList.Count; i++)
        {
            if (s_currencyDisplayList[i].GetCurrency() == currency) return true;
        }

        return false;
    }

    /// <summary>
    /// Only the first matching display is changed. Its count restarts from the amount on screen.
    /// While locked, the new coroutine sets the animator state but waits before counting; unlocking
    /// restarts it so the count runs.
    /// </summary>
    public static void LockCurrency(string currency,bool locked)
    {
        if (s_currencyDisplayList == null) return;
        for (int i = 0; i < s_currencyDisplayList.Count; i++)
        {
            if (s_currencyDisplayList[i].GetCurrency() == currency)
            {
                s_currencyDisplayList[i].m_locked = locked;
                s_currencyDisplayList[i].DoAnimation();
                return;
            }
        }
    }

	public string GetCurrency()
	{
		return m_currency;
	}

	private void OnEnable()
	{
		// Until definitions load, the maximum cannot be read, so the display only waits. It is not
		// listed and does not listen for updates until HandleDefinitionsLoaded runs this method
		// again.
		if (DataStorage.Loaded == false)
		{
			EventManager.Load.DefinitionLoaded += HandleDefinitionsLoaded;
			return;
		}
		
		if(DataStorage.MainControl.CurrenciesMaximum.ContainsKey(m_currency))
		{
			m_max = DataStorage.MainControl.CurrenciesMaximum[m_currency];
		}
		else
		{
			// A maximum of zero makes SetText show the plain number.
			m_max = 0;
		}
		
		m_value = GameSave.GetCurrency(m_currency);
		DebugTool.Log("<color=cyan>Showing</color> " + m_currency + " value: " + m_value);
		// Starting the shown amount at the balance makes the first update count from it rather
		// than from zero.
		m_currencyAnimationAmount = m_value;
		SetText(m_value);

		EventManager.System.CurrencyUpdated += HandleCurrencyUpdated;

        AddToList(this);
	}

    private void HandleDefinitionsLoaded()
    {
        OnEnable();
        EventManager.Load.DefinitionLoaded -= HandleDefinitionsLoaded;
    }

    private void OnDisable()
    {
        EventManager.Load.DefinitionLoaded -= HandleDefinitionsLoaded;
        
		EventManager.System.CurrencyUpdated -= HandleCurrencyUpdated;
		
		// A flag that is still set means a count was cut off before its end, so the event its end
		// would raise is raised here instead.
		if (m_currencyAnimationAdd)
		{
			EventManager.System.OnCurrencyEarned(m_currency);
			DebugTool.Log("<color=green>add</color> " + m_currency + " : " + m_value);
			m_currencyAnimationAdd = false;
		}
		
		if (m_currencyAnimationSubstract)
		{
			EventManager.System.OnCurrencySpent(m_currency);
			DebugTool.Log("<color=red>not add</color>" + m_currency + " : " + m_value);
			m_currencyAnimationSubstract = false;
		}

        RemoveFromList(this);
    }

	private void HandleCurrencyUpdated(string currency, int amount)
	{
		if (currency == m_currency)
		{
			m_value = amount;
			DoAnimation();
		}
	}

	private void SetText(int value)
	{
		if (m_text == null)
		{
			return;
		}

		if (m_max > 0)
		{
			m_text.text = Utils.Localize("Currency_MaxLabel", new[] {Utils.NumberFormat(value), Utils.NumberFormat(m_max)});
		}
		else
		{
			m_text.text = Utils.NumberFormat(value);
		}
	}

	private void DoAnimation()
	{
		// The new count starts from m_currencyAnimationAmount, the figure on screen, so an update
		// mid-count continues from there. Flags set by the stopped count stay set and are raised
		// by the new one.
		if (m_currencyCoroutine != null)
        {
            StopCoroutine(m_currencyCoroutine);
        }

        m_currencyCoroutine = StartCoroutine(currencyAnimation(m_currencyAnimationAmount, m_value));
	}

	private IEnumerator currencyAnimation(int start, int end)
    {
		// Length grows with the change. A change of 8 gives (1 + 1) * 0.5 = 1 times
		// m_animationTime, any change of 24 or more caps at (3 + 1) * 0.5 = 2 times, and no change
		// gives 0.5 times.
		float length = (Mathf.Clamp(Mathf.Abs(end - start) * 0.125f, 0f, 3f) + 1f) * 0.5f * m_animationTime;
		// Mathf.Sign returns 1 for zero, so an unchanged value is set apart: it is neither an add
		// nor a subtraction.
		int operation = end == start ? 0 : (int)Mathf.Sign(end - start);
		
		if (operation > 0)
		{
			m_currencyAnimationAdd = true;
		}
		else if (operation < 0)
		{
			m_currencyAnimationSubstract = true;
		}
		
		// The animator's Operation is 1 for a rise, -1 for a fall and 0 otherwise; it is set back
		// to 0 once the count ends.
		m_Animator.SetInteger("Operation", operation);

        while (m_locked)
        {
            yield return null;
        }
        
        float startTime = Time.time;
        while (Time.time - startTime < length)
        {
			m_currencyAnimationAmount = Mathf.FloorToInt(start + (end - start) * Utils.Pinch01((Time.time - startTime) / length));
			SetText(m_currencyAnimationAmount);
            yield return null;
        }
		
		if (m_currencyAnimationAdd)
		{
			EventManager.System.OnCurrencyEarned(m_currency);
			DebugTool.Log("<color=green>add</color> " + m_currency + " : " + m_value);
			m_currencyAnimationAdd = false;
		}
		
		if (m_currencyAnimationSubstract)
		{
			EventManager.System.OnCurrencySpent(m_currency);
			DebugTool.Log("<color=red>not add</color> " + m_currency + " : " + m_value);
			m_currencyAnimationSubstract = false;
		}
		
		m_Animator.SetInteger("Operation", 0);

		// The loop can stop a frame short of the end, so the final figure is set exactly.
		m_currencyAnimationAmount = end;
		SetText(end);
        m_currencyCoroutine = null;
    }

	/// <summary>
	/// Set by LockCurrency; holds a count before it starts.
	/// </summary>
	private bool m_locked = false;

	/// <summary>
	/// m_value is the balance being counted to; m_currencyAnimationAmount is the figure on screen.
	/// </summary>
	private int m_value;
	private int m_max;
	private Coroutine m_currencyCoroutine;
	private int m_currencyAnimationAmount;
	
	/// <summary>
	/// Pending earned and spent events, set when a count starts and cleared once raised.
	/// </summary>
	private bool m_currencyAnimationAdd = false;
	private bool m_currencyAnimationSubstract = false;
}
