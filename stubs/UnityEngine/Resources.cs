// Stand-in for the Unity engine: assets loaded by path. Text assets and audio clips (WAV files)
// are the files shipped in the game's Resources folder (copied beside the program); prefabs and
// other assets are the ones the host registered.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string m_text;

		public TextAsset(string text)
		{
			m_text = text;
		}

		public string text
		{
			get { return m_text; }
		}

		public override string ToString()
		{
			return m_text;
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		/// <summary>
		/// The host makes an asset loadable by path, as the project's Resources folder does.
		/// </summary>
		public static void Register(string path, Object asset)
		{
			s_assets[path] = asset;
		}

		internal static void Clear()
		{
			s_assets.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return (T)Load(path, typeof(T));
		}

		public static Object Load(string path, Type type)
		{
			Object asset;
			if (s_assets.TryGetValue(path, out asset) && asset && type.IsInstanceOfType(asset))
			{
				return asset;
			}
			if (type.IsAssignableFrom(typeof(AudioClip)))
			{
				string file = FindFile(path);
				if (file != null && Path.GetExtension(file).ToLowerInvariant() == ".wav")
				{
					return AudioClip.FromWav(Path.GetFileNameWithoutExtension(file), File.ReadAllBytes(file));
				}
			}
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				string file = FindFile(path);
				if (file != null)
				{
					TextAsset text = new TextAsset(File.ReadAllText(file));
					text.name = Path.GetFileNameWithoutExtension(file);
					return text;
				}
			}
			return null;
		}

		static string FindFile(string path)
		{
			string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			string name = Path.GetFileName(full);
			foreach (string file in Directory.GetFiles(dir))
			{
				if (Path.GetFileNameWithoutExtension(file) == name)
				{
					return file;
				}
			}
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.isDone = true;
			return op;
		}
	}

	/// <summary>
	/// The answer to an asset request; a stand-in request is made with its asset, already done.
	/// </summary>
	public class AssetBundleRequest : AsyncOperation
	{
		public AssetBundleRequest(Object asset)
		{
			this.asset = asset;
			isDone = true;
		}

		public Object asset { get; private set; }
	}
}
