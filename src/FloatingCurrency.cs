/*
 * Spawns a rising "+N" or "-N" label at a target object, then raises the currency's earned or
 * spent event when it ends, unless an enabled CurrencyDisplay for that currency will. The label's
 * OnEnable starts the rise as soon as the prefab is instantiated. The rise waits for InternalShow
 * to set the text and the parent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FloatingCurrency : MonoBehaviour
{
	[SerializeField] private Text m_text = null;
    
	private bool m_setup;
	private bool m_triggered;
	private bool m_isSpending;
	private string m_currency = string.Empty;

	public static void Show(string currency, int amount, bool spend, GameObject target)
	{
		if (target == null)
        {
            return;
        }
		
		GameObject root = Instantiate(Resources.Load<GameObject>("FloatingCurrency"));
        if (root != null)
        {
            FloatingCurrency op = root.GetComponent<FloatingCurrency>();
            op.InternalShow(currency, amount, spend, target);
        }
	}

	private void InternalShow(string currency, int amount, bool spend, GameObject target)
    {
		transform.parent = target.transform;
		transform.position = target.transform.position;
		
		m_isSpending = spend;
		m_currency = currency;
		
		m_text.color = Color.white;
		// Amounts above 1 use the currency's _Multiple text key and others use _Single; the sign
		// comes from spend, not from the amount.
		m_text.text = (spend ? "-" : "+") + Utils.NumberFormat(amount) + " " + (amount > 1 ? Utils.Localize(currency.ToUpper() + "_Multiple") : Utils.Localize(currency.ToUpper() + "_Single"));
		
		m_setup = true;
    }

    private IEnumerator animate()
    {
		while(m_setup == false)
		{
			yield return null;
		}

		Vector3 original = transform.localPosition;
        // The label rises 50 local units over 2 seconds.
        Vector3 dest = original + new Vector3(0f, 50f, 0f);
        float started = Time.time;
        float length = 2f;
        while (Time.time - started <= length)
        {
            transform.localPosition = Vector3.Lerp(original, dest, (Time.time - started) / length);
            yield return null;
        }
		
		Trigger();
		Destroy(gameObject);
    }

	private void Trigger()
	{
		// Raises the event once, so the disable that destroying brings adds none, and only if no
		// display of this currency will raise it after its own animation.
		if(m_triggered)
		{
			return;
		}
		m_triggered = true;
		if(CurrencyDisplay.CanTriggerEventForCurrency(m_currency) == false)
		{
			if(m_isSpending)
			{
				EventManager.System.OnCurrencySpent(m_currency);
			}
			else
			{
				EventManager.System.OnCurrencyEarned(m_currency);
			}
		}
	}

	/// <summary>
	/// A label disabled early, for example along with its target, still raises the event once and
	/// is removed.
	/// </summary>
	private void OnDisable()
	{
		Trigger();
		Destroy(gameObject);
	}
	
	private void OnEnable()
	{
		StartCoroutine(animate());
	}
}
