using System.Globalization;
using UnityEngine;

public static class HexUtils
{
	/// <summary>
	/// Reads "RRGGBBAA", or "RRGGBB" with alpha 1; a leading '#' is allowed.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		float r = HexByte(hex, 0);
		float g = HexByte(hex, 2);
		float b = HexByte(hex, 4);
		float a = hex.Length >= 8 ? HexByte(hex, 6) : 1f;
		return new Color(r, g, b, a);
	}

	private static float HexByte(string hex, int start)
	{
		return byte.Parse(hex.Substring(start, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture) / 255f;
	}
}
