using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Contains key values and serialization for save data
/// </summary>
public static class SaveData
{
	/// <summary>
	/// Keys are PlayerPrefs names; renaming any of them orphans values already stored on players'
	/// devices.
	/// </summary>
	private const string SFX_VOLUME_KEY = "volKey";
	private const string MUSIC_VOLUME_KEY = "musKey";
	private const string HAS_SAVE_DATA = "sav";

	// Day conditionals
	private const string DAY_TIME_KEY = "dKey";
	/// <summary>
	/// Stores how far through the current time of day play has reached, read back as 0 when absent.
	/// </summary>
	private const string DAY_FRACTION_KEY = "fracKey";
	/// <summary>
	/// Conditionals are stored as two parallel string arrays; the keys and values arrays must stay
	/// the same length and order.
	/// </summary>
	private const string CONDIT_KEYS_KEY = "cKeys";
	private const string CONDIT_VALS_KEY = "cVals";
	private const string CONVO_SECTION_KEY = "secKey";
	private const string CONVO_NODE_KEY = "nodKey";

	// Mood
	private const string MOOD_KEY = "mdKey";

	// Narrative Structures
	private const string CURRENT_STRUCTURE = "strKey";
	/// <summary>
	/// Holds the ints of seen NarrativeEvent values, without duplicates.
	/// </summary>
	private const string STRUCTURE_SEEN = "snKey";

	// Options keys
	private const string MUTE_KEY = "muteKey";
	private const string QUALITY_KEY = "qualKey";
	private const string VIBRATIONS_KEY = "vibKey";
	private const string TEXT_SPEED_KEY = "txtSpdKey";

	// Trophy stat keys
	private const string NUM_COMPLETED_KEY = "numCmplts";

	// Rating vars
	private const string SEEN_RATING_KEY = "rated";
	private const string TIMES_OPENED_KEY = "tmsOpn";
	private const string TIMES_SEEN_PAUSE_TUT = "psTut";

	// Trophy collections
	private const string CONSTEL_AVERY = "stelAKey";
	private const string CONSTEL_RALPH = "stelRKey";
	private const string CONSTEL_WORM = "stelWKey";
	private const string CONSTEL_ZOWIE = "stelZKey";
	private const string CONSTEL_ENID = "stelEnid";
	private const string ARCHITECT_KEY = "arcKey";
	private const string DIRECTOR_KEY = "direKey";
	private const string MARINE_KEY = "mrnKey";

	// Car vars
	public static readonly string CAR_KEY = "carKey";
	/// <summary>
	/// Public so other code can refer to the chosen-name keys directly.
	/// </summary>
	public static readonly string SQUIRREL_KEY = "squiKey";

	#region Save Game
	/// <summary>
	/// Check if there is existing saved data
	/// </summary>
	/// <returns>True if there's existing data, false otherwise</returns>
	public static bool HasSaveData()
	{
		// A missing flag and a flag stored as false both mean no save.
		if (PlayerPrefs.HasKey(HAS_SAVE_DATA))
		{
			return PlayerPrefsX.GetBool(HAS_SAVE_DATA);
		}

		return false;
	}

	/// <summary>
	/// Save the current progress
	/// </summary>
	public static void Save(TimeOfDay timeOfDay, float dayFrac, ConversationKey section, string nodeKey, Dictionary<string, string> conditionals, int mood)
	{
		Debug.Log("<color=blue>SAVING DAY: " + timeOfDay + "</color>");
		Debug.Log("<color=blue>SAVING TIME: " + dayFrac + "</color>");
		Debug.Log("<color=blue>SAVING SECTION: " + section + "</color>");
		Debug.Log("<color=blue>SAVING KEY: " + nodeKey + "</color>");
		Debug.Log("<color=blue>SAVING MOOD: " + mood + "</color>");

		// Set day
		PlayerPrefs.SetInt(DAY_TIME_KEY, (int)timeOfDay);

		// The float is stored as is, with no range check.
		PlayerPrefs.SetFloat(DAY_FRACTION_KEY, dayFrac);

		// Cache dict contents into an array so it can be saved
		string[] keyArray = new string[conditionals.Count];
		// Both arrays are filled in one pass over the dictionary, so index i pairs a key with its
		// value.
		string[] valArray = new string[conditionals.Count];
		int i = 0;
		foreach (var item in conditionals)
		{
			keyArray[i] = item.Key;
			valArray[i] = item.Value;
			++i;
		}

		// Keys and values are written under separate prefs; GetConditionals relies on the keys
		// array to size the loop.
		PlayerPrefsX.SetStringArray(CONDIT_KEYS_KEY, keyArray);
		PlayerPrefsX.SetStringArray(CONDIT_VALS_KEY, valArray);

		PlayerPrefs.SetInt(CONVO_SECTION_KEY, (int)section);
		PlayerPrefs.SetString(CONVO_NODE_KEY, nodeKey);

		// The has-save flag is set after the progress values so HasSaveData reports true only once
		// they are written.
		PlayerPrefsX.SetBool(HAS_SAVE_DATA, true);

		// Mood is written here but flushed by the Save call below, not inside SetMood.
		SetMood(mood);

		// Flushes every value set above in one write to disk.
		PlayerPrefs.Save();
	}

	public static TimeOfDay GetTimeOfDay()
	{
		// Look for time of day
		if (PlayerPrefs.HasKey(DAY_TIME_KEY))
		{
			// Cast without range check; an int outside the enum still yields a TimeOfDay value.
			return (TimeOfDay)PlayerPrefs.GetInt(DAY_TIME_KEY);
		}

		// Else resort to sunrise
		return TimeOfDay.Sunrise;
	}

	public static float GetDayFraction()
	{
		if (PlayerPrefs.HasKey(DAY_FRACTION_KEY))
		{
			return PlayerPrefs.GetFloat(DAY_FRACTION_KEY);
		}

		return 0;
	}

	public static ConversationKey GetStartSection()
	{
		if (PlayerPrefs.HasKey(CONVO_SECTION_KEY))
		{
			return (ConversationKey)PlayerPrefs.GetInt(CONVO_SECTION_KEY);
		}

		// A fresh game starts at the introduction section and the "Start" node.
		return ConversationKey.Introduction;
	}

	public static string GetStartKey()
	{
		if (PlayerPrefs.HasKey(CONVO_NODE_KEY))
		{
			return PlayerPrefs.GetString(CONVO_NODE_KEY);
		}

		return "Start";
	}

	/// <summary>
	/// Read a dictionary from the save file
	/// </summary>
	public static Dictionary<string, string> GetConditionals()
	{
		var dict = new Dictionary<string, string>();
		if (PlayerPrefs.HasKey(CONDIT_KEYS_KEY))
		{
			// Presence of the keys array alone gates the read; the values array is assumed to
			// exist with at least as many entries.
			string[] keyArray = PlayerPrefsX.GetStringArray(CONDIT_KEYS_KEY);
			string[] valArray = PlayerPrefsX.GetStringArray(CONDIT_VALS_KEY);

			for (int i = 0; i < keyArray.Length; ++i)
			{
				// Add throws on a duplicate key, so stored keys must be unique.
				dict.Add(keyArray[i], valArray[i]);

				UnityEngine.Debug.Log("<color=green>Found: " + keyArray[i] + ": " + valArray[i] + "</color>");
			}
		}

		return dict;
	}

	/// <summary>
	/// Get the CeeVee's mood
	/// </summary>
	public static int GetMood()
	{
		if (PlayerPrefs.HasKey(MOOD_KEY))
		{
			return PlayerPrefs.GetInt(MOOD_KEY);
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Sets the CeeVee's mood
	/// </summary>
	public static void SetMood(int mood)
	{
		// Not flushed here; the value reaches disk on the next PlayerPrefs.Save.
		PlayerPrefs.SetInt(MOOD_KEY, mood);
	}

	/// <summary>
	/// Sets the narrative structure currently being played
	/// </summary>
	public static void SetCurrentStructure(int structure)
	{
		PlayerPrefs.SetInt(CURRENT_STRUCTURE, structure);
		// Flushed immediately so the structure survives the app closing.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the narrative structure currently being played
	/// </summary>
	public static int GetCurrentStructure()
	{
		if (PlayerPrefs.HasKey(CURRENT_STRUCTURE))
		{
			return PlayerPrefs.GetInt(CURRENT_STRUCTURE);
		}
		else
		{
			// -1 means no structure has been chosen yet.
			return -1;
		}
	}

	/// <summary>
	/// Get seen narrative events
	/// </summary>
	public static NarrativeEvent[] GetSeenEvents()
	{
		if (PlayerPrefs.HasKey(STRUCTURE_SEEN))
		{
			int[] seenEventValues = PlayerPrefsX.GetIntArray(STRUCTURE_SEEN);
			var seenNarrEvents = new NarrativeEvent[seenEventValues.Length];

			for (int i = 0; i < seenEventValues.Length; ++i)
			{
				seenNarrEvents[i] = (NarrativeEvent)seenEventValues[i];
			}

			return seenNarrEvents;
		}

		// Returns an empty array, never null, when nothing has been seen.
		return new NarrativeEvent[0];
	}

	/// <summary>
	/// Define an event having been seen
	/// </summary>
	public static void UpdateNarrativeEventsSeen(NarrativeEvent narrativeEvent)
	{
		Debug.Log("<color=green>SEEN: " + narrativeEvent + "</color>");

		List<int> seenEvents = new List<int>();

		if (PlayerPrefs.HasKey(STRUCTURE_SEEN))
		{
			seenEvents = PlayerPrefsX.GetIntArray(STRUCTURE_SEEN).ToList();
		}

		// Keeps the stored list free of duplicates; calling again with the same event still
		// rewrites and flushes.
		if (!seenEvents.Contains((int)narrativeEvent))
		{
			Debug.Log("<color=green>adding: " + (int)narrativeEvent + "</color>");

			seenEvents.Add((int)narrativeEvent);
		}

		PlayerPrefsX.SetIntArray(STRUCTURE_SEEN, seenEvents.ToArray());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Save the car name
	/// </summary>
	public static void SaveCarName(string name)
	{
		SaveString(CAR_KEY, name);
	}

	/// <summary>
	/// Get the saved car name
	/// </summary>
	public static string GetCarName()
	{
		return GetString(CAR_KEY, "car");
	}

	/// <summary>
	/// Save the squirrel name
	/// </summary>
	public static void SaveSquirrel(string name)
	{
		SaveString(SQUIRREL_KEY, name);
	}

	/// <summary>
	/// Get the saved squirrel name
	/// </summary>
	public static string GetSquirrelName()
	{
		return GetString(SQUIRREL_KEY, "squirrel");
	}

	/// <summary>
	/// Clear all player prefs. Used for when the player finishes the game to start over as if it's their
	/// first time playing
	/// </summary>
	public static void ClearPlayerPrefs()
	{
		// Wipes everything, including settings, trophies and rating counters.
		PlayerPrefs.DeleteAll();
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Clear the temporary prefs: stuff like the conversation, car, and squirrel names
	/// </summary>
	public static void ClearTempPrefs()
	{
		// Clears only per-run progress; settings, trophy flags, completion count, rating counters
		// and the current structure are kept.
		DeleteKey(CAR_KEY);
		DeleteKey(SQUIRREL_KEY);

		DeleteKey(CONDIT_KEYS_KEY);
		DeleteKey(CONDIT_VALS_KEY);
		DeleteKey(DAY_TIME_KEY);
		DeleteKey(DAY_FRACTION_KEY);
		DeleteKey(CONVO_SECTION_KEY);
		DeleteKey(CONVO_NODE_KEY);

		DeleteKey(MOOD_KEY);
		DeleteKey(STRUCTURE_SEEN);

		// Cleared so HasSaveData returns false after a reset.
		DeleteKey(HAS_SAVE_DATA);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Skips keys that were never written.
	/// </summary>
	private static void DeleteKey(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			PlayerPrefs.DeleteKey(key);
		}
	}
	/// <summary>
	/// Get the sfx volume from the save data
	/// </summary>
	public static float GetSFXVolume()
	{
		if (PlayerPrefs.HasKey(SFX_VOLUME_KEY))
		{
			return PlayerPrefs.GetFloat(SFX_VOLUME_KEY);
		}

		// Missing settings fall back to the defaults owned by the manager classes.
		return VolumeManager.DEFAULT_SFX_VOLUME;
	}

	/// <summary>
	/// Get the music volume from the save data
	/// </summary>
	public static float GetMusicVolume()
	{
		if (PlayerPrefs.HasKey(MUSIC_VOLUME_KEY))
		{
			return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY);
		}

		return VolumeManager.DEFAULT_MUSIC_VOLUME;
	}

	/// <summary>
	/// Save the sfx volume
	/// </summary>
	public static void SetSFXVolume(float volume)
	{
		// Setting writers here do not flush; the value is kept until a later PlayerPrefs.Save.
		PlayerPrefs.SetFloat(SFX_VOLUME_KEY, volume);
	}

	/// <summary>
	/// Save the music volume
	/// </summary>
	public static void SetMusicVolume(float volume)
	{
		PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, volume);
	}

	/// <summary>
	/// Save if the game is muted or not
	/// </summary>
	public static void SetMute(bool mute)
	{
		PlayerPrefsX.SetBool(MUTE_KEY, mute);
	}

	/// <summary>
	/// Get if the game is muted
	/// </summary>
	public static bool GetMute()
	{
		if (PlayerPrefs.HasKey(MUTE_KEY))
		{
			return PlayerPrefsX.GetBool(MUTE_KEY);
		}

		return VolumeManager.DEFAULT_MUTE_SETTING;
	}

	/// <summary>
	/// Set if the game vibrates
	/// </summary>
	public static void SetVibrate(bool vibrate)
	{
		PlayerPrefsX.SetBool(VIBRATIONS_KEY, vibrate);
	}

	/// <summary>
	/// Get if the game vibrates
	/// </summary>
	public static bool GetVibrate()
	{
		if (PlayerPrefs.HasKey(VIBRATIONS_KEY))
		{
			return PlayerPrefsX.GetBool(VIBRATIONS_KEY);
		}

		return VibrationsManager.DEFAULT_STATE;
	}

	/// <summary>
	/// Save the quality setting
	/// </summary>
	public static void SetQuality(int quality)
	{
		PlayerPrefs.SetInt(QUALITY_KEY, quality);
	}

	/// <summary>
	/// Get the quality setting
	/// </summary>
	public static int GetQuality()
	{
		if (PlayerPrefs.HasKey(QUALITY_KEY))
		{
			return PlayerPrefs.GetInt(QUALITY_KEY);
		}

		return QualityManager.DEFAULT_SETTING;
	}

	/// <summary>
	/// Get the text speed setting
	/// </summary>
	public static float GetTextSpeed()
	{
		if (PlayerPrefs.HasKey(TEXT_SPEED_KEY))
		{
			return PlayerPrefs.GetFloat(TEXT_SPEED_KEY);
		}

		return TextSpeedManager.DEFAULT_SPEED;
	}

	/// <summary>
	/// Save the text speed setting
	/// </summary>
	public static void SetTextSpeed(float speed)
	{
		PlayerPrefs.SetFloat(TEXT_SPEED_KEY, speed);
	}
	#endregion

	#region Trophy Collection Seenness

	/// <summary>
	/// Set seen Avery constellation
	/// </summary>
	public static void SetSeenAvery()
	{
		SetBool(CONSTEL_AVERY, true);
	}

	/// <summary>
	/// Set seen Ralph constellation
	/// </summary>
	public static void SetSeenRalphie()
	{
		SetBool(CONSTEL_RALPH, true);
	}

	/// <summary>
	/// Set seen Worm constellation
	/// </summary>
	public static void SetSeenWorm()
	{
		SetBool(CONSTEL_WORM, true);
	}

	/// <summary>
	/// Set seen Zowie constellation
	/// </summary>
	public static void SetSeenZowie()
	{
		SetBool(CONSTEL_ZOWIE, true);
	}

	/// <summary>
	/// Set seen Enid constellation
	/// </summary>
	public static void SetSeenEnid()
	{
		SetBool(CONSTEL_ENID, true);
	}

	/// <summary>
	/// Set seen fake backstory for architecture
	/// </summary>
	public static void SetSeenArchitecture()
	{
		SetBool(ARCHITECT_KEY, true);
	}

	/// <summary>
	/// Set seen fake backstory for tourism director
	/// </summary>
	public static void SetSeenDirector()
	{
		SetBool(DIRECTOR_KEY, true);
	}

	/// <summary>
	/// Set seen fake backstory for marine biology
	/// </summary>
	public static void SetSeenMarineBiology()
	{
		SetBool(MARINE_KEY, true);
	}

	/// <summary>
	/// Returns whether one has seen all the constellation drawings
	/// </summary>
	public static bool SeenAllConstellations()
	{
		// All five constellation flags must be set; a flag never written counts as unseen.
		if (BoolValue(CONSTEL_AVERY) &&
			BoolValue(CONSTEL_RALPH) &&
			BoolValue(CONSTEL_WORM) &&
			BoolValue(CONSTEL_ZOWIE) &&
			BoolValue(CONSTEL_ENID))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns whether one has seen all the fake character's backstories
	/// </summary>
	public static bool SeenAllBackstories()
	{
		// All three backstory flags must be set.
		if (BoolValue(ARCHITECT_KEY) &&
			BoolValue(DIRECTOR_KEY) &&
			BoolValue(MARINE_KEY))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Get the number of completes from Player Prefs
	/// </summary>
	public static int GetNumCompletes()
	{
		if (!PlayerPrefs.HasKey(NUM_COMPLETED_KEY))
		{
			return 0;
		}

		return PlayerPrefs.GetInt(NUM_COMPLETED_KEY);
	}

	/// <summary>
	/// Update the number of playthroughs one has completed
	/// </summary>
	public static void IncrementNumCompletes()
	{
		// Set to 0 if it's new
		int numCompletes = 0;
		// A missing count starts from 0, so the first call stores 1.
		if (PlayerPrefs.HasKey(NUM_COMPLETED_KEY))
		{
			numCompletes = PlayerPrefs.GetInt(NUM_COMPLETED_KEY);
		}

		// Increment and save
		numCompletes++;
		// Not flushed here; persists on the next PlayerPrefs.Save.
		PlayerPrefs.SetInt(NUM_COMPLETED_KEY, numCompletes);
	}
	#endregion

	#region Rating Popup

	/// <summary>
	/// Return whether we've seen the rating popup
	/// </summary>
	public static bool SeenRatingPopup()
	{
		if (PlayerPrefs.HasKey(SEEN_RATING_KEY))
		{
			return PlayerPrefsX.GetBool(SEEN_RATING_KEY);
		}

		return false;
	}

	/// <summary>
	/// Set seen popup state
	/// </summary>
	public static void SetSeenRatingPopup(bool seenPopup)
	{
		// Not flushed here, unlike the trophy flags.
		PlayerPrefsX.SetBool(SEEN_RATING_KEY, seenPopup);
	}

	/// <summary>
	/// Update the number of times opening the app
	/// </summary>
	public static void IncrementTimesOpened()
	{
		// Set to 0 if it's new
		int timesOpened = 0;
		if (PlayerPrefs.HasKey(TIMES_OPENED_KEY))
		{
			timesOpened = PlayerPrefs.GetInt(TIMES_OPENED_KEY);
		}

		// Increment and save
		timesOpened++;
		// Not flushed here; persists on the next PlayerPrefs.Save.
		PlayerPrefs.SetInt(TIMES_OPENED_KEY, timesOpened);
	}

	/// <summary>
	/// Get the number of times opening the app
	/// </summary>
	public static int GetTimesOpened()
	{
		if (PlayerPrefs.HasKey(TIMES_OPENED_KEY))
		{
			return PlayerPrefs.GetInt(TIMES_OPENED_KEY);
		}

		return 0;
	}

	/// <summary>
	/// Add a time one has seen the pause tutorial
	/// </summary>
	public static void IncrementTimesSeenPauseTutorial()
	{
		// Set to 0 if it's new
		int timesSeen = 0;
		if (PlayerPrefs.HasKey(TIMES_SEEN_PAUSE_TUT))
		{
			timesSeen = PlayerPrefs.GetInt(TIMES_SEEN_PAUSE_TUT);
		}

		// Increment and save
		timesSeen++;
		// Not flushed here; persists on the next PlayerPrefs.Save.
		PlayerPrefs.SetInt(TIMES_SEEN_PAUSE_TUT, timesSeen);
	}

	/// <summary>
	/// Get the number of times seeing the pause tutorial
	/// </summary>
	public static int GetTimesSeenPauseTutorial()
	{
		if (PlayerPrefs.HasKey(TIMES_SEEN_PAUSE_TUT))
		{
			return PlayerPrefs.GetInt(TIMES_SEEN_PAUSE_TUT);
		}

		return 0;
	}
	#endregion

	#region Helpers
	/// <summary>
	/// Treats an unwritten key as false.
	/// </summary>
	private static bool BoolValue(string key)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefsX.GetBool(key);
		}

		return false;
	}

	/// <summary>
	/// Writes and flushes at once, so trophy flags persist immediately.
	/// </summary>
	private static void SetBool(string key, bool value)
	{
		PlayerPrefsX.SetBool(key, value);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Flushes at once so a chosen name is not lost if the app closes.
	/// </summary>
	private static void SaveString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.Save();
	}

	private static string GetString(string key, string fallback)
	{
		if (PlayerPrefs.HasKey(key))
		{
			return PlayerPrefs.GetString(key);
		}

		return fallback;
	}
	#endregion
}
