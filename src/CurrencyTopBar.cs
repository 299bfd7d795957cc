/*
 * Gives static access to the food, lavastone and techpoints holder objects of the top bar enabled
 * last. Each accessor returns null while no top bar is enabled.
 */
using UnityEngine;

public class CurrencyTopBar : MonoBehaviour
{
	[SerializeField] private GameObject m_holderFood = null;
	[SerializeField] private GameObject m_holderLavastone = null;
	[SerializeField] private GameObject m_holderTechpoints = null;

	private static CurrencyTopBar s_instance = null;

	public static GameObject HolderFood()
	{
		if (s_instance == null)
		{
			return null;
		}

		return s_instance.m_holderFood;
	}

	public static GameObject HolderLavastone()
	{
		if (s_instance == null)
		{
			return null;
		}

		return s_instance.m_holderLavastone;
	}

	public static GameObject HolderTechpoints()
	{
		if (s_instance == null)
		{
			return null;
		}

		return s_instance.m_holderTechpoints;
	}

	/// <summary>
	/// Codes match case-sensitively: "FD", "LS" and "TP" pick the three holders, and any other code
	/// gives null.
	/// </summary>
	public static GameObject GetHolder(string code)
	{
		if (s_instance == null)
		{
			return null;
		}

		switch (code)
		{
		case "FD":
			return s_instance.m_holderFood;
		
		case "LS":
			return s_instance.m_holderLavastone;

		case "TP":
			return s_instance.m_holderTechpoints;

		default:
			return null;
		}
	}

	public static CurrencyTopBar instance
	{
		get
		{
			return s_instance;
		}
	}

	private void OnEnable()
	{
		s_instance = this;
	}
	
	private void OnDisable()
	{
		// Another top bar enabled afterwards stays the instance.
		if (s_instance == this)
		{
			s_instance = null;
		}
	}
}
