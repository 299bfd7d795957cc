/*
 * Holds one sound's playback settings, copied from a SoundDefinition, and manages loading and
 * releasing its AudioClip. LoadFromDef copies the definition's values, orders each min/max pair,
 * and may preload at once through LoadIntoMemory. LoadIntoMemory picks one of three loaders: a WWW
 * coroutine, an asset-bundle coroutine, or a synchronous AssetLoader call. The coroutines run on
 * the caller's MonoBehaviour and fill m_audioFile later. Unload and the LoadedInMemory setter
 * release the clip, and most methods report their outcome as an integer code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SoundInfo
{
	protected bool m_music = false;
	protected bool m_useWWW = false;
	protected bool m_useAsset = false;
	
	protected string m_name = string.Empty;
	protected string m_id = string.Empty; //Unique ID for instance
	protected string m_pathToFile = string.Empty;
	protected AudioClip m_audioFile = null;
	
	protected SoundCollections m_collection = SoundCollections.SC_NORMAL; //Allows you to unload/load certain collections at certain times
	protected bool m_waitForLoad = true; //Wait for the sound to load before playing if it's not loaded already

	/// <summary>
	/// Each range keeps its minimum in x and its maximum in y; LoadFromDef enforces x &lt;= y.
	/// </summary>
	protected Vector2 m_volume = new Vector2(1.0f, 1.0f);
	protected Vector2 m_pitch  = new Vector2(1.0f, 1.0f);
	protected Vector2 m_pan    = new Vector2(0.0f, 0.0f);

	/// <summary>
	/// Reset to zero by every LoadFromDef call.
	/// </summary>
	public int References = 0; //Will follow how many times this sound is being called
	protected bool m_loop = false;

	protected int m_priority;

	protected float m_dropoffPitch; //This is the Pitch multiplier used in dropoff (should be close to 1)
	protected float m_dropoffVolume = 1.0f; //This is the Volume multiplier used in dropoff

	protected float m_dropoffCutoff = 1.0f;
	protected float m_dropatVolume;
	protected float m_dropatPitch;
	protected float m_dropatCutoff;

	protected float m_dropoffPanning = 1.0f;
	protected float m_dropatPanning = 0.1f;

	protected string m_effectCollection = string.Empty;

	public float lastUsedAt;
	
	//--------------------------------------------
	//--------------------------------------------
	public string Name { get { return m_name; } }
	public string ID { get { return m_id; }	}
	public  string PathToFile { get{ return m_pathToFile; } }
	public bool Music { get { return m_music; } }
	public bool UseWWW { get { return m_useWWW; } }
	public bool UseAsset { get { return m_useAsset; } }
	/// <summary>
	/// Reports true only when a clip exists and Unity says its data is Loaded, so a clip that a
	/// coroutine is still filling reads as false.
	/// </summary>
	public bool LoadedInMemory
	{
		get { return m_audioFile != null && m_audioFile.loadState == AudioDataLoadState.Loaded; }
		set 
		{
			// Assigning true does nothing; only false releases the clip.
			if(value == false)
			{
				Resources.UnloadAsset(m_audioFile);
				m_audioFile = null;
			}
		}
	}
	public AudioClip AudioFile { get { return m_audioFile; } }
	public SoundCollections Collection { get { return m_collection; } }
	public bool WaitForLoad { get { return m_waitForLoad; } }
	public Vector2 Volume { get { return m_volume; } }
	public Vector2 Pitch { get { return m_pitch; } }
	public Vector2 Pan { get { return m_pan; } }
	public bool Loop { get { return m_loop; } }
	public int Priority { get { return m_priority; } }
	public string EffectCollection { get { return m_effectCollection; } }
	public float DropoffVolume { get { return m_dropoffVolume; } }
	public float DropoffPitch { get { return m_dropoffPitch; } }
	public float DropoffCutoff { get { return m_dropoffCutoff; } }
	public float DropatVolume { get { return m_dropatVolume; } }
	public float DropatPitch { get { return m_dropatPitch; } }
	public float DropatCutoff { get { return m_dropatCutoff; } }
	public float DropoffPanning { get { return m_dropoffPanning; } }
	public float DropatPanning { get { return m_dropatPanning; } }
	//--------------------------------------------
	public int LoadFromDef(SoundDefinition def, MonoBehaviour source)
	{
		if(def != null)
		{
			m_pathToFile = def.FilePath;
			m_id = def.id;
			m_name = def.name;

			m_useWWW = def.useWWW;
			m_waitForLoad = def.WaitForLoad;
			m_music = def.Music;
			m_collection = (SoundCollections)def.Collection; 	

			References = 0;
			// Adds a large fixed offset to the current real time, placing lastUsedAt far ahead of
			// the load moment.
			lastUsedAt = Utils.realtimeSinceStartup + 2073600f;

			// Min/Max ordering tolerates swapped bounds: MinimumPitch 1.2 and MaximumPitch 0.8
			// give m_pitch = (0.8, 1.2).
			m_pitch.x = Mathf.Min(def.MinimumPitch, def.MaximumPitch);
			m_pitch.y = Mathf.Max(def.MinimumPitch, def.MaximumPitch);

			m_volume.x = Mathf.Min(def.MinimumVolume, def.MaximumVolume);
			m_volume.y = Mathf.Max(def.MinimumVolume, def.MaximumVolume);
		
			m_pan.x = Mathf.Min(def.MinimumPan, def.MaximumPan);
			m_pan.y = Mathf.Max(def.MinimumPan, def.MaximumPan);

			m_loop = def.Loop;
			m_priority = def.Priority;

			m_dropoffPitch = def.DropoffPitch;
			m_dropoffVolume = def.DropoffVolume;
			m_dropoffCutoff = def.DropoffCutoff;
			m_dropatPitch = def.DropatPitch;
			m_dropatCutoff = def.DropatCutoff;
			m_dropatVolume = def.DropatVolume;
			m_dropoffPanning = def.DropoffPanning;
			m_dropatPanning = def.DropatPanning;
			m_effectCollection = def.EffectCollection;

			if(def.ForcePreLoad == true)
			{
				// Preloading passes true, so any clip already held is replaced.
				return LoadIntoMemory(true, source);
			}
		}

		return -1;
	}
	//--------------------------------------------
	private IEnumerator LoadFromWWW(string path)
	{
		m_audioFile = null;
		WWW loader = new WWW("file://" + path);
		if(string.IsNullOrEmpty(loader.error) == false)
		{
			AlertPop.ShowAlert("sound", "AP_Audio_CantLoad_Title", Utils.Localize("AP_Audio_CantLoad_Msg", new string[] { loader.error }), null, false, 600);
			// Leaves m_audioFile null, since it was cleared above.
			yield break;
		}
		m_audioFile = loader.GetAudioClip(false, true);
		while(!loader.isDone)
			yield return null;   

		if(string.IsNullOrEmpty(loader.error) == false)
		{
			AlertPop.ShowAlert("sound", "AP_Audio_CantLoad_Title", Utils.Localize("AP_Audio_CantLoad_Msg", new string[] { loader.error }), null, false, 600);
		}
	}
	//---------------------------------------------
	private IEnumerator LoadFromAsset(string asset)
	{
		m_audioFile = null;
		
		// Only the last path segment, lowercased, is used as the bundle asset name:
		// "Audio/Sfx/Click" looks up "click".
		string[] files = asset.Split('/');
		AssetBundleRequest req = AssetBundleManager.GetAssetAsync(files[files.Length - 1].ToLower(), typeof(AudioClip));
		if(null == req)
		{
			AlertPop.ShowAlert("sound", "AP_Audio_CantLoadAsset_Title", Utils.Localize("AP_Audio_CantLoadAsset_Msg", new string[] { asset }), null, false, 600);
			yield break;
		}
		while(!req.isDone)
			yield return null;

		// The as-cast leaves m_audioFile null if the loaded asset is not an AudioClip.
		m_audioFile = req.asset as AudioClip;
	}
	//--------------------------------------------
	public int LoadIntoMemory(bool _overrideOld, MonoBehaviour source)
	{
		if(string.IsNullOrEmpty(m_pathToFile))
		{
			DebugTool.LogError("Nothing to load.");
			return -2;
		}
		if(m_audioFile != null && _overrideOld == false)
		{
			return 1;
		}
		if(m_useWWW == true)
		{
			source.StartCoroutine( LoadFromWWW(m_pathToFile) );
		}
		else if(m_useAsset == true)
		{
			source.StartCoroutine( LoadFromAsset(m_pathToFile) );
		}
		else
		{
			m_audioFile = AssetLoader.GetAsset<AudioClip>(m_pathToFile, source);
		}

		// The coroutine paths cannot be judged here because their clip arrives later. They
		// therefore return 0 even if m_audioFile is still null.
		if(AudioFile == null && m_useWWW == false && m_useAsset == false)
		{
			DebugTool.LogError("Couldn't load file at: " + m_pathToFile);
			return -1;
		}
		else
		{
			return 0;
		}
	}
	//--------------------------------------------
	public int Unload()
	{
		if(m_audioFile == null)
		{
			return 1;
		}
		Resources.UnloadAsset(m_audioFile);
		m_audioFile = null;
		return 0;
	}
}
