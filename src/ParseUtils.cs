using System.Globalization;

/// <summary>
/// Numbers in the game's data are always written with a '.' decimal point, whatever the player's
/// locale.
/// </summary>
public static class ParseUtils
{
	public static float ParseFloatCultureInvariant(this string value)
	{
		return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
	}

	public static int ParseIntCultureInvariant(this string value)
	{
		return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
	}
}
