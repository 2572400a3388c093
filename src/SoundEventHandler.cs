/*
 * Routes dialogue audio events to music, sound effects and mixer snapshots, reading
 * colon-delimited tags embedded in music names. Plain music goes straight to SoundProxy and its
 * name is kept in a list of playing tracks. Names tagged ":section:" go through a section queue
 * instead. Each started section runs a real-time coroutine timer that queues a follow-up (the next
 * queued section, a repeat, or the track's "Loop" variant) and plays it when the timer expires.
 * The timer is started through SoundProxy's play callback and SoundManager's resume event, and
 * ToggleLostFocus cancels it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundEventHandler : MonoBehaviour
{
	/// <summary>
	/// Holds the name, volume and loop flag that ParseAudio reads from a "name:volume:loop" string.
	/// </summary>
	private class AudioData
	{
		public string Name;
		public float Volume;
		public bool Looping;

		public AudioData() { }
		public AudioData(string name, float volume, bool looping)
		{
			this.Name = name;
			this.Volume = volume;
			this.Looping = looping;
		}
	}
	
	[SerializeField] private UnityEngine.Audio.AudioMixerSnapshot _regularSnapshot;
	[SerializeField] private UnityEngine.Audio.AudioMixerSnapshot _loudSnapshot;
	[SerializeField] private UnityEngine.Audio.AudioMixerSnapshot _quietSnapshot;

	private AnimateDialogue _dialogue;

	// Music
	private List<string> _playingMusic;
	/// <summary>
	/// Name of the last music or section track started without ":once:"; volume fades target it and
	/// HandleSoundResumed matches against it.
	/// </summary>
	private string _currentMusic;

	// Section music
	private bool _playingSection;
	/// <summary>
	/// While true, PrepareNextSection requeues _lastSection when the queue is empty, so the section
	/// repeats.
	/// </summary>
	private bool _loopingSection;
	private List<AudioData> _sectionQueue;
	/// <summary>
	/// Section now playing; PrepareNextSection appends "Loop" to its name to look for a follow-up.
	/// </summary>
	private AudioData _lastSection;
	/// <summary>
	/// Track already queued in SoundProxy to follow the current section; null means the section
	/// sequence ends when the timer expires.
	/// </summary>
	private AudioData _nextSection;
	private Coroutine _runningRoutine;
	private bool _lostFocus;
	private float _timeLeft;
	/// <summary>
	/// Section name whose start by PlayTrack fires _sectionCallback.
	/// </summary>
	private string _waitingSection;
	private Action _sectionCallback;


	private void Awake()
	{
		_dialogue = FindObjectOfType<AnimateDialogue>();

		_playingMusic = new List<string>();
		_sectionQueue = new List<AudioData>();
	}

	private void OnEnable()
	{
		_dialogue.EventSoundTriggered += HandleEventSoundTriggered;
		_dialogue.EventMusicTriggered += HandleEventMusicTriggered;
		_dialogue.EventFadePlayingMusicVolume += HandleEventFadePlayingMusicVolume;
		_dialogue.EventFadeMasterVolume += HandleEventFadeMasterVolume;

		Singleton<SoundManager>.Instance.EventSoundResumed += HandleSoundResumed;
	}

	private void OnDisable()
	{
		_dialogue.EventSoundTriggered -= HandleEventSoundTriggered;
		_dialogue.EventMusicTriggered -= HandleEventMusicTriggered;
		_dialogue.EventFadePlayingMusicVolume -= HandleEventFadePlayingMusicVolume;
		_dialogue.EventFadeMasterVolume -= HandleEventFadeMasterVolume;

		Singleton<SoundManager>.Instance.EventSoundResumed -= HandleSoundResumed;
	}

	/// <summary>
	/// Tags are handled in order: ":section:" and ":stopAll:" return early, ":replace:" fades out
	/// the tracked music and then plays normally, and ":stop:", ":once:" and ":nofade:" are
	/// stripped so that ParseAudio sees only "name:volume:loop". For example, "Theme:once::0.5"
	/// becomes "Theme:0.5", which plays at volume 0.5 without being tracked.
	/// </summary>
	public void HandleEventMusicTriggered(string name, bool fade = true)
	{
		bool stopping = false;
		bool once = false;

		if (name.Contains(":section:"))
		{
			// Stop all playing tracks with 0.5s fade when playing a "section"
			// so that nothing gets mixed
			foreach (string key in _playingMusic)
			{
				Singleton<SoundProxy>.Instance.FadeStopMusic(key, .5f);
			}

			_playingMusic.Clear();

			PlaySection(name);
			return;
		}

		if (name.Contains(":replace:") || name.Contains(":stopAll:"))
		{
			foreach (string key in _playingMusic)
			{
				Singleton<SoundProxy>.Instance.FadeStopMusic(key, .5f);
			}

			_playingMusic.Clear();

			if (name.Contains(":stopAll:"))
			{
				// Section tracks are not tracked above, so the playing one is faded out here.
				if (_playingSection)
				{
					Singleton<SoundProxy>.Instance.FadeStopMusic(_lastSection.Name, .5f);
				}

				_sectionQueue.Clear();
				_playingMusic.Clear();
				_playingSection = false;
				_loopingSection = false;
				_currentMusic = string.Empty;
				_nextSection = null;

				return;
			}

			// Only ":replace:" reaches this point, because ":stopAll:" has already returned.
			name = name.Replace(":replace:", string.Empty);
		}
				
		if (name.Contains(":stop:"))
		{
			stopping = true;
			name = name.Replace(":stop:", string.Empty);
		}

		if (name.Contains(":once:"))
		{
			once = true;
			name = name.Replace(":once:", string.Empty);
		}

		if (name.Contains(":nofade:"))
		{
			fade = false;
			name = name.Replace(":nofade:", string.Empty);
		}

		AudioData audioData = ParseAudio(name);

		if (!stopping)
		{
			Singleton<SoundProxy>.Instance.PlayMusic(audioData.Name, audioData.Volume, 0f, audioData.Looping, fade, null);
			
			// Untracked ":once:" tracks are not faded by a later replace or stopAll, and
			// _currentMusic keeps the previous track.
			if (!once)
			{
				_playingMusic.Add(audioData.Name);
				_currentMusic = audioData.Name;
			}
		}
		else
		{
			Singleton<SoundProxy>.Instance.StopMusic(audioData.Name);

			if (_playingMusic.Contains(audioData.Name))
			{
				_playingMusic.Remove(audioData.Name);
			}

			if (_currentMusic == audioData.Name)
			{
				_currentMusic = string.Empty;
			}
		}

		Debug.Log("<color=blue>CURRENT MUSIC: " + _currentMusic + "</color>");
	}

	/// <summary>
	/// Regaining focus does nothing here; on loss, the queued loop is dropped and the timer is
	/// cancelled, leaving HandleSoundResumed to restart it.
	/// </summary>
	public void ToggleLostFocus(bool lostFocus)
	{
		if (!lostFocus)
		{
			return;
		}

		if (_playingSection)
		{
			Singleton<SoundProxy>.Instance.ForgetQueuedIfLooping();

			_loopingSection = false;

			if (_runningRoutine != null)
			{
				Debug.Log("<color=maroon>Stopping routine</color>");
				StopCoroutine(_runningRoutine);
				_runningRoutine = null;
			}
		}
	}

	/// <summary>
	/// A resumed "Loop" track turns looping back on, but a queued non-loop next section turns it
	/// off so the queue advances. The timer then restarts with the time passed in.
	/// </summary>
	private void HandleSoundResumed(string name, float time)
	{
		if (_playingSection && name == _currentMusic)
		{
			if (name.Contains("Loop"))
			{
				_loopingSection = true;
			}

			if (_nextSection != null && !_nextSection.Name.Contains("Loop"))
			{
				_loopingSection = false;
			}

			StartTimer(time);
		}
	}

	/// <summary>
	/// The callback fires only if PlayTrack starts a section with this exact name; if a different
	/// section starts first, the callback is discarded.
	/// </summary>
	public void PlaySectionWithCallback(string name, Action callback)
	{
		_sectionCallback = callback;
		PlaySection(name, true);
	}

	private void PlaySection(string name, bool setWaiting = false)
	{
		name = name.Replace(":section:", string.Empty);

		AudioData audioData = ParseAudio(name);

		if (setWaiting)
		{
			_waitingSection = audioData.Name;
		}

		// While a section plays, the new one waits in the queue; forcing lets it replace a queued
		// loop straight away.
		if (_playingSection)
		{
			_sectionQueue.Add(audioData);
			PrepareNextSection(true);
		}
		else
		{
			PlayTrack(audioData.Name, audioData.Volume);
		}
	}

	private void QueueNextSection(string name, float volume)
	{
		_nextSection = new AudioData(name, volume, false);
		Singleton<SoundProxy>.Instance.QueueMusic(name, volume);
	}

	private void PlayTrack(string name, float volume)
	{
		_currentMusic = name;
		_lastSection = new AudioData(name, volume, false);
		_playingSection = true;
		_nextSection = null;

		if (!string.IsNullOrEmpty(_waitingSection) && _sectionCallback != null)
		{
			if (name == _waitingSection)
			{
				_sectionCallback();
			}

			_sectionCallback = null;
			_waitingSection = string.Empty;
		}

		// StartTimer is passed as the callback, so the track's timer is started from SoundProxy
		// rather than here.
		Singleton<SoundProxy>.Instance.PlayQueued(name, volume, StartTimer);
	}

	/// <summary>
	/// Precedence: keep a queued non-loop follow-up, else take the queue head, else repeat
	/// _lastSection if looping, else queue "&lt;last&gt;Loop" if it exists. Otherwise the result is
	/// null and the section ends. Example: after "Intro" with an empty queue, "IntroLoop" is queued
	/// and looping turns on; once it plays, it keeps requeueing itself.
	/// </summary>
	private void PrepareNextSection(bool forcing = false)
	{
		if (_nextSection != null && !_nextSection.Name.Contains("Loop"))
		{
			return;
		}

		if (_sectionQueue.Count > 0)
		{
			// Here _nextSection can only be a Loop track, and a forced call replaces it only when
			// that loop is the section's own repeat.
			if (forcing && _nextSection != null && !_loopingSection)
			{
				return;
			}

			QueueNextSection(_sectionQueue[0].Name, _sectionQueue[0].Volume);
			_loopingSection = false;
			_sectionQueue.RemoveAt(0);
		}
		else if (_loopingSection)
		{
			QueueNextSection(_lastSection.Name, _lastSection.Volume);
		}
		else if (Singleton<SoundManager>.Instance.SoundExists(_lastSection.Name + "Loop"))
		{
			QueueNextSection(_lastSection.Name + "Loop", _lastSection.Volume);
			_loopingSection = true;
		}
		else
		{
			_nextSection = null;
		}
	}

	/// <summary>
	/// Stopping the old coroutine first ensures only one timer decides the next track.
	/// </summary>
	public void StartTimer(float length)
	{
		if (_runningRoutine != null)
		{
			StopCoroutine(_runningRoutine);
			_runningRoutine = null;
		}
		
		Debug.Log("<color=maroon>Starting timer with " + length + " left</color>");
		_runningRoutine = StartCoroutine(StartTrackTimer(length));
	}

	/// <summary>
	/// The follow-up is queued before the wait so SoundProxy has it ready. Waiting in real seconds
	/// keeps the timer independent of the time scale.
	/// </summary>
	private System.Collections.IEnumerator StartTrackTimer(float length)
	{
		PrepareNextSection();
		
		yield return StartCoroutine(CoroutineUtil.WaitForRealSeconds(length));

		if (_nextSection != null)
		{
			PlayTrack(_nextSection.Name, _nextSection.Volume);
		}
		else
		{
			_playingSection = false;
		}
	}

	private void HandleEventFadePlayingMusicVolume(float volume, float fadeTime = 5)
	{
		Singleton<SoundProxy>.Instance.FadeMusicVolume(_currentMusic, volume, fadeTime);
	}

	/// <summary>
	/// 0 selects quiet, 2 selects loud, and any other value, including 1, selects regular.
	/// </summary>
	private void HandleEventFadeMasterVolume(int type, float fadeTime = 5)
	{
		switch (type)
		{
			case 0: _quietSnapshot.TransitionTo(fadeTime); break;
			case 2: _loudSnapshot.TransitionTo(fadeTime); break;
			default: _regularSnapshot.TransitionTo(fadeTime); break;
		}
	}

	/// <summary>
	/// A VolumeType outside these three cases changes nothing.
	/// </summary>
	public void FadeMasterMusicVolume(VolumeType type, float fadeTime = 5)
	{
		switch (type)
		{
			case VolumeType.Regular: HandleEventFadeMasterVolume(1, fadeTime); break;
			case VolumeType.Loud: HandleEventFadeMasterVolume(2, fadeTime); break;
			case VolumeType.Quiet: HandleEventFadeMasterVolume(0, fadeTime); break;
		}
	}

	public void HandleEventSoundTriggered(string name)
	{
		// The name must match a SoundClip member exactly, or Enum.Parse throws.
		Singleton<Sound>.Instance.Play((SoundClip)Enum.Parse(typeof(SoundClip), name), -1f);
	}

	/// <summary>
	/// "Battle:0.8:1" gives Battle at volume 0.8, looping, while a bare "Battle" gives volume 1
	/// without looping. Only the text "1" enables looping.
	/// </summary>
	private AudioData ParseAudio(string name)
	{
		AudioData data = new AudioData();
		string[] split = name.Split(':');
		float volume = 1;
		bool looping = false;

		if (split.Length > 1 && split[1] != null)
		{
			volume = ParseUtils.ParseFloatCultureInvariant(split[1]);
		}

		if (split.Length > 2 && split[2] != null)
		{
			looping = split[2] == "1";
		}

		string actualName = (split.Length > 0) ? split[0] : name;

		data.Name = actualName;
		data.Volume = volume;
		data.Looping = looping;

		return data;
	}
}
