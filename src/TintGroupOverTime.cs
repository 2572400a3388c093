/*
 * Tints one colour property across the materials of a list of mesh renderers, following the
 * three-phase day cycle announced by DayToNight's static events. Init gathers every material from
 * the listed renderers into one array, then each completion event tweens a shared _tintColor
 * toward the next phase's colour with DOTween. Update writes that single colour into every
 * gathered material each frame, so the whole group always shows the same tint. StateLoaded resumes
 * part way through a phase by setting the colour directly and tweening to the phase's end colour.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class TintGroupOverTime : MonoBehaviour {

    public string ColorName = "_TintColor";

    /// <summary>
    /// Filled in the inspector; null entries are skipped when the materials are gathered.
    /// </summary>
    public MeshRenderer[] _renderers;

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

    /// <summary>
    /// Keeps Init from running twice, which would subscribe the event handlers again and double
    /// every tween.
    /// </summary>
    private bool _initialised = false;

    private void Awake() {
        Init();
    }

    /// <summary>
    /// Public so another script can set up the group before Awake; the flag makes any later call a
    /// no-op.
    /// </summary>
    public void Init() {
        if (_initialised) {
            return;
        }

        _initialised = true;
        List<Material> materials = new List<Material>();

        for (int i = 0 ; i < _renderers.Length; i++) {
            if (_renderers[i] != null) {
                // Renderer.materials hands back this renderer's own material instances, so the
                // tint stays off shared material assets.
                Material[] mats = _renderers[i].materials;

                for(int j = 0; j < mats.Length; j++) {
                    materials.Add(mats[j]);
                }
            }
        }

        // Materials are collected once, so renderers or materials added after Init are not tinted.
        _mats = materials.ToArray();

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
    /// Static events would keep calling handlers of a destroyed component if they were not removed
    /// here.
    /// </summary>
    private void OnDestroy() {
        DayToNight.SunriseComplete -= HandleSunriseComplete;
        DayToNight.SunsetComplete -= HandleSunsetComplete;
        DayToNight.NightComplete -= HandleNightComplete;
        DayToNight.StateLoaded -= HandleStateLoaded;
    }

    private void Start() {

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
    /// percentage places the colour part way through the given phase; the tween then finishes the
    /// phase over a time TimeUtils works out from the phase length, percentage and the end colour's
    /// fade fraction.
    /// </summary>
    private void HandleStateLoaded(TimeOfDay timeOfDay, float percentage) {
        float timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, SunsetFadeFraction);

        Color endColor = SunsetColor;

        switch (timeOfDay) {
            case TimeOfDay.Sunrise:
                _tintColor = Color.Lerp(SunriseColor, SunsetColor, percentage);

                break;

            case TimeOfDay.Sunset:

                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.FadeTimeForTimeOfDay(timeOfDay), percentage, NightFadeFraction);

                endColor = NightColor;

                // For example, a percentage of 0.5 starts halfway between SunsetColor and
                // NightColor and tweens the rest of the way to NightColor.
                _tintColor = Color.Lerp(SunsetColor, NightColor, percentage);

                break;
            case TimeOfDay.Night:

                // Night is measured against SunriseTime, matching the length TintToColor uses for
                // the fade into SunriseColor.
                timeRemaining = TimeUtils.GetTimeRemaining(_dayToNight.SunriseTime, percentage, SunriseFadeFraction);

                endColor = SunriseColor;

                _tintColor = Color.Lerp(NightColor, SunriseColor, percentage);

                break;
        }

        // SetTarget(this) ties the tween to this component so DOTween.Kill(this) in TintToColor
        // can stop it.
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
        // Kills the previous tween so only one tween writes _tintColor at a time.
        DOTween.Kill(this);

        // A FadeTime of 20 and a fraction of 0.5 give a 10 second fade; sunrise uses SunriseTime
        // instead of FadeTime.
        DOTween.To(() => _tintColor, x => _tintColor = x, newColor, (sunrise ? _dayToNight.SunriseTime : _dayToNight.FadeTime) * fadeFraction).SetTarget(this);
    }

    private void Update() {
        // Both branches set the same property: the single-material branch looks it up by name, the
        // loop by the ID cached in Init.
        if (_mats.Length == 1) {
            _mats[0].SetColor(ColorName, _tintColor);
        } else {
            for (int i = 0; i < _mats.Length; i++) {
                _mats[i].SetColor(_materialID, _tintColor);
            }
        }
    }
}
