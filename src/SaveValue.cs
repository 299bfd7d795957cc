/// <summary>
/// One entry of the game save as stored text. Changed marks a value that differs from what is
/// stored; Saving marks a value handed to the client to be written.
/// </summary>
public class SaveValue
{
	string m_value;

	public SaveValue(string value, bool changed, bool saving)
	{
		m_value = value;
		Changed = changed;
		IsSaving = saving;
	}

	public SaveValue(int value, bool changed, bool saving) : this(value.ToString(), changed, saving)
	{
	}

	public string StringValue
	{
		get { return m_value; }
	}

	public bool Changed { get; private set; }

	public bool IsSaving { get; private set; }

	/// <summary>
	/// An unreadable number reads as 0.
	/// </summary>
	public int GetInt()
	{
		int value;
		int.TryParse(m_value, out value);
		return value;
	}

	public void Set(string value)
	{
		if (m_value == value)
		{
			return;
		}
		m_value = value;
		Changed = true;
	}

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
