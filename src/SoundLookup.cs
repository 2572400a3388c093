/*
 * Holds a private constant path to the SoundLookup resource asset.
 */
using UnityEngine;

public class SoundLookup
{
	private static readonly string LOOKUP_DIRECTORY = "Resources/SoundLookup.asset";
}
