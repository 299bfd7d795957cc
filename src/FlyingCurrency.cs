/*
 * Flies a set of currency sprites between a currency holder and a target, which may be drawn by
 * different cameras, then destroys itself. InternalShow works out start and end points in one
 * camera's world space, sets the sprite for the currency, picks a random swing per sprite and
 * locks input. animate moves the sprites along swung paths. Input is unlocked once, when the
 * flight ends or when the object is destroyed. A sound loop runs alongside for one currency code.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class FlyingCurrency : MonoBehaviour
{
    [SerializeField] private List<Transform> m_currencyTransforms = new List<Transform>();
    [SerializeField] private List<SpriteRenderer> m_currencySprites = new List<SpriteRenderer>();

	[SerializeField] private TinyDictionary.StringSprite m_sprites = new TinyDictionary.StringSprite();

	private Vector3 m_startPos = Vector3.zero;
	private Vector3 m_endPos = Vector3.zero;
	
	private string m_currency = string.Empty;
	private int m_amount;
	
	/// <summary>
	/// One random swing per transform, which bends that sprite's path.
	/// </summary>
	private List<float> m_swings = new List<float>();
	/// <summary>
	/// Pairs each InputLock with exactly one InputUnlock, whichever of animate's end or OnDestroy
	/// comes first.
	/// </summary>
	private bool m_flyingCounted = false;
	private static int s_FlyingCount = 0;
	private Coroutine m_soundRoutine;
	
	public static void Show(string currency, int amount, bool spend, GameObject currencyHolder, GameObject target, bool convertForHolder = false)
	{
		if (currencyHolder == null || target == null)
        {
            return;
        }
		
		GameObject root = Instantiate(Resources.Load<GameObject>("FlyingCurrency"));
        if (root != null)
        {
            FlyingCurrency op = root.GetComponent<FlyingCurrency>();
            op.InternalShow(currency, amount, spend, currencyHolder, target, convertForHolder);
        }
	}

    private void InternalShow(string currency, int amount, bool spend, GameObject currencyHolder, GameObject target, bool convertForHolder)
    {
		Camera currencyCam = Utils.GetCameraForLayer(currencyHolder.layer, target.layer);
		Camera targetCam = Utils.GetCameraForLayer(target.layer, currencyHolder.layer);
		
		// Lowercased for the sprite lookup and the sound switch.
		m_currency = currency.ToLower();
		
		// Without conversion, the target is mapped into the holder camera's world through viewport
		// coordinates. Spending flies from holder to target; earning flies from target to holder.
		if (!convertForHolder)
		{
			Vector3 viewportPosition = targetCam.WorldToViewportPoint(target.transform.position);
			Vector3 convertedPosition = currencyCam.ViewportToWorldPoint(viewportPosition);
			
			if (spend)
			{
				m_startPos = currencyHolder.transform.position;
				m_endPos = convertedPosition;
			}
			else
			{
				m_startPos = convertedPosition;
				m_endPos = currencyHolder.transform.position;
			}
		}
		else
		{
			Vector3 viewportPosition = currencyCam.WorldToViewportPoint(currencyHolder.transform.position);
			Vector3 convertedPosition = targetCam.ViewportToWorldPoint(viewportPosition);
			
			if (spend)
			{
				m_endPos = target.transform.position;
				m_startPos = convertedPosition;
			}
			else
			{
				m_endPos = convertedPosition;
				m_startPos = target.transform.position;
			}
		}

		m_amount = Mathf.Abs(amount);
		
		Sprite sprite = m_sprites[m_currency];

		for(int i = 0; i < m_currencySprites.Count; i++)
		{
			m_currencySprites[i].sprite = sprite;
			if(convertForHolder)
            {
                // Sorting layer 0 is the default layer; otherwise the sprites draw on UIEffects.
                m_currencySprites[i].sortingLayerID = 0;
            }
            else
            {
                m_currencySprites[i].sortingLayerName = "UIEffects";
            }
        }

		m_swings.Clear();

		for (int i = 0; i < m_currencyTransforms.Count; i++)
        {
			m_currencyTransforms[i].gameObject.SetActive(false);
			// RandomController is given the bounds 0.2 and -0.2.
			m_swings.Add(RandomController.GetFloat(0.2f, -0.2f));
		}
		
        if (m_flyingCounted == false)
        {
		    GameSystem.InputLock();
            s_FlyingCount++;
            m_flyingCounted = true;
        }

		StartCoroutine(animate());
		m_soundRoutine = StartCoroutine(soundRoutine());
    }
	
	private IEnumerator soundRoutine()
	{
		while (true)
		{
			switch(m_currency)
			{
				case "ca":
					SoundController.PlayEffect("Money Flying", 0.5f);
					break;
			}
			yield return new WaitForSeconds(0.3f);
		}
	}

    private IEnumerator animate()
    {
		// Time runs at double speed here, so a length of 2 lasts one real second.
		float start = Time.time * 2f;
		// The number of sprites used is the amount clamped to 1..32, then limited to the
		// transforms present.
		int count = (int)Mathf.Clamp(m_amount, 1f, 32f);
		// Stagger between sprites: with 5 transforms, each sprite trails the previous one by 0.25.
		float countTime = 1f / (m_currencyTransforms.Count - 1);
		// An amount of 4 gives 1.5 doubled units (0.75 s); an amount of 8 or more gives 2 (1 s).
		float length = Mathf.Clamp(m_amount * 0.125f, 0f, 1f) + 1f;
		
		int spriteIterator = 0;
		int tempIterator = 0;
		float spriteTrigger = start;
		float tempPercent = 0;

		for (int i = 0; i < Mathf.Min(count, m_currencyTransforms.Count); i++)
        {
            m_currencyTransforms[i].gameObject.SetActive(true);
        }
		
		while (Time.time * 2f - start < length)
        {
            // Each inner span lasts countTime * 8 doubled units. After it, the slot order shifts
            // by one, and the outer length is checked only then.
            while (Time.time * 2f - spriteTrigger < countTime * 8f)
			{
				for (int i = 0; i < Mathf.Min(count, m_currencyTransforms.Count); i++)
				{
					tempIterator = (int)Mathf.Repeat(i - spriteIterator, Mathf.Min(count, m_currencyTransforms.Count));
					
					tempPercent = Time.time * 2f - start;
					// In the first unit the sprites set off one after another, and in the last
					// unit they arrive one after another; between these, each cycles round its
					// path.
					if(tempPercent <= 1f)
					{
						tempPercent = Mathf.Clamp01(tempPercent - i * countTime);
					}
					else if(tempPercent >= length - 1f)
					{
						tempPercent = Mathf.Clamp01(tempPercent - i * countTime - (length - 2f));
					}
					else
					{
						tempPercent = Mathf.Repeat(tempPercent - i * countTime, 1f);
					}
					
					m_currencyTransforms[tempIterator].position = Utils.SwingV3(m_startPos, m_endPos, m_swings[tempIterator], Utils.Smooth01(tempPercent));
					// Scale peaks at 1 mid-path (percent 0.5) and falls to 0.5 at both ends.
					m_currencyTransforms[tempIterator].localScale = Vector3.Lerp(Vector3.one * 0.5f, Vector3.one, 1f - Mathf.Abs(tempPercent * 2f - 1f)); 
				}
			
                yield return null;
            }
            
			spriteTrigger = Time.time * 2f;
			spriteIterator += 1;
        }
		
		for (int i = 0; i < m_currencyTransforms.Count; i++)
        {
            m_currencyTransforms[i].gameObject.SetActive(false);
        }
		
        if (m_flyingCounted)
        {
            m_flyingCounted = false;
            s_FlyingCount--;
            GameSystem.InputUnlock();
        }
		
		Destroy(gameObject);
    }
	
	private void OnDestroy()
	{
		// Stops the sound loop and releases the input lock if the flight was cut off before its
		// end.
		if (m_soundRoutine != null)
		{
			StopCoroutine(m_soundRoutine);
		}
		
        if (m_flyingCounted)
        {
            m_flyingCounted = false;
            s_FlyingCount--;
            GameSystem.InputUnlock();
        }
	}
}
