/*
 * Keeps game save data and currency balances in two JSON files under Unity's persistent data path,
 * and forwards cloud requests to LocalGameServer handlers. Awake registers the single instance and
 * subscribes to save and cloud events, and OnDestroy removes those subscriptions. The first
 * LoadingControlStarted event or Initialize call loads both files once, then raises the upgrade
 * and currency events. Each save request reads the matching file, merges the incoming values into
 * it and rewrites the whole file.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System;
using UnityEngine;

public class LocalClientPlugin : MonoBehaviour
{
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; a later Awake replaces it with the newest instance.
	/// </summary>
	static LocalClientPlugin s_instance = null;

	bool m_userLoaded;
	bool m_initialized;
	string m_lastJob = string.Empty;
	/// <summary>
	/// Relative to Application.persistentDataPath; holds a JSON object mapping string keys to
	/// string values.
	/// </summary>
	string m_savePath = "/data/data1.gm3s";
	/// <summary>
	/// Shares the save file's folder and holds a JSON object mapping currency keys to int amounts.
	/// </summary>
	string m_currencyPath = "/data/data2.gm3s";
	private MultiProgressTracker progressTracker = new MultiProgressTracker();

	public static bool Exists()
	{ return s_instance != null; }

	public static void Initialize()
	{
		// Does nothing before any Awake has run, so such a call is lost rather than queued.
		if (s_instance != null)
		{ s_instance._Initialize(); }
	}

	void HandleInitialize()
	{ _Initialize(); }

	void Awake()
	{
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		EventManager.Game.LoadingControlStarted += HandleInitialize;
		EventManager.Save.GameSaveRequest += HandleSaveRequest;
		EventManager.Save.CurrenciesSaveRequest += HandleCurrenciesSaveRequest;
		EventManager.Cloud.CloudScriptRequest += LocalGameServer.HandleCloudScriptRequest;
		EventManager.Cloud.CurrenciesAndServerInventoryRequest += LocalGameServer.HandleCurrenciesAndServerInventoryRequest;
	}

	void OnDestroy()
	{
		EventManager.Game.LoadingControlStarted -= HandleInitialize;
		EventManager.Save.GameSaveRequest -= HandleSaveRequest;
		EventManager.Save.CurrenciesSaveRequest -= HandleCurrenciesSaveRequest;
		EventManager.Cloud.CloudScriptRequest -= LocalGameServer.HandleCloudScriptRequest;
		EventManager.Cloud.CurrenciesAndServerInventoryRequest -= LocalGameServer.HandleCurrenciesAndServerInventoryRequest;
		s_instance = null;
	}

	void _Initialize()
	{
		// Both the loading event and the static Initialize reach this method, so the flag keeps
		// the files from loading twice.
		if (m_initialized)
		{
			return;
		}
		m_initialized = true;

		LoadGame();
		EventManager.Game.OnGameClientInitiated();
	}

	Dictionary<string, string> GetSaveFromLocal()
	{
		string path = Application.persistentDataPath + m_savePath;
		if (!File.Exists(path))
		{
			return new Dictionary<string, string>();
		}
		string dataAsJson = File.ReadAllText(path, Encoding.UTF8);
		Dictionary<string, string> loaded = null;
		try
		{
			loaded = JsonConvert.DeserializeObject<Dictionary<string, string>>(dataAsJson);
		}
		catch (Exception e)
		{
			DebugTool.LogError(e.ToString());
		}
		// A missing file, JSON that fails to parse or a file holding JSON null all give an empty
		// dictionary, so the game starts as if nothing were saved.
		return loaded ?? new Dictionary<string, string>();
	}

	Dictionary<string, int> GetCurrenciesFromLocal()
	{
		string path = Application.persistentDataPath + m_currencyPath;
		if (!File.Exists(path))
		{
			return new Dictionary<string, int>();
		}
		string dataAsJson = File.ReadAllText(path, Encoding.UTF8);
		Dictionary<string, int> loaded = null;
		try
		{
			loaded = JsonConvert.DeserializeObject<Dictionary<string, int>>(dataAsJson);
		}
		catch (Exception e)
		{
			DebugTool.LogError(e.ToString());
		}
		return loaded ?? new Dictionary<string, int>();
	}

	private void LoadGame()
	{
		// Creates the shared data folder so that the writes below and in both save handlers have
		// somewhere to go.
		Directory.CreateDirectory(Path.GetDirectoryName(Application.persistentDataPath + m_savePath));
		// A save state chosen in SaveStateEditor takes the place of the stored save.
		if (SaveStateEditor.ToLoad != null)
		{
			GameSaveSerializer.GameSaveData state = JsonConvert.DeserializeObject<GameSaveSerializer.GameSaveData>(SaveStateEditor.ToLoad);
			SaveStateEditor.ToLoad = null;
			// The chosen state overwrites both files, which are then read back below like any
			// stored save; clearing ToLoad first keeps it from being applied again.
			File.WriteAllText(Application.persistentDataPath + m_savePath, JsonConvert.SerializeObject(state.data), Encoding.UTF8);
			File.WriteAllText(Application.persistentDataPath + m_currencyPath, JsonConvert.SerializeObject(state.currencies), Encoding.UTF8);
		}

		Dictionary<string, string> saved = GetSaveFromLocal();
		Dictionary<string, int> currencies = GetCurrenciesFromLocal();

		Dictionary<string, SaveValue> toLoad = new Dictionary<string, SaveValue>();
		List<string> keys = new List<string>(saved.Keys);
		SaveValue v = null;
		for (int ii = 0; ii < keys.Count; ++ii)
		{
			v = new SaveValue(saved[keys[ii]], false, false);
			toLoad.Add(keys[ii], v);
		}

		// A save without a "saveVersion" key counts as the current DataStorage.SaveVersion.
		int version = DataStorage.SaveVersion;
		if (toLoad.ContainsKey("saveVersion"))
		{
			version = toLoad["saveVersion"].GetInt();
		}

		// Save data is handed on before currencies, so upgrade handlers run before the currency
		// response.
		EventManager.Save.OnUpgradeGameSaveRequest(version, toLoad);
		EventManager.Cloud.OnCurrenciesResponse(currencies);
	}

	void HandleCurrencyLoad(string key, int amount)
	{
		EventManager.System.OnCurrencyUpdated(key, amount);
	}

	void HandleSaveRequest(Dictionary<string, SaveValue> data)
	{
		progressTracker.SetupNewQueries(1);
		progressTracker.StartQuery(1);

		Dictionary<string, string> saved = GetSaveFromLocal();

		// Incoming keys replace or add entries while keys found only on disk stay, e.g. disk
		// {a:1,b:2} plus data {b:3,c:4} writes {a:1,b:3,c:4}.
		List<string> keys = new List<string>(data.Keys);
		for (int ii = 0; ii < keys.Count; ++ii)
		{
			if (saved.ContainsKey(keys[ii]))
			{
				saved[keys[ii]] = data[keys[ii]].StringValue;
			}
			else
			{
				saved.Add(keys[ii], data[keys[ii]].StringValue);
			}
		}

		string path = Application.persistentDataPath + m_savePath;
		string dataAsJson = JsonConvert.SerializeObject(saved);

		if (File.Exists(path))
		{
			File.Delete(path);
		}
		File.WriteAllText(path, dataAsJson, Encoding.UTF8);

		progressTracker.FinishQuery(1);
		EventManager.Save.OnGameSaved();
	}

	void HandleCurrenciesSaveRequest(Dictionary<string, CurrencyValue> data)
	{
		progressTracker.SetupNewQueries(1);
		progressTracker.StartQuery(1);

		Dictionary<string, int> curs = GetCurrenciesFromLocal();
		List<string> keys = new List<string>(data.Keys);
		CurrencyValue curVal = null;
		
		for (int ii = 0; ii < keys.Count; ++ii)
		{
			curVal = data[keys[ii]];
			if (curs.ContainsKey(keys[ii]))
			{
				curs[keys[ii]] = curVal.Value;
			}
			else
			{
				curs[keys[ii]] = curVal.Value;
			}
			// Called for each currency after its value is copied, before the file itself is
			// written.
			curVal.Saving();
		}

		string path = Application.persistentDataPath + m_currencyPath;
		string dataAsJson = JsonConvert.SerializeObject(curs);

		if (File.Exists(path))
		{
			File.Delete(path);
		}
		File.WriteAllText(path, dataAsJson, Encoding.UTF8);

		progressTracker.FinishQuery(1);
		// Raised only after the file write returns, so listeners see the new data on disk.
		EventManager.Save.OnCurrenciesSaved();
	}
}
