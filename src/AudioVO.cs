using UnityEngine;

// A simple class that holds all the sound components required when playing a sound
public class AudioVO
{
	//CONTROLS + INFO
	public AudioClip clip;
	public bool loop;			//toggles looping on audio
	public float volume;			//volume setting
	public float targetVolume;	//target volume for a fade
	public float delay;			//delay time before playing
	public float timeStamp;		//time stamp as to when it was played (Time.realtimeSinceStartup)
	public float startTime = 0;		//start time offset
	public bool mute;			//mutes the audio
	/// <summary>
	/// Enables a fade from 0 up to volume when the sound starts.
	/// </summary>
	public bool fadeIn; //toggles fade in on audio
}
