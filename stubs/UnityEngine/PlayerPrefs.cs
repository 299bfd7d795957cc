// Stand-in for the Unity engine: stored settings, kept in PlayerPrefs.json in the data folder.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_values;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = File.Exists(FilePath)
						? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
						: null;
					if (s_values == null)
					{
						s_values = new Dictionary<string, object>();
					}
				}
				return s_values;
			}
		}

		/// <summary>
		/// Drops what is held in memory, so the next read comes from the file, as in a new run.
		/// </summary>
		internal static void Unload()
		{
			s_values = null;
		}

		public static void SetInt(string key, int value)
		{
			// Unity keeps ints and floats as they are, but this stub stores them widened to long
			// and double, the types Json.NET gives numbers when it reads the file, so reads match
			// after a reload.
			Values[key] = (long)value;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is long ? (int)(long)value : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			Values[key] = (double)value;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is double ? (float)(double)value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			object value;
			return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Save()
		{
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
		}
	}
}
