/*
 * Plays, fades in and fades out a fixed set of effect sources chosen by SoundClip, with GetSource
 * mapping each value to a serialized AudioSource. Fades are DOTween volume tweens. Play and FadeIn
 * kill any tween on the source first, so an older fade cannot fight the new request or stop the
 * sound later.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Sound : Singleton <Sound>
{
    #region Member Variables

    [SerializeField]
    private AudioSource _carFail1;
    [SerializeField]
    private AudioSource _carFail2;
    [SerializeField]
    private AudioSource _fallingRocks;
    [SerializeField]
    private AudioSource _longCreak;
    [SerializeField]
    private AudioSource _slowCrush;
    [SerializeField]
    private AudioSource _carHorn;
    
    #endregion Member Variables

    public void Play (SoundClip clip, float delay = -1)
    {
	AudioSource source = GetSource(clip);
	if (source != null)
	{
	    // A fade-out still running would stop the sound again when it completes.
	    source.DOKill();
	    if (source.isPlaying)
	    {
		source.Stop();
	    }
	    // -1 marks no delay; any other value, even 0, goes through the PlayDelayed coroutine.
	    if (delay == -1)
	    {
		source.Play();
	    }
	    else
	    {
		StartCoroutine(PlayDelayed(source, delay));
	    }
	}
    }

    private IEnumerator PlayDelayed(AudioSource source, float delay)
    {
	yield return new WaitForSeconds(delay);
	source.Play();
    }

    public void FadeIn (SoundClip clip, float duration, float endValue)
    {
	AudioSource source = GetSource(clip);
	if (source != null)
	{
	    source.DOKill();
	    // A silent source starts at volume 0 and rises to endValue; one already playing fades from
	    // its current volume instead.
	    if (source.isPlaying == false)
	    {
		source.Play();
		source.volume = 0;
	    }
	    source.DOFade (endValue, duration);
	}
    }
    
    public void FadeOut (SoundClip clip, float duration)
    {
	AudioSource source = GetSource(clip);
	if (source != null && source.isPlaying)
	{
            // The source is stopped only when the fade finishes; if Play or FadeIn kills the tween
            // first, that stop never happens.
            source.DOFade (0,duration).OnComplete(()=>FadeOutComplete(source));
	}
    }

    private AudioSource GetSource(SoundClip clip)
    {
	switch (clip)
	{
	    case SoundClip.CarIgnitionFail1:
		return _carFail1;
	    case SoundClip.CarIgnitionFail2:
		return _carFail2;
	    case SoundClip.RocksFallings:
		return _fallingRocks;
	    case SoundClip.LongCreak:
		return _longCreak;
	    case SoundClip.SlowCrush:
		return _slowCrush;
	    case SoundClip.CarHorn:
		return _carHorn;
	    default:
		// Unmapped clips give null, and every public method then does nothing.
		return null;
	}
    }

    private void FadeOutComplete (AudioSource source)
    {
	source.Stop();
    }
}
