/*
 * Drives one colour property on every material of this object's renderer through a three-phase day
 * cycle announced by DayToNight's static events. Each completion event starts a DOTween tween of
 * the private _tintColor toward the colour of the phase that follows, and Update copies that value
 * into every material each frame. StateLoaded instead jumps the colour to a point part way through
 * a phase and tweens to that phase's end colour. Handlers rely on the DayToNight found in Init, so
 * one must exist in the scene before Init runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TintColorOverTime : MonoBehaviour {

    /// <summary>
    /// Turned into a property ID once in Init; changing it after Init has no effect.
    /// </summary>
    public string ColorName = "_TintColor";

    /// <summary>
    /// Each fade fraction scales the tween into its colour: a fraction of 0.5 with a 20 second
    /// FadeTime gives a 10 second tween.
    /// </summary>
    [Range(0f, 1f)]
    public float SunriseFadeFraction = 1f;
    public Color SunriseColor = Color.white;
    [Range(0f, 1f)]
    public float SunsetFadeFraction = 1f;
    public Color SunsetColor = Color.white;
    [Range(0f, 1f)]
    public float NightFadeFraction = 1f;
    public Color NightColor = Color.white;

    private Material[] _mats;
    private DayToNight _dayToNight;

    private int _materialID;

    private Color _tintColor = Color.white;

    private bool _initialised = false;

    private void Awake() {
        Init();
    }

    /// <summary>
    /// Public and guarded so another script can call it before Awake. Without the flag, a second
    /// call would subscribe the handlers again and every event would start two tweens.
    /// </summary>
    public void Init() {
        if (_initialised) {
            return;
        }

        _initialised = true;
        // Renderer.materials gives this renderer its own material instances, so tinting here does
        // not change other objects that share the material asset.
        _mats = GetComponent<Renderer>().materials;

        _dayToNight = FindObjectOfType<DayToNight>();

        _materialID = Shader.PropertyToID(ColorName);

        _tintColor = SunriseColor;

        RegisterEvents();
    }

    private void RegisterEvents() {
        DayToNight.SunsetComplete += HandleSunsetComplete;
        DayToNight.NightComplete += HandleNightComplete;
        DayToNight.SunriseComplete += HandleSunriseComplete;
        DayToNight.StateLoaded += HandleStateLoaded;
    }

    /// <summary>
    /// The events are static and keep their handlers alive, so a destroyed component would still be
    /// called if they were not removed here.
    /// </summary>
    private void OnDestroy() {
        DayToNight.SunriseComplete -= HandleSunriseComplete;
        DayToNight.SunsetComplete -= HandleSunsetComplete;
        DayToNight.NightComplete -= HandleNightComplete;
        DayToNight.StateLoaded -= HandleStateLoaded;
    }

    private void SetStartColors() {
        switch (_dayToNight.StartTime) {
            case TimeOfDay.Sunrise:
                _tintColor = SunriseColor;

                break;
            case TimeOfDay.Sunset:
                _tintColor = SunsetColor;
                break;

            case TimeOfDay.Night:
                _tintColor = NightColor;

                break;
        }
    }

    /// <summary>
    /// percentage places the colour part way between the phase's start and end colours; the tween
    /// then covers the rest over a time TimeUtils works out from the phase length, percentage and
    /// the fade fraction of the end colour.
    /// </summary>
    private void HandleStateLoaded(TimeOfDay timeOfDay, float percentage) {
        float timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, SunsetFadeFraction);

        Color endColor = SunsetColor;

        switch (timeOfDay) {
            case TimeOfDay.Sunrise:
                // For example, a percentage of 0.25 gives a colour a quarter of the way from
                // SunriseColor to SunsetColor.
                _tintColor = Color.Lerp(SunriseColor, SunsetColor, percentage);

                break;

            case TimeOfDay.Sunset:

                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, NightFadeFraction);

                endColor = NightColor;

                _tintColor = Color.Lerp(SunsetColor, NightColor, percentage);

                break;
            case TimeOfDay.Night:

                // Night takes SunriseTime as its length, the same time TintToColor uses for the
                // fade into SunriseColor.
                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.SunriseTime, percentage, SunriseFadeFraction);

                endColor = SunriseColor;

                _tintColor = Color.Lerp(NightColor, SunriseColor, percentage);

                break;
        }

        // SetTarget(this) lets the DOTween.Kill(this) in TintToColor stop this tween when the next
        // phase starts.
        DOTween.To(() => _tintColor, x => _tintColor = x, endColor, timeRemaining).SetTarget(this);
    }

    private void HandleSunriseComplete() {
        TintToColor(SunsetColor, SunsetFadeFraction);
    }

    private void HandleSunsetComplete() {
        TintToColor(NightColor, NightFadeFraction);
    }

    private void HandleNightComplete() {
        TintToColor(SunriseColor, SunriseFadeFraction, true);
    }

    private void TintToColor(Color newColor, float fadeFraction = 1, bool sunrise = false) {
        // Stops any tween on this component first so two tweens never write _tintColor at once.
        DOTween.Kill(this);

        // The fade into sunrise lasts SunriseTime, all others FadeTime, each scaled by the
        // fraction passed in.
        DOTween.To(() => _tintColor, x => _tintColor = x, newColor, (sunrise ? _dayToNight.SunriseTime : _dayToNight.FadeTime) * fadeFraction).SetTarget(this);
    }

    /// <summary>
    /// The tweens change only the field; the materials receive the colour here, once per frame.
    /// </summary>
    private void Update() {
        if (_mats.Length == 1) {
            _mats[0].SetColor(_materialID, _tintColor);
        } else {
            for (int i = 0; i < _mats.Length; i++) {
                _mats[i].SetColor(_materialID, _tintColor);
            }
        }
    }
}
