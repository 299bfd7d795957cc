// Stand-in for the Unity engine: the layer names and the masks built from them.
namespace UnityEngine
{
	public static class LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

		/// <summary>
		/// The index of the named layer, or -1 when no layer has that name.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(s_names, layerName);
		}

		/// <summary>
		/// A mask with the bit of each named layer set; unknown names are skipped.
		/// </summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
