/*
 * Keeps one persistent controller that owns pools of SoundSource objects grouped by collection
 * index, and routes every static play, stop and volume call through that single instance. Awake
 * registers the instance and calls Initialize, which waits for DataStorage if it is not loaded
 * yet. When definitions arrive, HandleDefsLoaded builds the pools, turns each SoundDefinition into
 * a SoundInfo, and only then sets the ready flag. Play calls made before that log an error and
 * return null. For each request, PlayInternal resolves an id to its SoundInfo, then picks a free
 * source or a replaceable playing one from that collection's pool.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

/**
 * This class goes in the GameObject which contains Audio Sources
 * It's a way to listen for events which trigger more than one Audio Source and expose a convenience method to trigger audio from throughout the game
 **/
public class SoundController : MonoBehaviour
{
	/// <summary>
	/// Set by the most recent Awake and cleared in OnDestroy; every static member reads state
	/// through it and falls back to a default when it is null.
	/// </summary>
	private static SoundController s_instance = null;

	private float m_lastCleanUp              = 0;
	/// <summary>
	/// Counts Mute calls not yet matched by UnMute, so nested pauses only restore sound after the
	/// last one ends.
	/// </summary>
	private int   m_mute_request             = 0;
	private bool  m_isReady                  = false;
	/// <summary>
	/// Set when GameLoaded fires before definitions are loaded, so the saved music and sfx settings
	/// are replayed once the pools exist.
	/// </summary>
	private bool  m_triggerWhenReady         = false;
	private float m_globalDropat             = 0f;

	/// <summary>
	/// Indexed by casting a SoundCollections value to int; stays empty until HandleDefsLoaded adds
	/// one list per collection.
	/// </summary>
	private List<List<SoundSource>> m_audioSources     = new List<List<SoundSource>>();
	private List<SoundDefinition>   m_soundDefinitions = new List<SoundDefinition>();
	/// <summary>
	/// Built from m_soundDefinitions in the same order; PlayInternal and Update search it.
	/// </summary>
	private List<SoundInfo>         m_audioInfoList    = new List<SoundInfo>();
    /// <summary>
    /// Maps an effect group name to the ids of every SoundInfo in that group, so PlayEffect can
    /// pick one at random.
    /// </summary>
    private Dictionary<string, List<string>> m_effectCollection = new Dictionary<string, List<string>>();

	private float m_sfx   = 1.0f;
	private float m_music = 1.0f;
	/// <summary>
	/// Listener volume saved by Mute so that UnMute can restore it.
	/// </summary>
	private float m_defaultVolume  = 1.0f;

	/// <summary>
	/// Set by PlayMusic when a track starts; StopMusic does not clear it.
	/// </summary>
	private string m_musicPlaying  = string.Empty;

    private float m_globalDropoff = 1f;
	
	public static bool Exists()
	{
		return s_instance != null;
	}

	/// <summary>
	/// Clears the static reference so the static calls stop using a destroyed object. Removing a
	/// handler that was never added is a no-op for C# events.
	/// </summary>
	void OnDestroy()
	{
		s_instance = null;

		EventManager.Load.DefinitionLoaded -= HandleDefsLoaded;
		EventManager.Load.GameLoaded       -= HandleGameLoaded;
	}

	/// <summary>
	/// Linear scan that returns the first definition with a matching id, or null when there is no
	/// instance or no match.
	/// </summary>
	public static SoundDefinition GetDef(string id)
	{
		if (s_instance != null) {
			for (int i = 0; i < s_instance.m_soundDefinitions.Count; i++) {
				if (s_instance.m_soundDefinitions[i].id == id) {
					return s_instance.m_soundDefinitions[i];
				}
			}
		}
		return null;
	}

	public static SoundDefinition GetRandomMusicDef ()
	{
		if ( s_instance == null ) return null;

		List<SoundDefinition> defs = new List<SoundDefinition>();
		for ( int i = 0; i < s_instance.m_soundDefinitions.Count; i++ )
			if ( s_instance.m_soundDefinitions[i].Music )
				defs.Add( s_instance.m_soundDefinitions[i] );

		// The random index is taken with an upper bound of Count; with no music there is none.
		if ( defs.Count == 0 ) return null;
		return defs[ RandomController.GetInt( defs.Count ) ];
	}

	/// <summary>
	/// Returns a new list on each call, so changing it does not affect the stored definitions. Null
	/// means there is no instance; an empty list means there is no music.
	/// </summary>
	public static List<SoundDefinition> GetMusicDefs()
	{
		if ( s_instance == null ) return null;

		List<SoundDefinition> defs = new List<SoundDefinition>();
		for ( int i = 0; i < s_instance.m_soundDefinitions.Count; i++ )
			if ( s_instance.m_soundDefinitions[i].Music )
				defs.Add( s_instance.m_soundDefinitions[i] );

		return defs;
	}

	/// <summary>
	/// Reports no track while music volume is zero, even if an id was recorded earlier.
	/// </summary>
	public static string GetCurrentMusicID ( )
	{
		if ( s_instance == null ) return string.Empty;
		return s_instance.m_music > 0f ? s_instance.m_musicPlaying : string.Empty;
	}

	public static bool IsReady
	{
		get { return ( s_instance != null && s_instance.m_isReady ); }
	}

    /// <summary>
    /// Only stores the value on the instance; with no instance the getter returns 1 and the setter
    /// drops the value.
    /// </summary>
    public static float GlobalDropoff {
        get {
            if( s_instance == null ) return 1f;
            return s_instance.m_globalDropoff;
        }
        set {
            if( s_instance == null ) return;
            s_instance.m_globalDropoff = value;
        }
    }

	public static float GlobalDropat {
		get {
			if( s_instance == null ) return 0f;
			return s_instance.m_globalDropat;
		}
		set {
			if( s_instance == null ) return;
			s_instance.m_globalDropat = value;
		}
	}
	
	/// <summary>
	/// Registers the singleton before Initialize, which needs s_instance to be set. The object
	/// survives scene loads, so the pools are built once.
	/// </summary>
	void Awake ()
	{
		s_instance = this;
		DontDestroyOnLoad( gameObject );

		m_lastCleanUp = Utils.realtimeSinceStartup;
		m_isReady     = false;

		Initialize();
	}

	/// <summary>
	/// Either builds everything at once when DataStorage is already loaded, or subscribes to
	/// DefinitionLoaded and waits. The GameLoaded subscription is added in both cases.
	/// </summary>
	public static void Initialize ()
	{
		if( s_instance == null ) {
			DebugTool.LogError ("SoundController instance not found!");
			return ;
		}

        EventManager.Load.GameLoaded += s_instance.HandleGameLoaded;

        if ( DataStorage.Loaded )
        {
            s_instance.HandleDefsLoaded();
        }
        else
        {
            EventManager.Load.DefinitionLoaded += s_instance.HandleDefsLoaded;
        }
	}

	/// <summary>
	/// Creates five pool lists first, so that each index cast from SoundCollections exists before
	/// sources are added. Music gets exactly one source; the other pool sizes come from the Audios
	/// counts.
	/// </summary>
	void HandleDefsLoaded ()
	{
		for ( int j = 0; j < 5; j++ ) // 5 = SC_Music, SC_UI, SC_Alert, SC_Normal, SC_Ambient
			m_audioSources.Add( new List<SoundSource>() );
		
		GameObject audioObj = new GameObject( "Sound_Music" );
		audioObj.transform.parent = transform;
		
		m_audioSources[ (int)SoundCollections.SC_MUSIC ].Add( audioObj.AddComponent<SoundSource>() );
		
		// Each new source is started immediately instead of waiting for Unity's Start, so it can
		// be used in the same frame.
		m_audioSources[ (int)SoundCollections.SC_MUSIC ][0].ForceStart();
		
		for ( int i = 0; i < DataStorage.Audios.UI_Count; i++ )
		{
			audioObj = new GameObject( "Sound_UI" );
			audioObj.transform.parent = transform;
			
			m_audioSources[ (int)SoundCollections.SC_UI ].Add( audioObj.AddComponent<SoundSource>() );
			
			m_audioSources[ (int)SoundCollections.SC_UI ][ i ].ForceStart();
		}
		
		for ( int i = 0; i < DataStorage.Audios.Alert_Count; i++ )
		{
			audioObj = new GameObject( "Sound_Alert" );
			audioObj.transform.parent = transform;

			m_audioSources[ (int)SoundCollections.SC_ALERT ].Add( audioObj.AddComponent<SoundSource>() );
			
			m_audioSources[ (int)SoundCollections.SC_ALERT ][ i ].ForceStart();
		}
		
		for ( int i = 0; i < DataStorage.Audios.Normal_Count; i++ )
		{
			audioObj = new GameObject( "Sound_Normal" );
			audioObj.transform.parent = transform;

			m_audioSources[ (int)SoundCollections.SC_NORMAL ].Add( audioObj.AddComponent<SoundSource>() );
			
			m_audioSources[ (int)SoundCollections.SC_NORMAL ][ i ].ForceStart();
		}

		for ( int i = 0; i < DataStorage.Audios.Ambient_Count; i++ )
		{
			audioObj = new GameObject( "Sound_Ambient" );
			audioObj.transform.parent = transform;
			
			m_audioSources[ (int)SoundCollections.SC_AMBIENT ].Add( audioObj.AddComponent<SoundSource>() );
			
			m_audioSources[ (int)SoundCollections.SC_AMBIENT ][ i ].ForceStart();
		}

		// Definitions are read only after the pools exist, because UpdateSoundInfos and any
		// listener of the ready event may play sounds.
		m_soundDefinitions	= DataStorage.Audios.def;

		UpdateSoundInfos();

		m_isReady   = true;

		EventManager.Audio.OnSoundControllerReady();

        // Replays the saved settings deferred by HandleGameLoaded. This happens after m_isReady is
        // set, so the toggle handlers can reach the pools.
        if( m_triggerWhenReady ) {
            EventManager.Audio.OnMusicToggled( GameSave.Settings.music );
            EventManager.Audio.OnSoundToggled( GameSave.Settings.sfx   );
            m_triggerWhenReady = false;
        }
	}

	/// <summary>
	/// The toggle events need the pools, so before they exist this only raises the flag that
	/// HandleDefsLoaded checks.
	/// </summary>
	void HandleGameLoaded ()
	{
        if( m_isReady ) {
            EventManager.Audio.OnMusicToggled( GameSave.Settings.music );
            EventManager.Audio.OnSoundToggled( GameSave.Settings.sfx   );
        }
        else {
            m_triggerWhenReady = true;
        }
	}

    /// <summary>
    /// Rebuilds both lookups from scratch, so it must run again whenever m_soundDefinitions
    /// changes, as AddDeviceMusic does.
    /// </summary>
    private void UpdateSoundInfos()
    {
        m_audioInfoList.Clear();
        m_effectCollection.Clear();

        for (int i = 0; i < m_soundDefinitions.Count; i++)
        {
            SoundInfo info = new SoundInfo();
            info.LoadFromDef(m_soundDefinitions[i], this);

            m_audioInfoList.Add( info );
            // An id is added once per definition that names the group. For example, a group "hit"
            // built from ids A, B, A gives the list [A, B, A], and two of its three indices lead
            // to A.
            if( !string.IsNullOrEmpty( info.EffectCollection ) ) {
                if( !m_effectCollection.ContainsKey( info.EffectCollection ) ) {
                    m_effectCollection.Add( info.EffectCollection, new List<string>() );
                }
                m_effectCollection[ info.EffectCollection ].Add( info.ID );
            }
        }
    }

	/// <summary>
	/// The toggle events are only handled while the component is enabled.
	/// </summary>
	void OnEnable ()
	{
		EventManager.Audio.MusicToggled += HandleMusicToggled;
		EventManager.Audio.SoundToggled += HandleSoundToggled;
	}

	void OnDisable ()
	{
		EventManager.Audio.MusicToggled -= HandleMusicToggled;
		EventManager.Audio.SoundToggled -= HandleSoundToggled;
	}

	public static float GetSFXVolume ()
	{
		if( s_instance == null ) return 0f;
		return s_instance.m_sfx;
	}

	public static float GetMusicVolume ()
	{
		if( s_instance == null ) return 0f;
		return s_instance.m_music;
	}

	/// <summary>
	/// Both setters go through the toggle handlers, so a change is saved to GameSave and applied to
	/// sources that are playing.
	/// </summary>
	public static void SetSFXVolume ( float value )
	{
		if( s_instance == null ) return ;
		s_instance.HandleSoundToggled( value );
	}

	public static void SetMusicVolume ( float value )
	{
		if( s_instance == null ) return ;
		s_instance.HandleMusicToggled( value );
	}

	/// <summary>
	/// Sets the music volume, stops music when the value is zero or below, saves the value, and
	/// refreshes the volume of music sources that are playing.
	/// </summary>
	void HandleMusicToggled( float value )
	{
		// Exact float comparison; repeating the current value skips the save and the refresh.
		if( value == m_music ) return;

		if( value <= 0f ) {
			m_music = 0f;
			StopMusic();
		}
		else {
			m_music = value;
		}
		
		GameSave.Settings.music = value;
		GameSave.SaveSettings();

		//	Update Settings
		m_music = value;

		// Before HandleDefsLoaded the pool list is empty, so only the setting is stored.
		if( m_audioSources.Count <= 0 ) return ;

		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_MUSIC])
		{
			if (source.Playing) source.UpdateVolume();
		}
	}

	/// <summary>
	/// Changes the music volume without saving settings or refreshing playing sources; false also
	/// stops music at once.
	/// </summary>
	public static void PrematurelySetMusic ( bool active )
	{
		if( !active ) {
			s_instance.m_music = 0f;
			s_instance.StopMusic();
		}
		else {
			s_instance.m_music = 1f;
		}
	}

	/// <summary>
	/// Same flow as HandleMusicToggled, but for the four non-music pools.
	/// </summary>
	void HandleSoundToggled ( float value )
	{
		if( value == m_sfx ) return ;

		if( value <= 0f ) {
			m_sfx  = 0f;
			StopSfx();
		}
		else {
			m_sfx  = value;
		}
		
		GameSave.Settings.sfx = value;
		GameSave.SaveSettings();

		//	Update Settings
		m_sfx  = value;

		// Each pool is only reached if the outer list has enough entries for its index; an empty
		// list returns at the first check.
		if( m_audioSources.Count <= (int)SoundCollections.SC_ALERT ) return ;

		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_ALERT])
		{
			if (source.Playing) {
				source.UpdateVolume();
			}
		}
		
		if( m_audioSources.Count <= (int)SoundCollections.SC_AMBIENT ) return ;

		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_AMBIENT])
		{
			if (source.Playing) {
				source.UpdateVolume();
			}
		}
		
		if( m_audioSources.Count <= (int)SoundCollections.SC_NORMAL ) return ;

		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_NORMAL])
		{
			if (source.Playing) {
				source.UpdateVolume();
			}
		}
		
		if( m_audioSources.Count <= (int)SoundCollections.SC_UI ) return ;

		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_UI])
		{
			if (source.Playing) {
				source.UpdateVolume();
			}
		}
	}

	public static void StopAllMusic ()
	{
		if( s_instance == null ) return ;
		s_instance.StopMusic();
	}

	/// <summary>
	/// Before ready the music pool does not exist, so the call does nothing.
	/// </summary>
	void StopMusic ()
	{
		if (!m_isReady) return;
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_MUSIC])
		{
			source.Stop();
		}
	}

	public static bool IsPlayingMusic ()
	{
		if( s_instance == null ) return false;
		return s_instance.CheckMusicPlaying();
	}

	/// <summary>
	/// True if any source in the music pool is playing, whoever started it.
	/// </summary>
	bool CheckMusicPlaying ()
	{
		if (!m_isReady) return false;
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_MUSIC])
		{
			if( source.Playing ) return true;
		}

		return false;
	}

	public static void StopAllSFX ()
	{
		if( s_instance == null ) return ;
		s_instance.StopSfx();
	}

	/// <summary>
	/// Stops only the sources that are playing, in every non-music pool.
	/// </summary>
	void StopSfx ()
	{
		if (!m_isReady) return;
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_ALERT])
		{
			if (source.Playing)
			{
				source.Stop();
			}
		}
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_AMBIENT])
		{
			if (source.Playing)
			{
				source.Stop();
			}
		}
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_NORMAL])
		{
			if (source.Playing)
			{
				source.Stop();
			}
		}
		
		foreach (SoundSource source in m_audioSources[(int)SoundCollections.SC_UI])
		{
			if (source.Playing)
			{
				source.Stop();
			}
		}
	}
    
	// Mute/UnMute used primarily when pausing the game or comforming to ads

	public void Mute ()
	{
		// The volume is saved only while the listener is audible, so a second nested Mute does not
		// overwrite it with zero. Example: at 0.8, two Mutes leave the count at 2 with 0.8 saved;
		// the listener comes back to 0.8 only after the second UnMute.
		m_mute_request++;
		if( AudioListener.volume > 0 ) {
			m_defaultVolume = AudioListener.volume;
			AudioListener.volume = 0f;
		}
	}
	
	public void UnMute ()
	{
		// Extra UnMute calls are ignored once the count reaches zero. The stored volume comes back
		// only when the last Mute is matched, while the listener is silent.
		if( m_mute_request == 0 ) return ;
		m_mute_request--;
		if( m_mute_request == 0 && AudioListener.volume == 0 ) {
			AudioListener.volume = m_defaultVolume;
		}
	}

	public static SoundSource PlayEffect( string effect )
	{
		return PlayEffect( effect, 1f, 0f, 1f );
	}

    public static SoundSource PlayEffect( string effect, float volume )
    {
        return PlayEffect( effect, volume, 0f, 1f );
    }

    public static SoundSource PlayEffect(string effect, out SoundInfo info)
    {
        return PlayEffect(effect, 1f, 0f, 1f, out info);
    }

    public static SoundSource PlayEffect(string effect, float volume, float panning, float pitch)
    {
        SoundInfo info = null;
		return PlayEffect( effect, volume, panning, pitch, out info );
    }

    /// <summary>
    /// Returns null with info null when the controller is not ready, when sfx volume is zero or
    /// below, or when the group is unknown or empty; otherwise it plays one random id from the
    /// group.
    /// </summary>
    public static SoundSource PlayEffect(string effect, float volume, float panning, float pitch, out SoundInfo info)
    {
		if( s_instance == null || !s_instance.m_isReady ) {
			DebugTool.LogError("SoundController isn't ready.");
			info = null;
			return null;
		}

		if( s_instance.m_sfx <= 0f ) {
			info = null;
			return null;
		}

		if( !s_instance.m_effectCollection.ContainsKey( effect ) ) {
			info = null;
			return null;
		}

        // Copies the id list so the random index is taken against a fixed array.
        string[] effects = s_instance.m_effectCollection[ effect ].ToArray();
        if( effects.Length <= 0 ) {
			info = null;
			return null;
		}

		// GetInt excludes its bound, so any id of the group may be picked.
		return Play( effects[ RandomController.GetInt( effects.Length ) ], volume, panning, pitch, out info );
	}

    public static SoundSource PlayEffect(string effect, Vector3 position, GameObject listener, bool keep_updated = false)
    {
        return PlayEffect(effect, position, listener, keep_updated, 1f, 0f, 1f);
    }

    public static SoundSource PlayEffect(string effect, Vector3 position, GameObject listener, bool keep_updated, out SoundInfo info)
    {
        return PlayEffect(effect, position, listener, keep_updated, 1f, 0f, 1f, out info);
    }

    public static SoundSource PlayEffect(string effect, Vector3 position, GameObject listener, bool keep_updated, float volume, float panning, float pitch)
    {
        SoundInfo info = null;
		return PlayEffect( effect, position, listener, keep_updated, volume, panning, pitch, out info );
    }

    /// <summary>
    /// Positional version of the random group playback; position, listener and keep_updated go
    /// unchanged to the positional Play.
    /// </summary>
    public static SoundSource PlayEffect(string effect, Vector3 position, GameObject listener, bool keep_updated, float volume, float panning, float pitch, out SoundInfo info)
    {
		if( s_instance == null || !s_instance.m_isReady ) {
			DebugTool.LogError("SoundController isn't ready.");
			info = null;
			return null;
		}

		if( s_instance.m_sfx <= 0f ) {
			info = null;
			return null;
		}

		if( !s_instance.m_effectCollection.ContainsKey( effect ) ) {
			info = null;
			return null;
		}
		
        string[] effects = s_instance.m_effectCollection[ effect ].ToArray();
        if( effects.Length <= 0 ) {
			info = null;
			return null;
		}

		// The random pick here uses the same bound as the non-positional overload. Any change to
		// the selection rule should be made in both places.
		return Play( effects[ RandomController.GetInt( effects.Length ) ], position, listener, keep_updated, volume, panning, pitch, out info );
	}

    public static SoundSource PlayMusic( string id )
    {
        SoundInfo info = null;
        return PlayMusic(id, out info);
    }

    /// <summary>
    /// Plays at the current music volume with pan 0 and pitch 1. It returns null while music is
    /// muted, and unlike Play it logs with Log, not LogError, when not ready.
    /// </summary>
    public static SoundSource PlayMusic(string id, out SoundInfo info)
    {
        if (s_instance == null || !s_instance.m_isReady)
        {
            DebugTool.Log("SoundController isn't ready.");
            info = null;
            return null;
        }

        if (s_instance.m_music <= 0f)
        {
            info = null;
            return null;
        }

		SoundSource source;
		s_instance.PlayInternal( id, out info, out source );

		if( info == null || source == null ) {
			return null;
		}

		// The id is recorded only once a source has been found, so a failed lookup keeps the
		// previous value.
		s_instance.m_musicPlaying = id;

		source.Play( info, s_instance.m_music, 0f, 1f );

		return source;
    }

    public static SoundSource Play(string id)
    {
        SoundInfo info = null;
		return Play( id, out info );
    }

    public static SoundSource Play(string id, Vector3 position, GameObject listener, bool keep_updated = false)
    {
		SoundInfo info = null;
		return Play( id, position, listener, keep_updated, out info );
    }

    public static SoundSource Play(string id, out SoundInfo info)
    {
        return Play(id, 1f, 0f, 1f, out info);
    }

    public static SoundSource Play(string id, Vector3 position, GameObject listener, bool keep_updated, out SoundInfo info)
    {
        return Play(id, position, listener, keep_updated, 1f, 0f, 1f, out info);
    }

    public static SoundSource Play(string id, float volume, float panning, float pitch)
    {
        SoundInfo info = null;
		return Play( id, volume, panning, pitch, out info );
    }

    public static SoundSource Play(string id, Vector3 position, GameObject listener, bool keep_updated, float volume, float panning, float pitch)
    {
		SoundInfo info = null;
		return Play( id, position, listener, keep_updated, volume, panning, pitch, out info );
    }

    /// <summary>
    /// Unlike PlayEffect, this does not check the sfx volume; the caller's volume is passed
    /// straight to the source.
    /// </summary>
    public static SoundSource Play(string id, float volume, float panning, float pitch, out SoundInfo info)
    {
		if( s_instance == null || !s_instance.m_isReady ) {
			DebugTool.LogError("SoundController isn't ready.");
			info = null;
			return null;
		}

		SoundSource source;
		s_instance.PlayInternal( id, out info, out source );

		if( info == null || source == null ) {
			return null;
		}

		source.Play( info, volume, panning, pitch );

		return source;
    }

    public static SoundSource Play(string id, Vector3 position, GameObject listener, bool keep_updated, float volume, float panning, float pitch, out SoundInfo info)
    {
		if( s_instance == null || !s_instance.m_isReady ) {
			DebugTool.LogError("SoundController isn't ready.");
			info = null;
			return null;
		}

		SoundSource source;
		s_instance.PlayInternal( id, out info, out source );

		if( info == null || source == null ) {
			return null;
		}

		source.Play( info, position, listener, keep_updated, volume, panning, pitch );

		return source;
    }

	/// <summary>
	/// Picks the source that will play id. The first idle source in the info's collection wins. If
	/// none is idle, it takes the playing source with the least time left among those whose
	/// priority is at most the new sound's priority, leaving out looping sounds unless they are
	/// music.
	/// </summary>
	void PlayInternal( string id, out SoundInfo info, out SoundSource source )
	{
		info = null;
		// The loop does not break, so with duplicate ids the last matching SoundInfo is used.
		for( int j=0; j<m_audioInfoList.Count; j++ ) {
			if( m_audioInfoList[j].ID == id ) {
				info = m_audioInfoList[j];
			}
		}
		
		if (info == null) {
			DebugTool.LogError(id + " is not a valid SoundInfo.");
			source = null;
			return;
		}

		source = null;

		// The foreach returns at the first idle source, so the replacement search below only runs
		// when every source in the pool is playing.
		foreach (SoundSource testsource in m_audioSources[(int)info.Collection])
		{
			if (!testsource.Playing)
			{
				source = testsource;
				return;
			}
		}
		
		//No free SoundSource found
		
		List<SoundSource> validSounds = new List<SoundSource>();
		int lowestPriority            = int.MaxValue;
		
		if (source == null)
		{
			// Candidates are gathered from the last index backwards. Example: pool priorities [2,
			// 5, 1] with a new priority of 3 give candidates [index 2, index 0]; index 1 is left
			// out because 5 > 3.
			for (int i = m_audioSources[(int)info.Collection].Count-1; i >= 0; i--)
			{
				int priority = m_audioSources[(int)info.Collection][i].soundInfo.Priority;
				if (priority <= info.Priority)
				{
					if( lowestPriority > priority ) {
						lowestPriority = priority;
					}
					validSounds.Add(m_audioSources[(int)info.Collection][i]);
				}
			}
			
			int    closest = -1;
			float  values  = float.MaxValue;
			
			for (int j = 0; j < validSounds.Count; j++)
			{
				if (values > validSounds[j].SecondsLeft)
				{
					// The strict comparison keeps the earlier candidate on a tie. Since candidates
					// were gathered in reverse, that means the higher pool index.
					if (!validSounds[j].soundInfo.Loop || validSounds[j].soundInfo.Music)
					{
						values  = validSounds[j].SecondsLeft;
						closest = j;
					}
				}
			}
			
			// When no candidate qualifies, info stays set but source stays null; every caller
			// checks both and returns null.
			if (closest == -1)
			{
				DebugTool.LogError("Couldn't find any lower priority SoundSource!");
				return ;
			}
			
			source = validSounds[closest];
		}
	}
	
	/// <summary>
	/// Every 30 seconds of real time, unloads non-music SC_NORMAL sounds unused for at least 30
	/// seconds. Example: a sound last used at t=5 survives the check at t=30 (25 s) and is unloaded
	/// at t=60.
	/// </summary>
	void Update ()
	{
		if (Utils.realtimeSinceStartup - m_lastCleanUp >= 30f)
		{
			m_lastCleanUp = Utils.realtimeSinceStartup;
			
			for (int i = 0; i < m_audioInfoList.Count; i++)
			{
				if (!m_audioInfoList[i].Music && m_audioInfoList[i].Collection == SoundCollections.SC_NORMAL && Utils.realtimeSinceStartup - m_audioInfoList[i].lastUsedAt >= 30f)
				{
					m_audioInfoList[i].Unload();
				}
			}
		}
	}
	
	/// <summary>
	/// Unloads every SoundInfo in the given collection, whether or not it is playing.
	/// </summary>
	public void Unload (SoundCollections collection)
	{
		foreach (SoundInfo info in m_audioInfoList)
		{
			if (info.Collection == collection)
			{
				info.Unload();
			}
		}
	}

    /// <summary>
    /// Replaces earlier device-music definitions with one music definition per audio file found
    /// under the root path, then rebuilds the SoundInfo lookups so PlayMusic can find the new ids.
    /// </summary>
    public static void AddDeviceMusic () 
	{ 
		if( s_instance == null ) return ;

		// Remove (if any)
		for (int i = s_instance.m_soundDefinitions.Count-1; i >= 0; i--)
		{
			// Walks backwards so that RemoveAt does not shift unvisited entries. Any definition
			// whose id has this prefix is removed, including ones from loaded data.
			if ( s_instance.m_soundDefinitions[i].id.StartsWith( "CMS" ) ) {
				s_instance.m_soundDefinitions.RemoveAt( i );
			}
		}

		string rootPath = System.IO.Directory.GetCurrentDirectory() + "mnt/";
		List<string> fileList = GetMusicFiles( rootPath );

		SoundDefinition def = null;
		for (int i = 0; i < fileList.Count; i++)
		{
            // Backslashes are turned into slashes so a single split handles both separators.
            // Example: "a/Album/song.mp3" gives name "song" and info "Album".
            string[] path = System.IO.Path.GetDirectoryName(fileList[i]).Replace("\\","/").Split(new char[] { '/' });

            // Ids are the prefix plus the file index padded to five digits; index 7 gives
            // "CMS00007". Ids therefore depend on scan order.
            def = new SoundDefinition(){ 
				Collection  = (int)SoundCollections.SC_MUSIC,
				id          = ("CMS" + i.ToString("D5")),
				name        = System.IO.Path.GetFileNameWithoutExtension( fileList[i] ),
                info        = path[ path.Length - 1 ],
				Music       = true,
				useWWW      = true,
				WaitForLoad = true,
				FilePath    = fileList[i]
            };
            s_instance.m_soundDefinitions.Add( def );
        }

		// Without this rebuild the new definitions would have no SoundInfo, so PlayInternal would
		// reject their ids.
		s_instance.UpdateSoundInfos();
    }

    /// <summary>
    /// Recursively gathers audio files under path, returning files from subfolders before the files
    /// of the folder itself.
    /// </summary>
    private static List<string> GetMusicFiles(string path)
    {
        List<string> list = new List<string>();

        string[] fileEntries;
        try
        {
            fileEntries = System.IO.Directory.GetFiles(path);
        }
        catch (System.Exception)
        {
            // A folder that cannot be listed contributes nothing instead of stopping the scan.
            fileEntries = new string[0];
        }

        string[] directoryEntries;
        try
        {
            directoryEntries = System.IO.Directory.GetDirectories(path);
        }
        catch (System.Exception)
        {
            directoryEntries = new string[0];
        }

        for (int i = 0; i < directoryEntries.Length;i++)
        {
            try
            {
				string dirName = directoryEntries[i].ToLower();
				// Matching is case-insensitive and checks the end of the full path, so folders
				// named like these three are skipped at any depth.
				if( dirName.EndsWith( "notifications" ) || 
					dirName.EndsWith( "ringtones" )  || 
					dirName.EndsWith( "alarms" ) ) {
					continue;
				}

                // A failure in a subfolder is caught here, so the rest of its siblings are still
                // scanned.
                list.AddRange(GetMusicFiles(directoryEntries[i]));
            }
            catch (System.Exception)
            { }
        }

        for (int i = 0; i < fileEntries.Length; i++)
        {
            // The extension check is case-insensitive and matches whole extensions. For example,
            // "track.MP3" is accepted, while "notes.kit" is not.
            string fileName = fileEntries[i].ToLower();
            if (fileName.EndsWith(".mp3") || 
				fileName.EndsWith(".ogg") || 
				fileName.EndsWith(".wav") || 
				fileName.EndsWith(".aiff") || 
				fileName.EndsWith(".aif") || 
				fileName.EndsWith(".mod") || 
				fileName.EndsWith(".it") || 
				fileName.EndsWith(".s3m") || 
				fileName.EndsWith(".xm") )
            {
                list.Add(fileEntries[i]);
            }
        }
        return list;
	}
}

/// <summary>
/// Serializable data record for one sound; SoundInfo.LoadFromDef turns each one into runtime state.
/// </summary>
[System.Serializable]
public class SoundDefinition
{
    public string name;
    public string id;
	/// <summary>
	/// Stored as an int cast of SoundCollections and used to index the pool lists, so it must be a
	/// valid collection index.
	/// </summary>
	public int    Collection = (int)SoundCollections.SC_NORMAL;
	public string FilePath;
	public string EffectCollection = string.Empty;
    public bool   Music      = false;
    public bool   ForcePreLoad = false;
	public float  MinimumVolume = 1f;
    public float  MaximumVolume = 1f;
    public float  MinimumPan = 0f;
    public float  MaximumPan = 0f;
    public float  MinimumPitch = 1f;
    public float  MaximumPitch = 1f;
    public int    Priority = 0;
	public bool   Loop     = false;
	public bool   useWWW = false;
	
	public string info = string.Empty;
	public bool   WaitForLoad = true;
	
	/// <summary>
	/// Drop settings default as shown; DropoffCutoff and DropatCutoff have no initializer and start
	/// at 0.
	/// </summary>
	public float DropatPitch = 0f;
	public float DropoffCutoff;
	public float DropatCutoff;
	public float DropoffVolume = 0.01f;
	public float DropatVolume  = 256f;
	public float DropoffPitch  = -1f;
	public float DropoffPanning = 10f;
	public float DropatPanning  = 0.1f;
}
