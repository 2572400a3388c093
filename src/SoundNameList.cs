/*
 * Asset holding named lists of sound names; SoundManager loads one called SoundLookup.
 */
using UnityEngine;
using System;

[Serializable]
public class SoundNameList : ScriptableObject
{
    public SoundSection[] SoundInfo;
}
