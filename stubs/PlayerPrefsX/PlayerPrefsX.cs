// Stand-in for the community helper PlayerPrefsX: bools and arrays kept in UnityEngine.PlayerPrefs,
// each under exactly the key given. A bool is an int (1 true, 0 false). An int array is a string
// "[1,2,3]" and a string array is "<count>|" then "<length>:<text>" per element, so any character
// round-trips; an empty array is still a non-empty string ("[]", "0|"), so its key exists. A
// missing or unreadable key reads as false or an empty array.
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class PlayerPrefsX
{
	public static void SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name) == 1;
	}

	public static void SetIntArray(string key, int[] intArray)
	{
		string[] parts = new string[intArray == null ? 0 : intArray.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			parts[i] = intArray[i].ToString(CultureInfo.InvariantCulture);
		}
		PlayerPrefs.SetString(key, "[" + string.Join(",", parts) + "]");
	}

	public static int[] GetIntArray(string key)
	{
		string stored = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		if (stored == null || stored.Length < 2 || stored[0] != '[' || stored[stored.Length - 1] != ']')
		{
			return new int[0];
		}
		string body = stored.Substring(1, stored.Length - 2);
		if (body.Length == 0)
		{
			return new int[0];
		}
		string[] parts = body.Split(',');
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			if (!int.TryParse(parts[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out result[i]))
			{
				return new int[0];
			}
		}
		return result;
	}

	public static void SetStringArray(string key, string[] stringArray)
	{
		int count = stringArray == null ? 0 : stringArray.Length;
		StringBuilder builder = new StringBuilder();
		builder.Append(count.ToString(CultureInfo.InvariantCulture)).Append('|');
		for (int i = 0; i < count; i++)
		{
			string item = stringArray[i] ?? string.Empty;
			builder.Append(item.Length.ToString(CultureInfo.InvariantCulture)).Append(':').Append(item);
		}
		PlayerPrefs.SetString(key, builder.ToString());
	}

	public static string[] GetStringArray(string key)
	{
		string stored = PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
		if (stored == null)
		{
			return new string[0];
		}
		int bar = stored.IndexOf('|');
		int count;
		if (bar < 0 || !int.TryParse(stored.Substring(0, bar), NumberStyles.None, CultureInfo.InvariantCulture, out count))
		{
			return new string[0];
		}
		List<string> items = new List<string>(count);
		int position = bar + 1;
		for (int i = 0; i < count; i++)
		{
			int colon = stored.IndexOf(':', position);
			int length;
			if (colon < 0
				|| !int.TryParse(stored.Substring(position, colon - position), NumberStyles.None, CultureInfo.InvariantCulture, out length)
				|| colon + 1 + length > stored.Length)
			{
				return new string[0];
			}
			items.Add(stored.Substring(colon + 1, length));
			position = colon + 1 + length;
		}
		return items.ToArray();
	}
}
