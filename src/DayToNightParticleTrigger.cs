/*
 * Plays this object's particle system when DayToNight raises SunsetComplete and stops it on
 * NightComplete, listening only while the component is enabled.
 */
using UnityEngine;

public class DayToNightParticleTrigger : MonoBehaviour
{
    private ParticleSystem _particleSystem;

    private void OnEnable()
    {
        DayToNight.SunsetComplete += HandleSunsetComplete;
        DayToNight.NightComplete += HandleNightComplete;
    }

    private void OnDisable()
    {
        // Unsubscribing here stops the static events from calling into a disabled or destroyed
        // object.
        DayToNight.SunsetComplete -= HandleSunsetComplete;
        DayToNight.NightComplete -= HandleNightComplete;
    }

    private void Awake()
    {
        // Awake runs before OnEnable, so this is assigned before either handler can be subscribed.
        _particleSystem = GetComponent<ParticleSystem>();
    }

    private void HandleSunsetComplete()
    {
        _particleSystem.Play();
    }

    private void HandleNightComplete()
    {
        _particleSystem.Stop();
    }
}
