// Stand-in for the Unity engine: plain value types with real arithmetic.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>Conversions between Color and HTML colour strings.</summary>
	public static class ColorUtility
	{
		// Names accepted without a leading '#', with their RRGGBB values.
		private static readonly Dictionary<string, uint> s_names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
		{
			{ "red", 0xFF0000 }, { "cyan", 0x00FFFF }, { "blue", 0x0000FF }, { "darkblue", 0x0000A0 },
			{ "lightblue", 0xADD8E6 }, { "purple", 0x800080 }, { "yellow", 0xFFFF00 }, { "lime", 0x00FF00 },
			{ "fuchsia", 0xFF00FF }, { "white", 0xFFFFFF }, { "silver", 0xC0C0C0 }, { "grey", 0x808080 },
			{ "black", 0x000000 }, { "orange", 0xFFA500 }, { "brown", 0xA52A2A }, { "maroon", 0x800000 },
			{ "green", 0x008000 }, { "olive", 0x808000 }, { "navy", 0x000080 }, { "teal", 0x008080 },
			{ "aqua", 0x00FFFF }, { "magenta", 0xFF00FF },
		};

		/// <summary>
		/// Parses "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA" (alpha defaults to opaque) or a colour name.
		/// On failure color is (0,0,0,0) and false is returned.
		/// </summary>
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString))
			{
				return false;
			}
			if (htmlString[0] != '#')
			{
				uint rgb;
				if (!s_names.TryGetValue(htmlString, out rgb))
				{
					return false;
				}
				color = FromBytes((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb, 255);
				return true;
			}
			string hex = htmlString.Substring(1);
			uint v;
			if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
			{
				return false;
			}
			switch (hex.Length)
			{
				case 3:
					color = FromBytes(Nibble(v >> 8), Nibble(v >> 4), Nibble(v), 255);
					return true;
				case 4:
					color = FromBytes(Nibble(v >> 12), Nibble(v >> 8), Nibble(v >> 4), Nibble(v));
					return true;
				case 6:
					color = FromBytes((byte)(v >> 16), (byte)(v >> 8), (byte)v, 255);
					return true;
				case 8:
					color = FromBytes((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
					return true;
				default:
					return false;
			}
		}

		/// <summary>Eight upper-case hex digits RRGGBBAA, without '#'.</summary>
		public static string ToHtmlStringRGBA(Color color)
		{
			return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}",
				ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(color.a));
		}

		// A single hex digit d stands for the byte 0xdd.
		private static byte Nibble(uint v)
		{
			uint d = v & 0xF;
			return (byte)(d * 17);
		}

		private static Color FromBytes(byte r, byte g, byte b, byte a)
		{
			return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
		}

		// Same rounding as the engine's Color to Color32 conversion.
		private static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}
	}
}
