/*
 * Forwards audio calls to SoundManager.Instance and adds a single queued music source, pause and
 * focus handling, and random picks from name arrays. Awake keeps the first instance, calls
 * Sounds.Initialise once and destroys the GameObject of any later copy. QueueMusic loads a music
 * source without playing it; PlayQueued starts that source if the name matches and otherwise plays
 * the music normally. PauseAll saves and stops music through the lost-focus path before muting,
 * and UnPauseAll restores the music before unmuting.
 */
using UnityEngine;
using System.Collections;
using System;

public class SoundProxy : Singleton<SoundProxy>
{
    #region INITIALISATION
    /// <summary>
    /// Activated by TriggerMusic for one cutscene; nothing else here uses it.
    /// </summary>
    [SerializeField]
    GameObject _cliffMusic;

    /// <summary>
    /// The music source from the last SoundManager.QueueMusic call, held until PlayQueued or
    /// ForgetQueuedIfLooping clears it.
    /// </summary>
    AudioSource _queuedSource;

    /// <summary>
    /// When _instance already points to a different object, this GameObject is destroyed; when it
    /// points to this one, nothing happens.
    /// </summary>
    void Awake()
    {
        // Only run this piece of code when it's the first amongst its pals
        if (SoundProxy._instance == null)
        {
            SoundProxy._instance = FindObjectOfType<SoundProxy>();
            Sounds.Initialise();
        }
        else if (SoundProxy._instance != this)
        {
            // IS ALREADY RUNNING SO DESTROY THIS CURRENT INSTANCE
            Destroy(this.gameObject);
            return;
        }
    }

    /// <summary>
    /// The ToString text of the value must match a Key in the SoundLookup asset, or nothing loads
    /// and the callback runs at once.
    /// </summary>
    public void LoadSection(ConversationKey section, Action callback)
    {
        SoundManager.Instance.LoadSoundsAtPath(section.ToString(), callback);
    }

    public void LoadEffectSounds()
    {
        SoundManager.Instance.LoadSoundsAtPath("Effects");
    }
    #endregion

    #region MUSIC
    /// <summary>
    /// Only FrontWideShotMoveOut has an effect; every other value does nothing.
    /// </summary>
    public void TriggerMusic(Cutscene cutscene)
    {
        switch (cutscene)
        {
            // Audio ok
            case Cutscene.FrontWideShotMoveOut:
                _cliffMusic.SetActive(true);
                break;            
            case Cutscene.TopDownSlowFoward:
                break;
        }
    }
    #endregion

    #region FOCUS

	/// <summary>
	/// Order matters. ToggleFocus with unpausing set bypasses the pause check, so music is saved
	/// and stopped even when the game is already paused. With onlyIfPlaying set, the mute after it
	/// reaches only what is still playing.
	/// </summary>
	public void PauseAll(bool onlyIfPlaying = false)
	{
        ToggleFocus(false, true);
		SoundEventHandler seh = FindObjectOfType<SoundEventHandler>();
		if (seh != null){
			seh.ToggleLostFocus(true);
		}
		SoundManager.Instance.SetMuteAll(true, onlyIfPlaying);
	}

	/// <summary>
	/// Music restarts while _muteAll is still true, so it comes back muted; the SetMuteAll(false)
	/// that follows unmutes every source.
	/// </summary>
	public void UnPauseAll()
	{
        ToggleFocus(true, true);
		SoundManager.Instance.SetMuteAll(false);
	}

    /// <summary>
    /// Ignored while GameEngine.Paused is set unless unpausing is true, so focus changes during a
    /// pause do not restart music that the pause stopped.
    /// </summary>
    public void ToggleFocus(bool focus, bool unpausing = false)
    {
        if (!unpausing && GameEngine.Paused) { return; }

        if (focus)
        {
            SoundManager.Instance.OnRegainedFocus();
        }
        else
        {
            SoundManager.Instance.OnLostFocus();
        }
    }

    public void ForgetFocus()
    {
        SoundManager.Instance.ForgetFocus();
    }
	#endregion

	#region METHODS
    /// <summary>
    /// For the name already queued, only the volume is set, as a raw value not scaled by the music
    /// volume. Any other name asks the manager for a new source, which may be null.
    /// </summary>
    public void QueueMusic(string name, float volume)
    {
        if (_queuedSource != null && _queuedSource.clip != null && _queuedSource.clip.name == name)
        {
            if (_queuedSource.volume != volume)
            {
                _queuedSource.volume = volume;
            }
            return;
        }

        _queuedSource = SoundManager.Instance.QueueMusic(name, volume);
    }

    /// <summary>
    /// A matching queued source restarts from zero with no delay or fade, leaves the queue, and the
    /// callback gets its length. Anything else plays as non-looping music.
    /// </summary>
    public AudioSource PlayQueued(string name, float volume, Action<float> callback = null)
    {
        if (_queuedSource != null && _queuedSource.clip != null && _queuedSource.clip.name == name)
        {
            _queuedSource.time = 0;
            _queuedSource.Play();
            float length = _queuedSource.clip.length;

            AudioSource source = _queuedSource;
            SoundManager.Instance.RemoveFromQueue(_queuedSource);
            _queuedSource = null;

            if (callback != null)
                callback(length);

            return source;
        }

        return PlayMusic(name, volume, 0, false, false, callback);
    }

    /// <summary>
    /// Only names containing Loop, case-sensitive, are dropped. The released source is idle and
    /// still holds its clip, so the next unpaused Update clears it and raises EventSoundComplete.
    /// </summary>
    public void ForgetQueuedIfLooping()
    {
        if (_queuedSource != null && _queuedSource.clip != null && _queuedSource.clip.name.Contains("Loop"))
        {
            SoundManager.Instance.RemoveFromQueue(_queuedSource);
            _queuedSource = null;
        }
    }

    #region FADE METHODS
    public void FadeSFXVolume(string name, float volume, float fadeTime = 2)
    {
        SoundManager.Instance.FadeVolumeOfSFX(name, volume, fadeTime);
    }

    public void FadeMusicVolume(string name,float volume, float fadeTime = 2)
    {
        SoundManager.Instance.FadeVolumeOfMusic(name, volume, fadeTime);
    }
    #endregion

    #region PLAY METHODS
    public AudioSource PlayMusic(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false, Action<float> callback = null)
    {
        return SoundManager.Instance.PlayMusic(name, volume, delay, loop, fadeIn, callback);
    }

    public AudioSource PlaySFX(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        return SoundManager.Instance.PlaySFX(name, volume, delay, loop, fadeIn);
    }

    public void PlaySFXReplace(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        SoundManager.Instance.PlaySFXReplace(name, volume, delay, loop, fadeIn);
    }

    /// <summary>
    /// Waits for one end-of-frame point, where the manager's replace path waits for two.
    /// </summary>
    public void PlaySFXNextFrame(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        this.StartCoroutine(OneFrameDelayPlay(name, volume, delay, loop, fadeIn));
    }

    IEnumerator OneFrameDelayPlay(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        yield return new WaitForEndOfFrame();
        PlaySFX(name, volume, delay, loop, fadeIn);
    }
        
    public void PlayGameSFXOnce(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
		SoundManager.Instance.PlaySFXOnce(name, volume, delay, loop, fadeIn);
    }
	
	public void PlaySFXOnce(string name, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
	{
		SoundManager.Instance.PlaySFXOnce(name, volume, delay, loop, fadeIn);
	}
    #endregion

    #region STOP METHODS
    /// <summary>
    /// Does nothing while SoundManager.Instance is null; StopMusic below does the same.
    /// </summary>
    public void StopSFX(string name)
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.StopSFX(name);
    }

    public void StopMusic(string name)
    {
		if (SoundManager.Instance != null)
			SoundManager.Instance.StopMusic(name);
    }

    public void StopAllSFX()
    {
        SoundManager.Instance.StopAllSFX();
    }

    public void FadeStopSFX(string name, float fadeTime)
    {
        SoundManager.Instance.FadeStopSFX(name, fadeTime);
    }

    public void FadeStopMusic(string name, float fadeTime)
    {
        SoundManager.Instance.FadeStopMusic(name, fadeTime);
    }
    #endregion

    /// <summary>
    /// Loops with no delay, and does nothing if the clip is already playing on an effects source.
    /// </summary>
    public void LoopSFX(string name, float volume = 1, bool fade = false)
    {
        SoundManager.Instance.PlaySFXOnce(name, volume, 0, true, fade);
    }

    public void PlayRandomSound(string[] sounds, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        PlaySFX(GetRandomString(sounds), volume, delay, loop, fadeIn);
    }

    public void PlayRandomSoundOnce(string[] sounds, float volume = 1, float delay = 0, bool loop = false, bool fadeIn = false)
    {
        SoundManager.Instance.PlaySFXOnce(GetRandomString(sounds), volume, delay, loop, fadeIn);
    }

    /// <summary>
    /// Range with int bounds excludes the maximum, so four names give an index from 0 to 3. strings
    /// must not be empty.
    /// </summary>
    public string GetRandomString(string[] strings)
    {
        int i = UnityEngine.Random.Range(0, strings.Length);
        return strings[i];
    }
	#endregion
}
