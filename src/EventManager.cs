/*
 * Passes game-wide notifications from the code that raises them to whoever has attached a handler,
 * with no reference between the two sides. Events are grouped by area in nested static classes,
 * and each event has a public On… method, because outside code may attach to or detach from an
 * event but cannot invoke it directly. Every raiser only forwards its arguments to the handlers
 * attached at that moment, so nothing is queued or replayed for late listeners. Since the events
 * are static, a handler stays referenced until it is removed; GameSave, for example, attaches in
 * Awake and detaches in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's event hub. Each group holds static events; each event has an On… raiser beside it
/// that does nothing while no one listens.
/// </summary>
public static class EventManager
{
	/// <summary>
	/// Each delegate type fixes the parameter list a handler must have, and several events share
	/// one type. That means one handler method of the right shape can be attached to, for example,
	/// both VillagersReady and MapReady.
	/// </summary>
	public delegate void VoidDelegate();
	public delegate void BoolDelegate(bool value);
	public delegate void FloatDelegate(float value);
	public delegate void StringDelegate(string value);
	public delegate void StringIntDelegate(string value, int amount);
	public delegate void StringBoolDelegate(string value, bool flag);
	/// <summary>
	/// The arguments travel as plain object, so each listener must cast them to whatever the raiser
	/// passed for that function.
	/// </summary>
	public delegate void StringObjectDelegate(string function, object arguments);
	public delegate void StringVector3Delegate(string value, Vector3 position);
	public delegate void StringDateTimeDelegate(string value, DateTime time);
	public delegate void StringStringStringDelegate(string title, string error, string details);
	public delegate void StringBoolStringDelegate(string tutorial, bool onlyOnce, string message);
	public delegate void StringDictionaryDelegate(string eventName, Dictionary<string, string> parameters);
	public delegate void CurrenciesDelegate(Dictionary<string, int> currencies);
	/// <summary>
	/// The dictionary is handed over as the same instance, not a copy, so a change a listener makes
	/// is seen by the raiser and by later listeners; GameSave keeps the one from GameSaveLoaded as
	/// its own entry table.
	/// </summary>
	public delegate void SaveValuesDelegate(Dictionary<string, SaveValue> values);
	public delegate void CurrencyValuesDelegate(Dictionary<string, CurrencyValue> values);
	public delegate void IntSaveValuesDelegate(int version, Dictionary<string, SaveValue> values);
	public delegate void GameScenesGameScenesDelegate(GameScenes newScene, GameScenes oldScene);
	public delegate void SkillTypeDelegate(SkillType skill);
	public delegate void InteractiveObjectDelegate(InteractiveObject target);
	public delegate void StatusReportDelegate(StatusReport report);
	public delegate void DailyRewardsItemDelegate(DailyRewardsItemDefinition item);

	/// <summary>
	/// These events carry no data. A listener attached after its raiser has already run will not
	/// hear that call, because nothing here records that it happened.
	/// </summary>
	public static class Load
	{
		public static event VoidDelegate GlobalCreatorInitialized;
		public static event VoidDelegate DefinitionLoaded;
		public static event VoidDelegate GameLoaded;

		public static void OnGlobalCreatorInitialized()
		{
			// The null test is what keeps a raiser silent when no handler is attached; invoking an
			// empty event would throw a NullReferenceException. When handlers exist, they run one
			// after another in the order they were attached, on the caller's thread, before the
			// raiser returns. An exception from one handler stops the rest and reaches the caller.
			if (GlobalCreatorInitialized != null) GlobalCreatorInitialized();
		}

		public static void OnDefinitionLoaded()
		{
			if (DefinitionLoaded != null) DefinitionLoaded();
		}

		public static void OnGameLoaded()
		{
			if (GameLoaded != null) GameLoaded();
		}
	}

	public static class Game
	{
		public static event VoidDelegate LoadingControlStarted;
		public static event VoidDelegate GameClientInitiated;
		public static event StringBoolDelegate FlagTriggered;
		public static event VoidDelegate VillagersReady;
		public static event VoidDelegate VillagersUpdated;
		public static event VoidDelegate VillagersMaxUpdated;
		public static event VoidDelegate MapReady;
		public static event VoidDelegate GameTick;
		public static event VoidDelegate MushroomCollected;
		public static event StringVector3Delegate ObjectDropped;
		public static event StringDelegate ObjectGiven;
		public static event VoidDelegate CollectiblesUpdated;
		public static event VoidDelegate NewTotemAdded;
		public static event StringDelegate IslandEventTriggered;
		public static event SkillTypeDelegate TechLevelUpgraded;
		public static event InteractiveObjectDelegate PointOfInterestActivated;
		public static event InteractiveObjectDelegate PointOfInterestRemoved;
		public static event StatusReportDelegate StatusUpdate;
		public static event DailyRewardsItemDelegate DailyRewardItemSelected;
		public static event StringIntDelegate DailyRewardWheelSpinComplete;

		public static void OnLoadingControlStarted()
		{
			if (LoadingControlStarted != null) LoadingControlStarted();
		}

		public static void OnGameClientInitiated()
		{
			if (GameClientInitiated != null) GameClientInitiated();
		}

		/// <summary>
		/// GameSave.TriggerOnce raises this every time it is called, not only the first time.
		/// alreadyTriggered is true when the flag was already stored, so a listener that must act
		/// once should check it.
		/// </summary>
		public static void OnFlagTriggered(string flag, bool alreadyTriggered)
		{
			if (FlagTriggered != null) FlagTriggered(flag, alreadyTriggered);
		}

		public static void OnVillagersReady()
		{
			if (VillagersReady != null) VillagersReady();
		}

		public static void OnVillagersUpdated()
		{
			if (VillagersUpdated != null) VillagersUpdated();
		}

		public static void OnVillagersMaxUpdated()
		{
			if (VillagersMaxUpdated != null) VillagersMaxUpdated();
		}

		public static void OnMapReady()
		{
			if (MapReady != null) MapReady();
		}

		public static void OnGameTick()
		{
			if (GameTick != null) GameTick();
		}

		public static void OnMushroomCollected()
		{
			if (MushroomCollected != null) MushroomCollected();
		}

		public static void OnObjectDropped(string item, Vector3 position)
		{
			if (ObjectDropped != null) ObjectDropped(item, position);
		}

		public static void OnObjectGiven(string item)
		{
			if (ObjectGiven != null) ObjectGiven(item);
		}

		public static void OnCollectiblesUpdated()
		{
			if (CollectiblesUpdated != null) CollectiblesUpdated();
		}

		public static void OnNewTotemAdded()
		{
			if (NewTotemAdded != null) NewTotemAdded();
		}

		public static void OnIslandEventTriggered(string id)
		{
			if (IslandEventTriggered != null) IslandEventTriggered(id);
		}

		public static void OnTechLevelUpgraded(SkillType skill)
		{
			if (TechLevelUpgraded != null) TechLevelUpgraded(skill);
		}

		public static void OnPointOfInterestActivated(InteractiveObject target)
		{
			if (PointOfInterestActivated != null) PointOfInterestActivated(target);
		}

		public static void OnPointOfInterestRemoved(InteractiveObject target)
		{
			if (PointOfInterestRemoved != null) PointOfInterestRemoved(target);
		}

		public static void OnStatusUpdate(StatusReport report)
		{
			if (StatusUpdate != null) StatusUpdate(report);
		}

		public static void OnDailyRewardItemSelected(DailyRewardsItemDefinition item)
		{
			if (DailyRewardItemSelected != null) DailyRewardItemSelected(item);
		}

		public static void OnDailyRewardWheelSpinComplete(string rewardId, int amount)
		{
			if (DailyRewardWheelSpinComplete != null) DailyRewardWheelSpinComplete(rewardId, amount);
		}
	}

	/// <summary>
	/// A request raiser only informs its listeners and returns at once. Any answer comes later
	/// through a separate raise of the matching response event.
	/// </summary>
	public static class Cloud
	{
		public static event StringObjectDelegate CloudScriptRequest;
		public static event StringObjectDelegate CloudScriptResponse;
		public static event VoidDelegate CurrenciesAndServerInventoryRequest;
		public static event CurrenciesDelegate CurrenciesResponse;
		public static event VoidDelegate ServerInventoryUpdated;
		public static event StringStringStringDelegate GameServerError;

		public static void OnCloudScriptRequest(string function, object arguments)
		{
			if (CloudScriptRequest != null) CloudScriptRequest(function, arguments);
		}

		public static void OnCloudScriptResponse(string function, object arguments)
		{
			if (CloudScriptResponse != null) CloudScriptResponse(function, arguments);
		}

		public static void OnCurrenciesAndServerInventoryRequest()
		{
			if (CurrenciesAndServerInventoryRequest != null) CurrenciesAndServerInventoryRequest();
		}

		/// <summary>
		/// GameSave handles this by replacing its whole currency table and then raising
		/// System.OnCurrencyUpdated once for each entry. A response holding three currencies
		/// therefore produces three CurrencyUpdated calls.
		/// </summary>
		public static void OnCurrenciesResponse(Dictionary<string, int> currencies)
		{
			if (CurrenciesResponse != null) CurrenciesResponse(currencies);
		}

		public static void OnServerInventoryUpdated()
		{
			if (ServerInventoryUpdated != null) ServerInventoryUpdated();
		}

		public static void OnGameServerError(string title, string error, string details)
		{
			if (GameServerError != null) GameServerError(title, error, details);
		}
	}

	/// <summary>
	/// Inside EventManager this nested class hides the System namespace, so code placed here that
	/// needs a System type must rely on the using directive or write global::System. Only the using
	/// directive at the top lets DateTime in the delegates above resolve.
	/// </summary>
	public static class System
	{
		public static event StringDelegate AlertPopShowing;
		public static event StringIntDelegate AlertPopDismissed;
		public static event StringIntDelegate CurrencyUpdated;
		public static event StringDelegate CurrencyEarned;
		public static event StringDelegate CurrencySpent;
		public static event StringDictionaryDelegate EventTriggered;
		public static event GameScenesGameScenesDelegate SceneChanged;
		public static event GameScenesGameScenesDelegate SceneFullyChanged;
		public static event BoolDelegate HighQualityToggled;

		public static void OnAlertPopShowing(string id)
		{
			if (AlertPopShowing != null) AlertPopShowing(id);
		}

		public static void OnAlertPopDismissed(string id, int button)
		{
			if (AlertPopDismissed != null) AlertPopDismissed(id, button);
		}

		/// <summary>
		/// GameSave.SetCurrency raises this with the new total, not the change. Gaining 5 on a
		/// balance of 10 sends 15, or less if GainCurrency capped it at the currency's maximum.
		/// </summary>
		public static void OnCurrencyUpdated(string currency, int amount)
		{
			if (CurrencyUpdated != null) CurrencyUpdated(currency, amount);
		}

		public static void OnCurrencyEarned(string currency)
		{
			if (CurrencyEarned != null) CurrencyEarned(currency);
		}

		public static void OnCurrencySpent(string currency)
		{
			if (CurrencySpent != null) CurrencySpent(currency);
		}

		public static void OnEventTriggered(string eventName, Dictionary<string, string> parameters)
		{
			if (EventTriggered != null) EventTriggered(eventName, parameters);
		}

		public static void OnSceneChanged(GameScenes newScene, GameScenes oldScene)
		{
			if (SceneChanged != null) SceneChanged(newScene, oldScene);
		}

		public static void OnSceneFullyChanged(GameScenes newScene, GameScenes oldScene)
		{
			if (SceneFullyChanged != null) SceneFullyChanged(newScene, oldScene);
		}

		public static void OnHighQualityToggled(bool hq)
		{
			if (HighQualityToggled != null) HighQualityToggled(hq);
		}
	}

	/// <summary>
	/// Entries move through these events as SaveValue and CurrencyValue dictionaries keyed by entry
	/// name. GameSave marks which entries are changed and then saved.
	/// </summary>
	public static class Save
	{
		public static event IntSaveValuesDelegate UpgradeGameSaveRequest;
		public static event SaveValuesDelegate GameSaveLoaded;
		public static event SaveValuesDelegate GameSaveRequest;
		public static event CurrencyValuesDelegate CurrenciesSaveRequest;
		public static event VoidDelegate GameSaved;
		public static event VoidDelegate CurrenciesSaved;

		/// <summary>
		/// version is passed through untouched alongside the entries. Listeners receive the live
		/// dictionary, so any change they make to it stays in place once the raise returns.
		/// </summary>
		public static void OnUpgradeGameSaveRequest(int version, Dictionary<string, SaveValue> values)
		{
			if (UpgradeGameSaveRequest != null) UpgradeGameSaveRequest(version, values);
		}

		/// <summary>
		/// GameSave's handler adopts this dictionary as its entry table and rebuilds every part
		/// from it. That means the dictionary passed in must not be reused for anything else after
		/// the raise.
		/// </summary>
		public static void OnGameSaveLoaded(Dictionary<string, SaveValue> values)
		{
			if (GameSaveLoaded != null) GameSaveLoaded(values);
		}

		public static void OnGameSaveRequest(Dictionary<string, SaveValue> values)
		{
			if (GameSaveRequest != null) GameSaveRequest(values);
		}

		public static void OnCurrenciesSaveRequest(Dictionary<string, CurrencyValue> values)
		{
			if (CurrenciesSaveRequest != null) CurrenciesSaveRequest(values);
		}

		public static void OnGameSaved()
		{
			if (GameSaved != null) GameSaved();
		}

		public static void OnCurrenciesSaved()
		{
			if (CurrenciesSaved != null) CurrenciesSaved();
		}
	}

	public static class Audio
	{
		public static event FloatDelegate MusicToggled;
		public static event FloatDelegate SoundToggled;
		public static event VoidDelegate SoundControllerReady;

		public static void OnMusicToggled(float value)
		{
			if (MusicToggled != null) MusicToggled(value);
		}

		public static void OnSoundToggled(float value)
		{
			if (SoundToggled != null) SoundToggled(value);
		}

		public static void OnSoundControllerReady()
		{
			if (SoundControllerReady != null) SoundControllerReady();
		}
	}

	public static class Tutorial
	{
		public static event StringBoolStringDelegate MessageShown;
		public static event VoidDelegate MessageDismissed;

		/// <summary>
		/// onlyOnce and message are forwarded unchanged. Whether a message is shown only once is
		/// decided by the listeners, not here.
		/// </summary>
		public static void OnMessageShown(string tutorial, bool onlyOnce, string message)
		{
			if (MessageShown != null) MessageShown(tutorial, onlyOnce, message);
		}

		public static void OnMessageDismissed()
		{
			if (MessageDismissed != null) MessageDismissed();
		}
	}

	public static class Networking
	{
		public static event StringDateTimeDelegate NetworkCallStarted;
		public static event StringDateTimeDelegate NetworkCallFinished;

		/// <summary>
		/// The time is whatever the caller supplies; no clock is read here, so Started and Finished
		/// times are only as consistent as their callers make them.
		/// </summary>
		public static void OnNetworkCallStarted(string call, DateTime time)
		{
			if (NetworkCallStarted != null) NetworkCallStarted(call, time);
		}

		public static void OnNetworkCallFinished(string call, DateTime time)
		{
			if (NetworkCallFinished != null) NetworkCallFinished(call, time);
		}
	}
}
