/*
 * Plays music and sound effects from two fixed pools of AudioSource components that Awake builds
 * under two child objects. Clips are cached by name in _soundLookup. The cache is filled in bulk
 * from a section of the SoundLookup asset, singly by LoadSound, or on demand from Audio/Misc by
 * GetSound. Each play call builds an AudioVO in SetupVO, which scales the requested volume by the
 * channel volume; PlayGenericSound then takes the first idle source in its pool. Update frees
 * sources that have stopped, drops their per-name VO and raises EventSoundComplete, while
 * OnLostFocus and OnRegainedFocus save and restore music positions and a running music fade.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SoundManager : Singleton<SoundManager>
{
    #region VARIABLES
    /// <summary>
    /// One mixer group per music source, matched by index. If there are fewer groups than
    /// MusicBuffer, the extra sources keep the default output and a warning is logged for each one.
    /// The array itself must be assigned, since Awake reads its Length.
    /// </summary>
    public AudioMixerGroup[] MusicOutputs;
    /// <summary>
    /// Copied into every new AudioVO, so a sound started while muted starts muted.
    /// </summary>
    bool _muteAll = false;
    /// <summary>
    /// Pool sizes, read only in Awake. When every source in a pool is playing, play calls return
    /// null and the sound is dropped.
    /// </summary>
    public int MusicBuffer = 10;
    public int SfxBuffer = 30;

    /// <summary>
    /// Starting channel volumes, copied and clamped to 0..1 in Awake; later edits to these fields
    /// are not read. FadeAllMusic and FadeAllSFX change the working copies below.
    /// </summary>
    public float MusicVolume = 1;
    public float SfxVolume = 1;

    /// <summary>
    /// Working channel multipliers; SetupVO and ChangeVolumeOfClip scale requested volumes by
    /// these.
    /// </summary>
    float _musicVolume;
    float _sfxVolume;

    // BUFFERS
    AudioSource[] _musicSources;
    AudioSource[] _sfxSources;
    /// <summary>
    /// Clip cache. Bulk and single loads key a clip by its asset name; the fallback in GetSound
    /// keys it by the name it was asked for.
    /// </summary>
    Dictionary<string, AudioClip> _soundLookup;
    /// <summary>
    /// One VO per sound name: the first one made while none exists for that name. Its volume is the
    /// base that FadeAllSFX and FadeAllMusic multiply.
    /// </summary>
    Dictionary<string, AudioVO> _usedSounds;

    /// <summary>
    /// Name, time, volume and loop of each music source that was playing when focus was lost.
    /// </summary>
    List<SimpleAudioInfo> _unfocusedMusicProgress;

    /// <summary>
    /// Fade state written by FadeVolumeOfMusic, so OnLostFocus can keep the remaining time and
    /// OnRegainedFocus can restart the fade. _wasFading is cleared when any tween started by
    /// FadeVolumeOfSound completes.
    /// </summary>
    bool _wasFading = false;
    string _fadingTrack = null;
    float _timeFadeStarted;
    float _fadeTimeLeft;
    float _fadeTarget;
    #endregion

    #region EVENTS
    public delegate void SoundEvent(SoundManager sender, string name);
    /// <summary>
    /// Raised from Update for each source it finds stopped while holding a clip, with that clip's
    /// name. Stops made by StopMusic, StopSFX or a fade-stop raise it too, not only clips that
    /// reach their end.
    /// </summary>
    public event SoundEvent EventSoundComplete;

    public delegate void SoundFocusEvent(string name, float timeLeft);
    /// <summary>
    /// Raised by PlayMusicAtTime when asked to, with the seconds left from the start time to the
    /// clip's end.
    /// </summary>
    public event SoundFocusEvent EventSoundResumed;
    #endregion

    /// <summary>
    /// Sets up every collection and both pools; the other methods read them, so nothing can play
    /// before this runs. _queuedSources is created here because its field has no initialiser.
    /// </summary>
    void Awake()
    {
        _musicSources       = new AudioSource[MusicBuffer];
        _sfxSources         = new AudioSource[SfxBuffer];
        _soundLookup        = new Dictionary<string, AudioClip>();
        _usedSounds         = new Dictionary<string, AudioVO>();
        _unfocusedMusicProgress = new List<SimpleAudioInfo>();

        _queuedSources = new List<AudioSource>();

        // Create collections for the types of sounds
        GameObject bg = new GameObject();
        bg.transform.parent = this.transform;
        bg.name = "Music";
        for (int i = 0; i < MusicBuffer; i++)
        {
            AudioSource a = bg.AddComponent<AudioSource>();
            if (MusicOutputs.Length <= i)
                Debug.LogWarning("<color=red>NOT ASSIGNED ENOUGH MUSIC OUTPUTS TO THE SOUND MANAGER</color>");
            else
                a.outputAudioMixerGroup = MusicOutputs[i];
        }
        // Reads back every AudioSource on the child, which are the MusicBuffer sources just added.
        _musicSources = bg.GetComponents<AudioSource>();

        GameObject fx = new GameObject();
        fx.transform.parent = this.transform;
        fx.name = "sfx";
        for (int i = 0; i < SfxBuffer; i++)
        {
            fx.AddComponent<AudioSource>();
        }
        _sfxSources = fx.GetComponents<AudioSource>();


        // Example: a MusicVolume of 1.5 gives a working volume of 1, and -0.2 gives 0.
        _musicVolume = MusicVolume;
        _musicVolume = Mathf.Clamp(_musicVolume, 0, 1);
        _sfxVolume = SfxVolume;
        _sfxVolume = Mathf.Clamp(_sfxVolume, 0, 1);
    }

    #region LOAD FUNCTIONS
    /// <summary>
    /// The callback runs once every request has finished. If the section is missing or lists no
    /// names, the coroutine never yields, so the callback runs before this method returns.
    /// </summary>
    public void LoadSoundsAtPath(string path, Action callback = null)
    {
        this.StartCoroutine(LoadSoundsAsync(path, callback));
    }
    IEnumerator LoadSoundsAsync(string path, Action callback = null)
    {
        List<ResourceRequest> ops = new List<ResourceRequest>();

        // The SoundLookup asset must exist in Resources. Only the first entry whose Key equals
        // path is used, and each name loads from Audio/<Key>/<name>: key Effects and name hit give
        // Audio/Effects/hit.
        SoundNameList soundList = Resources.Load<SoundNameList>("SoundLookup");
        for (int i = 0; i < soundList.SoundInfo.Length; i++)
        {
            if (soundList.SoundInfo[i].Key == path)
            {
                for (int j = 0; j < soundList.SoundInfo[i].SoundNames.Length; j++)
                {
                    ResourceRequest op = Resources.LoadAsync("Audio/" + soundList.SoundInfo[i].Key + "/" + soundList.SoundInfo[i].SoundNames[j]);
                    ops.Add(op);
                }
                break;
            }
        }

        // All requests are already running. This waits on them in list order, checking once per
        // end of frame, so ones later in the list that finish early need no further wait.
        for (int i = 0; i < ops.Count; i++)
        {
            while (ops[i].isDone == false)
            {
                yield return new WaitForEndOfFrame();
            }

            // Failed loads and assets that are not AudioClips are skipped. A clip whose name is
            // already cached replaces the old entry.
            if (ops[i].asset != null && ops[i].asset.GetType() == typeof(AudioClip))
            {
                AudioClip clip = (AudioClip)ops[i].asset;
                if (_soundLookup.ContainsKey(clip.name))
                    _soundLookup[clip.name] = clip;
                else
                    _soundLookup.Add(clip.name, clip);
            }
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Loads synchronously from any Resources path, unlike the Audio/Misc fallback in GetSound.
    /// </summary>
    public void LoadSound(string path)
    {
        var clip = Resources.Load<AudioClip>(path);
        // The clip is keyed by its asset name, not by the path. A path with no clip adds nothing.
        if (clip == null)
            return;
        if (_soundLookup.ContainsKey(clip.name))
            _soundLookup[clip.name] = clip;
        else
            _soundLookup.Add(clip.name, clip);
    }
    #endregion

    /// <summary>
    /// Does nothing if any effects source is playing a clip with this name. A call with only a name
    /// binds to this overload, because C# prefers the candidate that needs no default arguments.
    /// </summary>
    public void PlaySFXOnce(string name)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying && source.clip.name == name) return;
        }

        PlaySFX(name, 1, 0, false, false);
    }

    public void PlaySFXOnce(string name, float volume = 1, float delay = 0, bool loop = false, bool fadein = false)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying && source.clip.name == name) return;
        }

        PlaySFX(name, volume, delay, loop, fadein);
    }

    /// <summary>
    /// Fades the effects sources playing this clip to silence over 0.2 seconds, then starts the
    /// clip again through OneFrameDelayPlay. The fading sources still count as playing at that
    /// point, so the new sound takes a different source.
    /// </summary>
    public void PlaySFXReplace(string name, float volume = 1, float delay = 0, bool loop = false, bool fadein = false)
    {
        bool replacing = false;
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying && source.clip.name == name)
            {
                replacing = true;
                FadeStopSFX(source.clip.name, .2f);
                break;
            }
        }

        if (replacing)
        {
            this.StartCoroutine(OneFrameDelayPlay(name, volume, delay, loop, fadein));
            return;
        }
        PlaySFX(name, volume, delay, loop, fadein);
    }

    /// <summary>
    /// Waits for two end-of-frame points before playing.
    /// </summary>
    IEnumerator OneFrameDelayPlay(string name, float volume = 1, float delay = 0, bool loop = false, bool fadein = false)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        PlaySFX(name, volume, delay, loop, fadein);
    }
        

    /// <summary>
    /// Returns the source used, or null when every effects source is busy.
    /// </summary>
    public AudioSource PlaySFX(string name, float volume = 1, float delay = 0, bool loop = false, bool fadein = false)
    {
        AudioVO clip = SetupVO(name, _sfxVolume, volume, delay, loop, fadein);
        return PlaySound(clip);
    }

    /// <summary>
    /// callback receives the clip length in seconds as playback is scheduled.
    /// </summary>
    public AudioSource PlayMusic(string name, float volume = 1, float delay = 0, bool loop = false, bool fadein = false, Action<float> callback = null)
    {
        AudioVO clip = SetupVO(name, _musicVolume, volume, delay, loop, fadein);
        return PlayMusicSound(clip, callback);
    }

    /// <summary>
    /// Example: a 120 second clip started at 45 raises EventSoundResumed with 75. The event is
    /// skipped when no clip is found, and delay and fade-in are always off here.
    /// </summary>
    public AudioSource PlayMusicAtTime(string name, float volume = 1, bool loop = false, float time = 0, bool sendEvent = false)
    {
        AudioVO clip = SetupVO(name, _musicVolume, volume, 0, loop, false, time);

        if (sendEvent && EventSoundResumed != null && clip.clip != null)
            EventSoundResumed(name, (clip.clip.length - time));

        return PlayMusicSound(clip);
    }

    /// <summary>
    /// Example: a volume of 0.5 with a channel volume of 0.8 stores 0.4. targetVolume is not set
    /// here.
    /// </summary>
    private AudioVO SetupVO(string name, float volumeLimit, float volume = 1, float delay = 0, bool loop = false, bool fadein = false, float startTime = 0)
    {
        AudioVO clip = new AudioVO();
        clip.clip = GetSound(name);
        if (clip.clip == null && Application.isEditor)
            Debug.LogWarning("<color=yellow>NO AUDIO CLIP FOUND with name:" + name + "</color>");
        clip.timeStamp = Time.realtimeSinceStartup;
        clip.volume = volume * volumeLimit;
        clip.delay = delay;
        clip.loop = loop;
        clip.fadeIn = fadein;
        clip.startTime = startTime;
        clip.mute = _muteAll;

        // Only the first VO per name is kept, until Update removes it when the last source holding
        // that clip goes idle.
        if (GetUsedSound(name) == null)
            _usedSounds.Add(name, clip);

        return clip;
    }

    #region STOP FUNCTIONS 
    /// <summary>
    /// Stops at once; the next Update clears the source and raises EventSoundComplete. An unknown
    /// name does nothing.
    /// </summary>
    public void StopMusic(string name)
    {
        GenericStop(name, _musicSources);
    }

    public void StopSFX(string name)
    {
        GenericStop(name, _sfxSources);
    }

    /// <summary>
    /// A source matches when it holds the same clip object as the cache entry for name.
    /// </summary>
    private void GenericStop(string name, AudioSource[] sources)
    {
        AudioClip clip = GetSound(name);

        if (clip == null) return;

        for (int i = 0; i < sources.Length; i++)
        {
            var source = sources[i];
            if (source.isPlaying && source.clip == clip)
                source.Stop();
        }
    }

    public void FadeStopSFX(string name, float time = 1)
    {
        FadeStopGeneric(name, time, _sfxSources);
    }

    public void FadeStopMusic(string name, float time = 1)
    {
        FadeStopGeneric(name, time, _musicSources);
    }

    /// <summary>
    /// Each matching source tweens to zero volume and stops when the tween ends. It still counts as
    /// playing until then, so it is not reused during the fade. Its volume stays at zero until
    /// PlayGenericSound sets it again.
    /// </summary>
    private void FadeStopGeneric(string name, float time, AudioSource[] sources)
    {
        for (int i = 0; i < sources.Length; i++)
        {
            AudioSource source = sources[i];
            if (source.isPlaying && source.clip == GetSound(name))
            {
                source.DOFade(0, time).OnComplete(() => { source.Stop(); });
            }
        }
    }

    public void StopAllSFX()
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying)
                source.Stop();
        }
    }

    /// <summary>
    /// The same fade-and-stop as FadeStopGeneric, applied to every playing effects source whatever
    /// its clip.
    /// </summary>
    public void FadeStopAllSFX(float time = 1)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            AudioSource source = _sfxSources[i];
            if (source.isPlaying)
            {
                source.DOFade(0, time).OnComplete(() => { source.Stop(); });
            }
        }
    }
    #endregion

    /// <summary>
    /// Changes pitch on playing sources in both pools. PlayGenericSound never sets pitch, so the
    /// source keeps this pitch for later sounds until it is changed again.
    /// </summary>
    public void ChangePitchOfClip(string name, float pitch)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying && source.clip == GetSound(name))
                source.pitch = pitch;
        }

        for (int i = 0; i < _musicSources.Length; i++)
        {
            var source = _musicSources[i];
            if (source.isPlaying && source.clip == GetSound(name))
                source.pitch = pitch;
        }
    }

    /// <summary>
    /// The new volume is scaled by the channel volume and also written to the name's VO, so
    /// FadeAllSFX and FadeAllMusic start from it. Example: 0.5 with an effects volume of 0.6 sets
    /// 0.3.
    /// </summary>
    public void ChangeVolumeOfClip(string name, float volume)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying && source.clip == GetSound(name))
            {
                source.volume = volume * _sfxVolume;
                GetUsedSound(name).volume = volume * _sfxVolume;
            }
        }

        for (int i = 0; i < _musicSources.Length; i++)
        {
            var source = _musicSources[i];
            if (source.isPlaying && source.clip == GetSound(name))
            {
                source.volume = volume * _musicVolume;
                GetUsedSound(name).volume = volume * _musicVolume;
            }
        }
    }

    public void FadeVolumeOfSFX(string name, float volume, float fadeTime = 1)
    {
        FadeVolumeOfSound(_sfxSources, name, volume, fadeTime);
    }

    /// <summary>
    /// Records target, track, start time and duration before tweening, so a fade cut short by
    /// OnLostFocus can be finished later. The target is a raw source volume, not scaled by the
    /// music volume.
    /// </summary>
    public void FadeVolumeOfMusic(string name, float volume, float fadeTime = 1)
    {
        ToggleIsFading(true);
        _fadeTarget = volume;
        _fadingTrack = name;
        _timeFadeStarted = Time.time;
        _fadeTimeLeft = fadeTime;
        FadeVolumeOfSound(_musicSources, name, volume, fadeTime);
    }

    /// <summary>
    /// DOKill stops any tween already on the source, such as a fade-in or a fade-stop; a killed
    /// fade-stop never reaches its Stop callback. Each fade eases in and out.
    /// </summary>
    public void FadeVolumeOfSound(AudioSource[] sources, string name, float volume, float fadeTime = 1)
    {
        for (int i = 0; i < sources.Length; i++)
        {
            var source = sources[i];
            if (source.isPlaying && source.clip == GetSound(name))
            {
                source.DOKill();
                source.DOFade(volume, fadeTime).SetEase(Ease.InOutQuad).OnComplete(() => { ToggleIsFading(false); });
            }
        }
    }

    void ToggleIsFading(bool fading)
    {
        _wasFading = fading;
    }

    /// <summary>
    /// Each playing source fades to its VO volume times the new value, and the VO volume already
    /// holds the old channel volume. Example: a VO volume of 0.8 with FadeAllSFX(0.5) fades to 0.4.
    /// The new channel volume is stored clamped to 0..1 and applies to later plays.
    /// </summary>
    public void FadeAllSFX(float volume, float time = 2)
    {
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (source.isPlaying)
                source.DOFade(GetUsedSound(source.clip.name).volume * volume, time);
        }
        _sfxVolume = volume;
        _sfxVolume = Mathf.Clamp(_sfxVolume, 0, 1);
    }

    /// <summary>
    /// The music-pool counterpart of FadeAllSFX.
    /// </summary>
    public void FadeAllMusic(float volume, float time = 2)
    {
        for (int i = 0; i < _musicSources.Length; i++)
        {
            var source = _musicSources[i];
            if (source.isPlaying)
                source.DOFade(GetUsedSound(source.clip.name).volume * volume, time);
        }
        _musicVolume = volume;
        _musicVolume = Mathf.Clamp(_musicVolume, 0, 1);
    }

    /// <summary>
    /// Returns 0 for a name with no clip.
    /// </summary>
    public float GetLength(string name)
    {
        AudioClip s = GetSound(name);
        return s == null ? 0 : s.length;
    }

    #region MUTE FUNCTIONS
    public bool IsAllMuted()
    {
        return _muteAll;
    }

    /// <summary>
    /// Applies to every source, playing or idle.
    /// </summary>
    public void ToggleMuteAll()
    {
        SetMuteAll(!IsAllMuted(), false);
    }

    /// <summary>
    /// The state comes from _muteAll, which SetMuteAll assigns before calling this.
    /// </summary>
    void MuteAudioSource(bool isMuted, AudioSource aS)
    {
        aS.mute = _muteAll;
    }

    /// <summary>
    /// Update resets mute to false on each source it frees. New plays take their mute state from
    /// the VO.
    /// </summary>
    public void SetMuteAll(bool isMuted, bool onlyIfPlaying = false)
    {
        _muteAll = isMuted;

        for (int i = 0; i < _musicSources.Length; i++)
        {
            var source = _musicSources[i];
            // With onlyIfPlaying, idle sources keep their old mute state. New plays take mute from
            // the VO, which SetupVO sets from _muteAll.
            if (!onlyIfPlaying || (onlyIfPlaying && source.isPlaying))
                MuteAudioSource(isMuted, source);
        }

        for (int i = 0; i < _sfxSources.Length; i++)
        {
            var source = _sfxSources[i];
            if (!onlyIfPlaying || (onlyIfPlaying && source.isPlaying))
                MuteAudioSource(isMuted, source);
        }
    }
    #endregion

    AudioSource PlaySound(AudioVO clip)
    {
        return PlayGenericSound(clip, _sfxSources, null);
    }

    AudioSource PlayMusicSound(AudioVO clip, Action<float> callback = null)
    {
        return PlayGenericSound(clip, _musicSources, callback);
    }

    /// <summary>
    /// Music sources loaded by QueueMusic but not started. Update skips them so they keep their
    /// clip; PlayGenericSound and RemoveFromQueue take them out.
    /// </summary>
    List<AudioSource> _queuedSources;

    /// <summary>
    /// Sets up the first idle music source with the clip without playing it and returns it, or
    /// returns null when every music source is busy. The source stays idle, so a later
    /// PlayGenericSound call may take it over.
    /// </summary>
    public AudioSource QueueMusic(string name, float volume)
    {
        AudioVO clip = SetupVO(name, _musicVolume, volume);
        foreach (var source in _musicSources)
        {
            if (source.isPlaying) { continue; }

            source.DOKill();
            source.clip = clip.clip;
            source.volume = clip.volume;
            source.mute = clip.mute;
            source.loop = clip.loop;
            source.time = clip.startTime;

            // Removing first keeps a single entry per source.
            RemoveFromQueue(source);
            _queuedSources.Add(source);
            return source;
        }

        return null;
    }

    public void RemoveFromQueue(AudioSource source)
    {
        if (_queuedSources.Contains(source))
        {
            _queuedSources.Remove(source);
        }
    }

    /// <summary>
    /// Takes the first idle source in array order, queued ones included, and removes it from the
    /// queue.
    /// </summary>
    AudioSource PlayGenericSound(AudioVO clip, AudioSource[] sources, Action<float> callback = null)
    {
        foreach (var source in sources)
        {
            if (source.isPlaying) { continue; }

            // Kills leftover tweens, such as an earlier fade to zero, before the new settings are
            // applied.
            source.DOKill();
            source.clip = clip.clip;
            // Fade-in starts from silence and reaches the VO volume over 2 seconds.
            if (clip.fadeIn)
            {
                source.volume = 0;
                source.DOFade(clip.volume, 2);
            }
            else
                source.volume = clip.volume;

            // A non-zero targetVolume starts a second 2 second tween on the same volume, running
            // alongside any fade-in.
            if (clip.targetVolume != 0)
                source.DOFade(clip.targetVolume, 2);
            source.mute = clip.mute;
            source.loop = clip.loop;
            source.time = clip.startTime;
            source.PlayDelayed(clip.delay);

            RemoveFromQueue(source);

            // Called as playback starts, with the clip length in seconds (0 with no clip); the
            // delay is not included.
            if (callback != null)
            {
                callback(source.clip == null ? 0 : source.clip.length);
            }
            return source;
        }

        return null;
    }

    /// <summary>
    /// A name that is not cached gets one synchronous load from Audio/Misc/&lt;name&gt;, cached
    /// under the name asked for. A failed load is tried again on the next call, and a null name
    /// returns null.
    /// </summary>
    AudioClip GetSound(string name)
    {
        if (name != null && !_soundLookup.ContainsKey(name))
        {
            var soundClip = Resources.Load<AudioClip>("Audio/Misc/" + name);
            if (soundClip != null)
                _soundLookup.Add(name, soundClip);
        }

        return (name != null && _soundLookup.ContainsKey(name)) ? _soundLookup[name] : null;
    }

    AudioVO GetUsedSound(string name)
    {
        return (name != null && _usedSounds.ContainsKey(name)) ? _usedSounds[name] : null;
    }

    bool ClipHeldElsewhere(AudioSource source)
    {
        // The VO is kept per name, so it stays while another source still holds the clip.
        return Array.Exists(_musicSources, s => s != source && s.clip == source.clip) || Array.Exists(_sfxSources, s => s != source && s.clip == source.clip);
    }

    /// <summary>
    /// Only checks the cache and makes no load attempt, unlike GetSound. name must not be null.
    /// </summary>
    public bool SoundExists(string name)
    {
        return _soundLookup.ContainsKey(name);
    }
    /// <summary>
    /// Does nothing while GameEngine.Paused is set, so stopped sources keep their clips and no
    /// completion events are raised until it clears.
    /// </summary>
    void Update()
    {
        if (GameEngine.Paused) { return; }

        // Remove any music sources that have finished playing
        for (int i = 0; i < _musicSources.Length; i++)
        {
            AudioSource a = _musicSources[i];
            // Queued music sources are idle with a clip by design, so they are left alone here.
            if (a != null && !a.isPlaying && a.clip != null && !_queuedSources.Contains(a))
            {
                if (!ClipHeldElsewhere(a))
                    _usedSounds.Remove(a.clip.name);
                if (EventSoundComplete != null)
                    EventSoundComplete(this, a.clip.name);
                // Clearing the clip frees the source: it no longer passes the checks above, and
                // play calls treat it as idle.
                a.clip = null;
                a.mute = false;
            }
        }

        // Remove any effects sources that have finished playing
        for (int i = 0; i < _sfxSources.Length; i++)
        {
            AudioSource a = _sfxSources[i];
            if (a != null && !a.isPlaying && a.clip != null)
            {
                if (!ClipHeldElsewhere(a))
                    _usedSounds.Remove(a.clip.name);
                if (EventSoundComplete != null)
                    EventSoundComplete(this, a.clip.name);
                a.clip = null;
                a.mute = false;
            }
        }
    }

    /// <summary>
    /// Each playing music source is recorded, has its tweens killed and is stopped. Its clip is set
    /// to null so that Update raises no EventSoundComplete for it.
    /// </summary>
    public void OnLostFocus()
    {
        if (_wasFading)
        {
            // Stores the time the fade still had to run: a 5s fade started at 10s and lost at 13s
            // gives 2. OnRegainedFocus uses this value as the fade duration.
            _fadeTimeLeft -= Time.time - _timeFadeStarted;
        }
        // A new list replaces any earlier one, so losing focus twice without regaining it keeps
        // only the second save.
        _unfocusedMusicProgress = new List<SimpleAudioInfo>();

        for (int i = 0; i < _musicSources.Length; i++)
        {
            if (_musicSources[i].isPlaying)
            {
                Debug.Log("<color=olive>Lost focus. Remembering " + _musicSources[i].clip.name + " at " + _musicSources[i].time + "</color>");
                _unfocusedMusicProgress.Add(new SimpleAudioInfo(_musicSources[i].clip.name, _musicSources[i].time, _musicSources[i].volume, _musicSources[i].loop));
                _musicSources[i].DOKill();
                _musicSources[i].Stop();
                _musicSources[i].clip = null;
            }
        }
    }

    /// <summary>
    /// Does nothing, the fade included, when no music was saved.
    /// </summary>
    public void OnRegainedFocus()
    {
        if (_unfocusedMusicProgress != null && _unfocusedMusicProgress.Count > 0)
        {
            for (int i = 0; i < _unfocusedMusicProgress.Count; i++)
            {
                SimpleAudioInfo ai = _unfocusedMusicProgress[i];
                // Restarts at the saved time with no delay or fade-in, and raises
                // EventSoundResumed with the time left. The saved volume already holds the music
                // volume, so it is set back as it was.
                PlayMusicAtTime(ai.name, ai.volume, ai.loop, ai.time, true).volume = ai.volume;
            }

            if (_wasFading)
            {
                // Example: with 2 seconds left, the fade runs from the restored volume to
                // _fadeTarget over 2 seconds.
                FadeVolumeOfMusic(_fadingTrack, _fadeTarget, _fadeTimeLeft);
            }

            _unfocusedMusicProgress.Clear();
        }
    }

    /// <summary>
    /// Dropping the saved list means the next OnRegainedFocus restores nothing; the fade state is
    /// left unchanged.
    /// </summary>
    public void ForgetFocus()
    {
        _unfocusedMusicProgress.Clear();
    }

    /// <summary>
    /// Snapshot of one music source, taken by OnLostFocus.
    /// </summary>
    struct SimpleAudioInfo
    {
        public string name;
        public float time;
        public float volume;
        public bool loop;

        public SimpleAudioInfo(string audioName, float currentTime, float vol, bool looping)
        {
            name = audioName;
            time = currentTime;
            volume = vol;
            loop = looping;
        }
    }
}
