using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands the save's changed entries and currencies to the client to write: every few seconds,
/// when a save is forced, and when the game quits. While any lock is held nothing is handed on,
/// unless a forced save ignores the locks.
/// </summary>
public class SaveController : MonoBehaviour
{
	const float SaveInterval = 5f;

	static SaveController s_instance = null;
	static readonly HashSet<string> s_locks = new HashSet<string>();

	float m_nextSave;
	bool m_pending;

	public static bool Exists()
	{
		return s_instance != null;
	}

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		s_locks.Clear();
		EventManager.Save.GameSaved += GameSave.ValuesSaved;
		EventManager.Save.CurrenciesSaved += GameSave.CurrenciesSaved;
	}

	void OnDestroy()
	{
		EventManager.Save.GameSaved -= GameSave.ValuesSaved;
		EventManager.Save.CurrenciesSaved -= GameSave.CurrenciesSaved;
		s_instance = null;
	}

	void Update()
	{
		if (m_pending || Time.time >= m_nextSave)
		{
			Save(false);
		}
	}

	void OnApplicationQuit()
	{
		Save(false);
	}

	void Save(bool ignoreLock)
	{
		if (!GameSave.Loaded)
		{
			return;
		}
		if (s_locks.Count > 0 && !ignoreLock)
		{
			m_pending = true;
			return;
		}
		m_pending = false;
		m_nextSave = Time.time + SaveInterval;

		Dictionary<string, SaveValue> values = GameSave.TakeChangedValues();
		if (values.Count > 0)
		{
			EventManager.Save.OnGameSaveRequest(values);
		}
		Dictionary<string, CurrencyValue> currencies = GameSave.TakeChangedCurrencies();
		if (currencies.Count > 0)
		{
			EventManager.Save.OnCurrenciesSaveRequest(currencies);
		}
	}

	/// <summary>
	/// Saves now; while locked, the save waits for the last unlock unless ignoreLock.
	/// </summary>
	public static void ForceSave(bool ignoreLock = false)
	{
		if (s_instance != null)
		{
			s_instance.Save(ignoreLock);
		}
	}

	/// <summary>
	/// True while something is not yet saved.
	/// </summary>
	public static bool ShouldSave()
	{
		return GameSave.Loaded && GameSave.HasUnsaved();
	}

	public static void LockSave(string key)
	{
		s_locks.Add(key);
	}

	public static void UnlockSave(string key)
	{
		s_locks.Remove(key);
	}
}
