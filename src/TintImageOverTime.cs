/*
 * Tints a UI Image through the day cycle announced by DayToNight's static events. Each completion
 * event starts a two-step fade: first to the matching Pre colour, then on completion to the colour
 * of the phase that follows, each step taking 0.4 of DayToNight.FadeTime. _index records which
 * event fired so TintToColor can pick the second colour. Handlers are subscribed only while the
 * component is enabled, and StateLoaded sets the colour directly part way through a phase before
 * fading to its end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TintImageOverTime : MonoBehaviour {

    private Image _image;

    private DayToNight _dayToNight;

    /// <summary>
    /// 0 after sunrise, 1 after sunset, 2 after night; it must be set before TintToColor runs,
    /// since TintToColor reads it to pick the second fade colour.
    /// </summary>
    private int _index;

    public Color SunriseColor = Color.white;
    public Color PreSunsetColor = Color.white;

    public Color SunsetColor = Color.white;
    public Color PreNightColor = Color.white;

    public Color NightColor = Color.white;
    public Color PreSunriseColor = Color.white;

    private void OnEnable() {
        DayToNight.SunsetComplete += HandleSunsetComplete;
        DayToNight.NightComplete += HandleNightComplete;
        DayToNight.SunriseComplete += HandleSunriseComplete;
        DayToNight.StateLoaded += HandleStateLoaded;
    }

    private void OnDisable() {
        DayToNight.SunriseComplete -= HandleSunriseComplete;
        DayToNight.SunsetComplete -= HandleSunsetComplete;
        DayToNight.NightComplete -= HandleNightComplete;
        DayToNight.StateLoaded -= HandleStateLoaded;
    }

    private void Awake() {
        _image = GetComponent<Image>();
        _dayToNight = FindObjectOfType<DayToNight>();
    }

    private void HandleSunriseComplete() {
        _index = 0;
        TintToColor(PreSunsetColor);
    }

    private void HandleSunsetComplete() {
        _index = 1;
        TintToColor(PreNightColor);
    }

    private void HandleNightComplete() {
        _index = 2;
        TintToColor(PreSunriseColor);
    }

    /// <summary>
    /// With a FadeTime of 10, each step lasts 4 seconds, so the image reaches the next phase colour
    /// 8 seconds after the event.
    /// </summary>
    private void TintToColor(Color newColor) {
        Color nextColor = SunsetColor;

        if (_index == 1) {
            nextColor = NightColor;
        } else if (_index == 2) {
            nextColor = SunriseColor;
        }

        // Stops any fade still running on the image so the new one starts from the current colour.
        _image.DOKill();

        // OnComplete chains the second step, so it only runs if this first fade finishes without
        // being killed.
        _image.DOColor(newColor, _dayToNight.FadeTime * 0.4f).OnComplete(
            () => FinishTint(nextColor)
            );
    }

    private void FinishTint(Color newColor) {
        _image.DOKill();

        _image.DOColor(newColor, _dayToNight.FadeTime * 0.4f);
    }

    private void HandleStateLoaded(TimeOfDay timeOfDay, float percentage) {
        // The Sunrise case keeps this full-length time; the other phases replace it below.
        float timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, 1);

        Color endColor = SunsetColor;

        switch (timeOfDay) {
            case TimeOfDay.Sunrise:
                _image.color = Color.Lerp(SunriseColor, SunsetColor, percentage);

                break;

            case TimeOfDay.Sunset:

                // Sunset uses a fraction of 0.5 when working out the remaining fade time, where
                // the other phases use 1.
                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, 0.5f);

                endColor = NightColor;

                _image.color = Color.Lerp(SunsetColor, NightColor, percentage);

                break;
            case TimeOfDay.Night:

                // Night is measured against SunriseTime rather than the phase's fade time.
                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.SunriseTime, percentage, 1f);

                endColor = SunriseColor;

                _image.color = Color.Lerp(NightColor, SunriseColor, percentage);

                break;
        }

        _image.DOColor(endColor, timeRemaining);
    }
}
