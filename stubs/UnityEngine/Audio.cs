// Stand-in for the Unity engine: sound. A clip holds its length (read from a WAV file's header);
// a source holds what it plays, and its play position moves with the engine's clock, so a sound
// ends once its clip's length has passed. Nothing is heard.
using System;

namespace UnityEngine
{
	public enum AudioDataLoadState
	{
		Unloaded = 0,
		Loading = 1,
		Loaded = 2,
		Failed = 3
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public AudioDataLoadState loadState { get; set; } = AudioDataLoadState.Loaded;

		/// <summary>
		/// A clip from the bytes of a WAV file, or null when they are not one.
		/// </summary>
		internal static AudioClip FromWav(string name, byte[] bytes)
		{
			if (bytes == null || bytes.Length < 12 || Tag(bytes, 0) != "RIFF" || Tag(bytes, 8) != "WAVE")
			{
				return null;
			}
			int byteRate = 0;
			int dataSize = -1;
			for (int at = 12; at + 8 <= bytes.Length; )
			{
				string id = Tag(bytes, at);
				int size = BitConverter.ToInt32(bytes, at + 4);
				if (id == "fmt " && at + 20 <= bytes.Length)
				{
					byteRate = BitConverter.ToInt32(bytes, at + 16);
				}
				else if (id == "data")
				{
					dataSize = Math.Min(size, bytes.Length - at - 8);
				}
				at += 8 + size + (size & 1);
			}
			if (byteRate <= 0 || dataSize < 0)
			{
				return null;
			}
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.length = (float)dataSize / byteRate;
			return clip;
		}

		static string Tag(byte[] bytes, int at)
		{
			return System.Text.Encoding.ASCII.GetString(bytes, at, 4);
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	/// <summary>
	/// Plays one clip at a time. The play position advances with the unscaled clock times the
	/// pitch; a clip that is not looped stops at its end.
	/// </summary>
	public class AudioSource : Behaviour
	{
		float m_volume = 1f;
		float m_pitch = 1f;
		float m_time;
		float m_syncedAt;
		bool m_playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float panStereo { get; set; }

		public float volume
		{
			get { return m_volume; }
			set { m_volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return m_pitch; }
			set
			{
				Sync();
				m_pitch = value;
			}
		}

		/// <summary>
		/// The play position in the clip, in seconds.
		/// </summary>
		public float time
		{
			get
			{
				Sync();
				return m_time;
			}
			set
			{
				Sync();
				m_time = value;
			}
		}

		public bool isPlaying
		{
			get
			{
				Sync();
				return m_playing;
			}
		}

		public void Play()
		{
			m_time = 0f;
			m_syncedAt = Time.unscaledTime;
			m_playing = (object)clip != null;
		}

		public void Stop()
		{
			m_playing = false;
			m_time = 0f;
		}

		void Sync()
		{
			float now = Time.unscaledTime;
			if (m_playing)
			{
				m_time += (now - m_syncedAt) * m_pitch;
				float length = (object)clip != null ? clip.length : 0f;
				if (m_time >= length)
				{
					if (!loop)
					{
						m_playing = false;
						m_time = 0f;
					}
					else if (length > 0f)
					{
						m_time %= length;
					}
				}
			}
			m_syncedAt = now;
		}
	}
}
