/*
 * Plays a named clip on the attached Animation after a delay when a day-cycle phase completes.
 * Each handler checks the flag of the phase that follows the one just completed, so
 * SunriseComplete plays the clip when OnSunset is set, and the delay is DayToNight.FadeTime scaled
 * by that phase's fraction. Handlers are subscribed only while the component is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(Animation))]
public class TriggerAnimation : MonoBehaviour {

    public string AnimationName;

    public bool OnSunrise;
    [Range(0f, 1f)]
    public float SunriseDelayFraction;

    public bool OnSunset;
    [Range(0f, 1f)]
    public float SunsetDelayFraction;

    public bool OnNight;
    [Range(0f, 1f)]
    public float NightDelayFraction;

    private Animation _animation;
    private DayToNight _dayToNight;

    private void OnEnable() {
        DayToNight.SunriseComplete += HandleSunriseComplete;
        DayToNight.SunsetComplete += HandleSunsetComplete;
        DayToNight.NightComplete += HandleNightComplete;
    }

    private void OnDisable() {
        DayToNight.SunriseComplete -= HandleSunriseComplete;
        DayToNight.SunsetComplete -= HandleSunsetComplete;
        DayToNight.NightComplete -= HandleNightComplete;
    }

    private void Awake() {
        _animation = GetComponent<Animation>();
        _dayToNight = FindObjectOfType<DayToNight>();
    }

    /// <summary>
    /// Runs as a coroutine so the wait does not block; each event that passes its flag check starts
    /// its own delayed play.
    /// </summary>
    private IEnumerator PlayAnimation(float delay) {
        yield return new WaitForSeconds(delay);
        _animation.Play(AnimationName);
    }

    private void HandleSunriseComplete() {
        if (OnSunset) {
            // A FadeTime of 20 and a SunsetDelayFraction of 0.25 wait 5 seconds before the clip
            // plays.
            StartCoroutine(PlayAnimation(_dayToNight.FadeTime * SunsetDelayFraction));
        }
    }

    private void HandleSunsetComplete() {
        if (OnNight) {
            StartCoroutine(PlayAnimation(_dayToNight.FadeTime * NightDelayFraction));
        }
    }

    private void HandleNightComplete() {
        if (OnSunrise) {
            // Unlike the other handlers, this one looks up DayToNight and the Animation again when
            // they are missing and returns quietly if either is still missing, instead of failing.
            if (_dayToNight == null) {
                _dayToNight = FindObjectOfType<DayToNight>();
            }

            if (_animation == null) {
                _animation = GetComponent<Animation>();
            }

            if (_dayToNight == null || _animation == null) {
                return;
            }

            StartCoroutine(PlayAnimation(_dayToNight.FadeTime * SunriseDelayFraction));
        }
    }
}
