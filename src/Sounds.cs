/*
 * Holds fixed sound names as static strings, plus two name arrays that stay null until Initialise
 * fills them; SoundProxy.Awake calls Initialise for its first instance.
 */
using UnityEngine;

public static class Sounds
{
    /// <summary>
    /// Null until Initialise runs. Arrays like these fit SoundProxy.PlayRandomSound, which picks
    /// one entry at random.
    /// </summary>
    public static string[] ThunderCrackSounds;
    public static string[] ThunderRumbleSounds;
    /// <summary>
    /// Each value is a name that SoundManager.GetSound can resolve, either as a cached clip name or
    /// as an asset under Audio/Misc in Resources.
    /// </summary>
    public static string BASSOON_CLIFF_LEAD_UP_1 = "bassoon obe_theme 1_lead up to cliff scene";
    public static string BASSOON_CLIFF_LEAD_UP_FULL = "bassoon obe_theme 1 full_lead up to cliff scene";
    public static string POIGNANT_BRASS = "brass_for poignant choices";
    public static string BRASS_THEME_2 = "brass_theme 2";
    public static string BRASS_THEME_3 = "brass_theme 3";
    public static string DEER_THEME_1 = "deer_theme 1";
    public static string DEER_THEME_2 = "deer_theme 2";
    public static string DEER_THEME_3 = "deer_theme 3";
    public static string DEER_THEME_4 = "deer_theme 4";
    public static string EMOTIVE_SYNTH_1 = "emotive synth_theme 1";
    public static string EMOTIVE_SYNTH_2 = "emotive synth_theme 2";
    public static string INTERNAL_THOUGHTS_1 = "internal thoughts_theme 1";
    public static string INTERNAL_THOUGHTS_2 = "internal thoughts_theme 2";
    public static string INTERNAL_THOUGHTS_3 = "internal thoughts_theme 3";
    public static string INTERNAL_THOUGHTS_4 = "internal thoughts_theme 4";
    public static string INTERNAL_THOUGHTS_5 = "internal thoughts_theme 5";
    public static string INTERNAL_THOUGHTS_6 = "internal thoughts_theme 6";
    public static string TROMBONE_THEME_1 = "trombone_theme 1";
    public static string WOODWIND_THEME_1 = "woodwind_theme 1";
    public static string WOODWIND_THEME_2 = "woodwind_theme 2";
    public static string EYES_CLOSED = "eyes_closed_1";

    /// <summary>
    /// Each call builds new arrays, replacing any earlier ones: two crack names and four rumble
    /// names.
    /// </summary>
    public static void Initialise()
    {
        // RANDOM SOUNDS
        ThunderCrackSounds      = new string[] { "thunderCrack1", "thunderCrack2" };
        ThunderRumbleSounds     = new string[] { "thunderRumble1", "thunderRumble2", "thunderRumble3", "thunderRumble4" };
    }
}
