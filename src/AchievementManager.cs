/*
 * Unlocks achievements by type: Achieve looks the type up in the static ACHIEVEMENTS table and
 * returns early when a GameEngine is found with Steam off. Otherwise it hands the matching entry
 * to a SteamAchievements component, if one exists, and logs it. Other classes call Achieve
 * directly, as Radio does once every station is heard, and it calls Initialise itself, so no setup
 * call is needed first.
 */
using UnityEngine;
using UnityEngine.Analytics;

public static class AchievementManager
{
    private static bool _initialised;

    public static void Achieve (AchievementType achievement)
    {
	Initialise();

	// Linear search: the first entry whose type matches is used, and a type with no entry does
	// nothing at all.
	for (int i = 0; i < ACHIEVEMENTS.Length; i++)
	{
	    if (ACHIEVEMENTS [i].type == achievement)
	    {
		GameEngine engine = Object.FindObjectOfType <GameEngine> ();
		// When no GameEngine exists this check is skipped and the unlock still goes ahead; only a
		// found engine with Steam false stops it.
		if (engine != null && engine.Steam == false)
		{
		    return;
		}
		SteamAchievements steamAchievements = Object.FindObjectOfType <SteamAchievements> ();
		if (steamAchievements != null)
		    steamAchievements.UnlockAchievement (ACHIEVEMENTS [i]);
		// Logged even when no SteamAchievements component was found.
		Debug.Log ("<color=green>Achievement Unlocked. " + ACHIEVEMENTS [i].title + ": " + ACHIEVEMENTS [i].description + "</color>");
		return;
	    }
	}
    }

    public static void Initialise ()
    {
	if (_initialised == false)
	{
	    _initialised = true;
	}
    }

    /// <summary>
    /// One table row; index equals the row's position in ACHIEVEMENTS, so ACH_RADIO, for example,
    /// is row 7.
    /// </summary>
    public struct Achievement
    {
	public string id;
	public AchievementType type;
	public string title;
	public string description;
	public int index;

	public Achievement (AchievementType achType, string achTitle,
	    string achDescription, string achId, int achIndex)
	{
	    type = achType;
	    title = achTitle;
	    description = achDescription;
	    id = achId;
	    index = achIndex;
	}
    }

    public static Achievement[] ACHIEVEMENTS = new Achievement[]
    {
	new Achievement (AchievementType.Squirrel,         "An Acorn Ballet",         "Encounter a squirrel.", "ACH_SQUIRREL", 0),
	new Achievement (AchievementType.Wind,             "Elastic Temper",          "Experience a wind storm.", "ACH_WIND", 1),
	new Achievement (AchievementType.Badger,           "Black and White Death Machine","Encounter a badger.", "ACH_BADGER", 2),
	new Achievement (AchievementType.Tortoise,         "Turtle Taxi",        "Encounter a tortoise.", "ACH_TORTOISE", 3),
	new Achievement (AchievementType.Owl,              "Feathered Twilight Angel",         "Encounter an owl.", "ACH_OWL", 4),
	new Achievement (AchievementType.Constellations,   "Presence of the Sublime",   "See every constellation.", "ACH_CONSTELLATIONS", 5),
	new Achievement (AchievementType.Storm,            "Wildest Form",            "Experience a thunder storm.", "ACH_STORM", 6),
	new Achievement (AchievementType.Radio,            "Sounds of Static",            "Hear every radio station.", "ACH_RADIO", 7),
	new Achievement (AchievementType.Backstories,      "Past Reflections",      "Reflect on all facets of past studies.", "ACH_BACKSTORIES", 8)
    };
}
