using UnityEngine;

/// <summary>
/// The loading screen. Once GlobalCreator has made the services it is shown and starts the load
/// (LoadingControlStarted: the client reads the save, DataStorage the definitions); when both are
/// in, it raises GameLoaded.
/// </summary>
public class LoadingControl : GameScreen
{
	bool m_loading;

	void Awake()
	{
		EventManager.Load.GlobalCreatorInitialized += HandleGlobalCreatorInitialized;
	}

	void OnDestroy()
	{
		EventManager.Load.GlobalCreatorInitialized -= HandleGlobalCreatorInitialized;
	}

	void HandleGlobalCreatorInitialized()
	{
		GameSystem.SetGameControl(this);
		m_loading = true;
		EventManager.Game.OnLoadingControlStarted();
	}

	void Update()
	{
		if (m_loading && DataStorage.Loaded && GameSave.Loaded)
		{
			m_loading = false;
			EventManager.Load.OnGameLoaded();
		}
	}
}
