/*
 * Declares named sound clips, volume levels and a serialisable grouping of sound names under a
 * key.
 */
using UnityEngine;

public enum SoundClip
{
	CarIgnitionFail1,
	CarIgnitionFail2,
	RocksFallings,
	LongCreak,
	SlowCrush,
	CarHorn,
}

public enum VolumeType
{
	Regular,
	Loud,
	Quiet
}

[System.Serializable]
public struct SoundSection
{
	public string Key;
	public string[] SoundNames;
}
