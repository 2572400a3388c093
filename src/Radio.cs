/*
 * Simulates a car radio: ChangeStation takes the next index from a shuffled queue and starts
 * either static or that station. Each clip's coroutine then alternates between the same station
 * and random static until ChangeStation or StopRadio is called. Stations played are recorded, and
 * once all have been heard the radio achievement is requested.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Radio : MonoBehaviour
{
    public AudioClip[] Stations;
    public AudioClip[] Statics;

    private AudioSource _audioSource;
    private List <int> _stationQueue;
    private int _lastPlayedStation;
    private bool _staticLast;
    private Coroutine _playingCoroutine;
    private List<int> _heardStations;

    private void Awake ()
    {
        _audioSource = GetComponent <AudioSource> ();
	_heardStations = new List<int> ();
    }


    public void ChangeStation ()
    {
	ChooseNextStation ();
        // Random.Range with ints excludes its upper bound, so decider is 0 or 1, giving an even
        // chance of static first.
        int decider = Random.Range (0, 2);
        if (decider == 0)
            PlayStatic();
        else
            PlayLastStation();
    }

    public void StopRadio()
    {
        StopCoroutine(_playingCoroutine);
        _audioSource.Stop();
    }

    private void PlayClip (AudioClip clip, float volume = 0.7f)
    {
	// Stopping the previous coroutine keeps its TrackComplete from firing and starting a second
	// clip over this one.
	if (_playingCoroutine != null)
	{
	    StopCoroutine (_playingCoroutine);
	}
       
	_audioSource.volume = volume;
	_playingCoroutine = StartCoroutine (PlayClipRoutine (clip));
    }

    private IEnumerator PlayClipRoutine (AudioClip clip)
    {
	 _audioSource.Stop ();
	_audioSource.clip = clip;
	_audioSource.Play ();
	yield return new WaitForSeconds (clip.length);
	TrackComplete();
    }

    private void TrackComplete()
    {
        if (_staticLast)
        {
            PlayLastStation();
        }
        else
        {
            PlayStatic();
        }
    }

    private void PlayStatic()
    {
        AudioClip clip = Statics[Random.Range(0, Statics.Length)];
        _staticLast = true;
        PlayClip(clip);

    }

    private void ChooseNextStation()
    {
	if (_stationQueue == null || _stationQueue.Count == 0)
	{
	    CreateQueue ();
	}
	// The queue gives up one index per station change and is rebuilt only when empty.
	_lastPlayedStation = _stationQueue[0];
	_stationQueue.RemoveAt (0);
    }

    private void PlayLastStation()
    {
        if (!_heardStations.Contains (_lastPlayedStation))
	{
	    _heardStations.Add (_lastPlayedStation);
	}

	AudioClip clip = Stations [_lastPlayedStation];
	_staticLast = false;
	PlayClip (clip);

	// Checked on every station play, so Achieve is called again on each later play once all
	// stations have been heard.
	if (_heardStations.Count == Stations.Length)
	{
	    AchievementManager.Achieve (AchievementType.Radio);
	}
    }

    private void CreateQueue()
    {
	_stationQueue = new List<int> ();
	for ( int i = 0; i < Stations.Length; i++)
	{
	    _stationQueue.Add (i);
	}

	_stationQueue.Shuffle ();

	// Keeps a refilled queue from repeating the station just played; _lastPlayedStation starts at
	// 0, so the first queue never opens with station 0 either.
	if (_stationQueue [0] == _lastPlayedStation)
	{
	    _stationQueue.RemoveAt (0);
	    // The int range excludes its upper bound: with 5 stations the list holds 4 after removal,
	    // and the station goes back in at index 1 or 2.
	    _stationQueue.Insert (Random.Range (1, _stationQueue.Count-1), _lastPlayedStation);
	}
    }
}
