/// <summary>
/// One currency balance of the save, with the same Changed and Saving marks as a SaveValue.
/// </summary>
public class CurrencyValue
{
	int m_value;

	public CurrencyValue(int value, bool changed)
	{
		m_value = value;
		Changed = changed;
	}

	public int Value
	{
		get { return m_value; }
		set
		{
			if (m_value == value)
			{
				return;
			}
			m_value = value;
			Changed = true;
		}
	}

	public bool Changed { get; private set; }

	public bool IsSaving { get; private set; }

	public void Saving()
	{
		Changed = false;
		IsSaving = true;
	}

	public void Saved()
	{
		IsSaving = false;
	}
}
