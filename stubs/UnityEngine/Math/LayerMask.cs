// Stand-in for the Unity engine: plain value types with real arithmetic.
using System;

namespace UnityEngine
{
	/// <summary>Bit mask of layers (bit n = layer n), plus the layer-name table.</summary>
	[Serializable]
	public struct LayerMask
	{
		private int m_Mask;

		// The 32 layer names; null or "" means the layer is unnamed.
		private static readonly string[] s_names = CreateDefaultNames();

		private static string[] CreateDefaultNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			return names;
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		/// <summary>
		/// For the host program: names layer 0..31 (as the project's tag manager would), or clears
		/// the name when name is null or empty.
		/// </summary>
		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer > 31)
			{
				throw new ArgumentOutOfRangeException("layer", "Layer must be between 0 and 31.");
			}
			lock (s_names)
			{
				s_names[layer] = string.IsNullOrEmpty(name) ? null : name;
			}
		}

		/// <summary>Name of the layer, or "" when it is unnamed or out of range.</summary>
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer > 31)
			{
				return "";
			}
			lock (s_names)
			{
				return s_names[layer] ?? "";
			}
		}

		/// <summary>Index of the named layer, or -1 when no layer has that name.</summary>
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName))
			{
				return -1;
			}
			lock (s_names)
			{
				for (int i = 0; i < s_names.Length; i++)
				{
					if (s_names[i] == layerName)
					{
						return i;
					}
				}
			}
			return -1;
		}

		/// <summary>Mask with the bit of each named layer set; unknown names are skipped.</summary>
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
			{
				throw new ArgumentNullException("layerNames");
			}
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}

		public override string ToString() { return m_Mask.ToString(); }
	}
}
