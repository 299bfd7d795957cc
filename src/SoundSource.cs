using UnityEngine;

/// <summary>
/// One player of the sound controller's pools. It plays a SoundInfo's clip through its
/// AudioSource at a volume, pan and pitch picked within the sound's ranges, levelled by the music
/// or sound-effect volume; a sound played at a position fades with its distance from a listener.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class SoundSource : MonoBehaviour
{
	AudioSource m_audio;

	float m_volume = 1f;
	float m_distanceVolume = 1f;

	Vector3 m_position;
	GameObject m_listener;
	bool m_keepUpdated;

	/// <summary>
	/// The sound this player plays, or played last.
	/// </summary>
	public SoundInfo soundInfo { get; private set; }

	public bool Playing
	{
		get { return m_audio != null && m_audio.isPlaying; }
	}

	/// <summary>
	/// Seconds until the clip's end (the end of the current pass for a looping sound).
	/// </summary>
	public float SecondsLeft
	{
		get
		{
			if (!Playing)
			{
				return 0f;
			}
			return (m_audio.clip.length - m_audio.time) / m_audio.pitch;
		}
	}

	void Start()
	{
		ForceStart();
	}

	/// <summary>
	/// Does Start's work at once, so a player made during a frame can play in that frame.
	/// </summary>
	public void ForceStart()
	{
		if (m_audio == null)
		{
			m_audio = GetComponent<AudioSource>();
		}
	}

	void Update()
	{
		if (m_keepUpdated && m_listener != null && Playing)
		{
			m_distanceVolume = DistanceVolume();
			UpdateVolume();
		}
	}

	public void Play(SoundInfo info, float volume, float panning, float pitch)
	{
		m_listener = null;
		m_keepUpdated = false;
		Begin(info, volume, panning, pitch);
	}

	/// <summary>
	/// Plays the sound as heard by the listener from the position; with keep_updated the fade
	/// follows the listener as it moves.
	/// </summary>
	public void Play(SoundInfo info, Vector3 position, GameObject listener, bool keep_updated, float volume, float panning, float pitch)
	{
		m_position = position;
		m_listener = listener;
		m_keepUpdated = keep_updated;
		Begin(info, volume, panning, pitch);
	}

	void Begin(SoundInfo info, float volume, float panning, float pitch)
	{
		ForceStart();
		m_audio.Stop();
		soundInfo = info;
		info.References++;
		info.lastUsedAt = Utils.realtimeSinceStartup;

		if (!info.LoadedInMemory)
		{
			info.LoadIntoMemory(true, this);
		}
		if (!info.LoadedInMemory)
		{
			return;
		}

		m_volume = volume * RandomController.GetFloat(info.Volume.y, info.Volume.x);
		m_distanceVolume = DistanceVolume();
		m_audio.clip = info.AudioFile;
		m_audio.loop = info.Loop;
		m_audio.pitch = pitch * RandomController.GetFloat(info.Pitch.y, info.Pitch.x);
		m_audio.panStereo = Mathf.Clamp(panning + RandomController.GetFloat(info.Pan.y, info.Pan.x), -1f, 1f);
		UpdateVolume();
		m_audio.Play();
	}

	/// <summary>
	/// Full volume within the sound's DropatVolume distance of the listener, then less by
	/// DropoffVolume per unit beyond it; the controller's global values scale both with the view.
	/// </summary>
	float DistanceVolume()
	{
		if (m_listener == null)
		{
			return 1f;
		}
		// On the island's plane: the listener, a camera, stands apart in depth.
		float distance = ((Vector2)(m_position - m_listener.transform.position)).magnitude;
		float beyond = Mathf.Max(0f, distance - soundInfo.DropatVolume * SoundController.GlobalDropat);
		return Mathf.Clamp01(1f - beyond * soundInfo.DropoffVolume * SoundController.GlobalDropoff);
	}

	/// <summary>
	/// Re-levels the playing sound with the current music or sound-effect volume.
	/// </summary>
	public void UpdateVolume()
	{
		if (m_audio == null || soundInfo == null)
		{
			return;
		}
		float level = soundInfo.Music ? SoundController.GetMusicVolume() : SoundController.GetSFXVolume();
		m_audio.volume = m_volume * m_distanceVolume * level;
	}

	/// <summary>
	/// Sets the sound's own volume, then re-levels it.
	/// </summary>
	public void UpdateVolume(float volume)
	{
		m_volume = volume;
		UpdateVolume();
	}

	public void Stop()
	{
		m_keepUpdated = false;
		if (m_audio != null)
		{
			m_audio.Stop();
		}
	}
}
