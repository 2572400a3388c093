/*
 * Tweens a sun light, bloom, vignette and colour-grade blend through a repeating day of three
 * phases: Sunrise (toward sunset settings), Sunset (toward night settings) and Night (back toward
 * sunrise settings). Each phase start snaps all values to the saved percentage, then
 * TransitionFrom kills old tweens and starts new ones for the time left. Tweens write private
 * fields that Update pushes into the effect components each frame. A phase advances when its light
 * rotation tween ends and ReadyToAdvanceTime has been called, in either order, or at once under
 * ForceCycle. Static events let other objects follow phase changes and loaded state.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;
using System;

public class DayToNight : MonoBehaviour
{
	#region Constants
	/// <summary>
	/// Phase fraction at which the grade's sunrise-to-pre-sunset blend ends; a start percentage
	/// below it begins inside that blend.
	/// </summary>
	private const float SUNRISE_CHANGE_POINT = 0.55f;
	/// <summary>
	/// Phase fraction at which the pre-sunset-to-sunset grade blend reaches 1; a start percentage
	/// past it holds the grade at the sunset LUT.
	/// </summary>
	private const float PRESUNSET_CHANGE_POINT = 0.79f;
	#endregion

	#region Events
	public delegate void DayToNightEvent();
	public static event DayToNightEvent SunsetComplete;
	public static event DayToNightEvent NightComplete;
	public static event DayToNightEvent SunriseComplete;

	public static event DayToNightEvent NightBegun;

	public delegate void SavedStartEvent(TimeOfDay startTime, float currentPercentage);
	/// <summary>
	/// Starts with a no-op handler so it can be raised without a null check; the other events are
	/// checked before being raised.
	/// </summary>
	public static event SavedStartEvent StateLoaded = new SavedStartEvent((TimeOfDay a, float b) => { return; });
	#endregion

	#region Structs
	/// <summary>
	/// One end point of a phase: the values TransitionFrom tweens toward and SetSavedValues
	/// interpolates between.
	/// </summary>
	struct DayToNightSettings
	{
		public Vector3 LightRotation;
		public float LightIntensity;
		public float ShadowStrength;
		public float BloomIntensity;
		public float BloomThreshold;
		public float BloomSample;
		public float Vignette;

		public DayToNightSettings(Vector3 lightRotation, float lightIntensity, float shadowStrength, float bloomIntensity, float bloomThreshold, float bloomSample, float vignette)
		{
			LightRotation = lightRotation;
			LightIntensity = lightIntensity;
			ShadowStrength = shadowStrength;
			BloomIntensity = bloomIntensity;
			BloomThreshold = bloomThreshold;
			BloomSample = bloomSample;
			Vignette = vignette;
		}
	}
	struct DTNFloat
	{
		public float Last;
		public float Next;

		public DTNFloat(float lastValue, float nextValue)
		{
			Last = lastValue;
			Next = nextValue;
		}
	}
	struct DTNVector3
	{
		public float Last;
		public float Next;

		public DTNVector3(float lastValue, float nextValue)
		{
			Last = lastValue;
			Next = nextValue;
		}
	}
	#endregion

	#region Fields
	[Header("References")]
	public GameObject SunLight;
	public Bloom[] BloomEffects;
	public AmplifyColorEffect[] ColourGrades;
	public GradientThreeWay _skyGradient;
	public VignetteAndChromaticAberration[] CameraVignettes;
	public ParticleSystem StarParticles;

	[Header("General")]
	public bool ForceCycle;
	public TimeOfDay StartTime;
	public float FadeTime;
	public float NightFadeTime;
	public float SunriseTime;
	public bool ForceWaitAtNight;
	public float NightLength;
	[Range(0, 1)]
	public float CurrentFadePercentage;

	[Header("Sunset")]
	public Vector3 SunsetLightRotation;
	public float SunsetLightIntensity;
	public float SunsetShadowStrength;
	public float SunsetVignette;

	[Header("Night")]
	public Vector3 NightLightRotation;
	public float NightLightIntensity;
	public float NightShadowStrength;
	public float NightVignette;

	[Header("Bloom")]
	public float SunsetBloomIntensity;
	public float SunsetBloomThreshold;
	public float SunsetBloomSampleDistance;
	public float NightBloomIntensity;
	public float NightBloomThreshold;
	public float NightBloomSampleDistance;

	[Header("ColourGrades")]
	[Range(0,1)] public float SunriseFadeFraction = 1;
	[Range(0, 1)] public float SunsetFadeFraction = 1;
	[Range(0, 1)] public float NightFadeFraction = 1;
	public Texture2D SunriseGrade;
	public Texture2D PreSunsetGrade;
	public Texture2D SunsetGrade;
	public Texture2D NightGrade;
	/// <summary>
	/// When false, the tweens keep running but Update stops pushing their values, so the effects
	/// keep what they were last given.
	/// </summary>
	public bool UpdateEffects = true;

	private Light _sunLight;
	private float _startBloomIntensity;
	private float _startBloomThreshold;
	private float _startBloomSampleDistance;
	private float _startLightIntensity;
	private Vector3 _startLightRotation;
	private float _startShadowStrength;
	private float _startVignette;
	private Color _fogColor;
	/// <summary>
	/// Blend between the LUT pair loaded by SetGradeTransitionValues; written into every
	/// AmplifyColorEffect each Update.
	/// </summary>
	private float _gradeBlend;
	private float _vignette;
	private float _bloomIntensity;
	private float _bloomThreshold;
	private float _bloomSampleDistance;
	/// <summary>
	/// Overall Sunrise phase progress, tweened to 1 across the whole fade, unlike the grade blend,
	/// which restarts when the LUT pair changes.
	/// </summary>
	private float _tempBlend;
	/// <summary>
	/// Flags for the advance handshake in SectionComplete; both are cleared when a phase advances.
	/// </summary>
	private bool _waitingToAdvance;
	private bool _readyToAdvance;
	/// <summary>
	/// Phase whose LUT pair is loaded; GetFade uses it to choose which blend to report.
	/// </summary>
	private TimeOfDay _transitioningTime;

	private DayToNightSettings _sunriseSettings;
	private DayToNightSettings _sunsetSettings;
	private DayToNightSettings _nightSettings;
	#endregion

	#region Properties
	public TimeOfDay CurrentTime { get; private set; }
	public float Fade
	{
		get
		{
			return _gradeBlend;
		}
	}

	#endregion

	#region Init

	void Awake()
	{
		// The first bloom and vignette supply the sunrise values, so both arrays need at least one
		// element; Update then drives every entry to the same values.
		_bloomIntensity = BloomEffects[0].settings.intensity;
		_bloomThreshold = BloomEffects[0].settings.threshold;
		_bloomSampleDistance = BloomEffects[0].settings.radius;
		_sunLight = SunLight.GetComponent<Light>();
		_vignette = CameraVignettes[0].intensity;

		// Drawn once, between 80 and 90 percent of FadeTime; for example, FadeTime 100 gives 80 to
		// 90 seconds.
		StarParticles.startLifetime = UnityEngine.Random.Range(FadeTime * 0.8f, FadeTime * 0.9f);

		_startBloomIntensity = _bloomIntensity;
		_startBloomThreshold = _bloomThreshold;
		_startBloomSampleDistance = _bloomSampleDistance;
		_startLightIntensity = _sunLight.intensity;
		_startLightRotation = SunLight.transform.localRotation.eulerAngles;
		_startShadowStrength = _sunLight.shadowStrength;
		_startVignette = CameraVignettes[0].intensity;
		_gradeBlend = 0f;
		// Must run after the start values above are captured, since the sunrise settings are built
		// from them.
		InitSettings();
	}

	#endregion

	public float FadeTimeForTimeOfDay(TimeOfDay timeOfDay)
	{
		return timeOfDay == TimeOfDay.Night ? NightFadeTime : FadeTime;
	}

	public float GetFade()
	{
		Debug.Log("GRADE BLEND RIGHT NOW IS " + _gradeBlend);
		// While the Sunrise or Pre-sunset LUT pair is loaded, the grade blend restarts at each LUT
		// switch, so the overall Sunrise progress is returned instead.
		switch (_transitioningTime)
		{
			case TimeOfDay.Sunrise:
			case TimeOfDay.PreSunset:
				Debug.Log("returning: " + _tempBlend);
				return _tempBlend;
			case TimeOfDay.Sunset:
			case TimeOfDay.Night:
				return Fade;
		}
		return Fade;
	}

	/// <summary>
	/// Begins the cycle, either at Sunrise 0 for a new game or at the saved phase and fraction.
	/// Completion events are suppressed because no phase actually ended; StateLoaded lets listeners
	/// place themselves instead.
	/// </summary>
	public void StartTransitions(bool newGame)
	{
		CurrentTime = newGame ? TimeOfDay.Sunrise : SaveData.GetTimeOfDay();
		CurrentFadePercentage = newGame ? 0 : SaveData.GetDayFraction();

		Debug.Log("Loading time: " + CurrentTime);
		Debug.Log("Loading percentage: " + CurrentFadePercentage);

		StateLoaded(CurrentTime, CurrentFadePercentage);

		switch (CurrentTime)
		{
			case TimeOfDay.Sunrise:
				TransitionToSunset(CurrentFadePercentage, false);
				break;
			case TimeOfDay.Sunset:
				TransitionToNight(CurrentFadePercentage, false);
				break;
			case TimeOfDay.Night:
				// A saved Night only loads its LUT pair; nothing moves until the wait ends or
				// Sunrise is called.
				SetGradeTransitionValues(TimeOfDay.Night);
				if (ForceWaitAtNight)
				{
					StartCoroutine(WaitAtNight());
				}
				break;
		}
	}

	/// <summary>
	/// Begins the Sunset phase from its start without raising SunsetComplete.
	/// </summary>
	public void StartFadingToNight()
	{
		CurrentTime = TimeOfDay.Sunset;
		CurrentFadePercentage = 0;
		StateLoaded(CurrentTime, CurrentFadePercentage);
		TransitionToNight(CurrentFadePercentage, false);
	}

	/// <summary>
	/// Places every value at the end of the Sunset phase, which is full night settings with the
	/// night grade, without starting tweens. No SectionComplete follows, so the cycle resumes only
	/// through Sunrise.
	/// </summary>
	public void StartAtNight()
	{
		CurrentTime = TimeOfDay.Sunset;
		CurrentFadePercentage = 1;
		StateLoaded(CurrentTime, 1f);
		SetGradeTransitionValues(TimeOfDay.Sunset);
		SetSavedValues(1f, _sunsetSettings, _nightSettings);
	}

	/// <summary>
	/// Stops the light's rotation, shadow and intensity tweens; SectionComplete is attached to the
	/// rotation tween, so the current phase then never completes by itself.
	/// </summary>
	public void KillLightRotation()
	{
		SunLight.transform.DOKill();
		_sunLight.DOKill();
	}

	public Transform GetSunlight()
	{
		return SunLight.transform;
	}

	private IEnumerator WaitAtNight()
	{
		// Uses CurrentFadePercentage as the sunrise start point, which is why a fresh wait resets
		// it first.
		yield return new WaitForSeconds(NightLength);
		TransitionToSunrise(CurrentFadePercentage);
	}

	public void Sunrise()
	{
		TransitionToSunrise();
	}

	/// <summary>
	/// The external half of the advance handshake; it is ignored under ForceCycle, where phases
	/// advance on the light tween alone.
	/// </summary>
	public void ReadyToAdvanceTime()
	{
		if (ForceCycle)
		{
			return;
		}

		Debug.Log("READY TO ADVANCE TIME");
		_readyToAdvance = true;
		SectionComplete(CurrentTime);
	}

	/// <summary>
	/// Runs the Sunrise phase: light and effects move toward the sunset settings, while the grade
	/// goes from the sunrise LUT to the pre-sunset LUT and then to the sunset LUT.
	/// </summary>
	private void TransitionToSunset(float startPerc = 0, bool sendEvent = true)
	{
		Debug.Log("Sunrise Complete");
		if (sendEvent && SunriseComplete != null)
		{
			SunriseComplete();
		}
		// Snapping first makes the tweens started by TransitionFrom begin at the saved point
		// instead of at leftover values.
		SetSavedValues(startPerc, _sunriseSettings, _sunsetSettings);
		// TransitionFrom kills every tween targeting this component, so the grade and progress
		// tweens below must be started after it.
		TransitionFrom(TimeOfDay.Sunrise, _sunsetSettings, startPerc);
		if (startPerc < SUNRISE_CHANGE_POINT)
		{
			// Still in the first grade blend; for example, startPerc 0.275 gives a blend of 0.5.
			// When this tween ends, TransitionGradeToSunset loads the next LUT pair.
			float time = TimeUtils.GetTimeRemaining(FadeTime, Mathf.Clamp(startPerc / SUNRISE_CHANGE_POINT, 0f, SUNRISE_CHANGE_POINT - 0.01f), 0.35f);
			_gradeBlend = startPerc / SUNRISE_CHANGE_POINT;
			SetGradeTransitionValues(TimeOfDay.Sunrise);
			DOTween.To(() => _gradeBlend, x => _gradeBlend = x, 1f, time).SetTarget(this).OnComplete(TransitionGradeToSunset);
		}
		else if (startPerc < PRESUNSET_CHANGE_POINT)
		{
			// In the second grade blend; for example, startPerc 0.67 gives InverseLerp(0.55, 0.79,
			// 0.67) = 0.5.
			_gradeBlend = Mathf.InverseLerp(SUNRISE_CHANGE_POINT, PRESUNSET_CHANGE_POINT, startPerc);
			float time = TimeUtils.GetTimeRemaining(FadeTime * 0.2f, _gradeBlend, 1f);
			SetGradeTransitionValues(TimeOfDay.PreSunset);
			DOTween.To(() => _gradeBlend, x => _gradeBlend = x, 1f, time).SetTarget(this);
		}
		else
		{
			_gradeBlend = 1;
			SetGradeTransitionValues(TimeOfDay.PreSunset);
		}

		// Progress reported by GetFade, tweened from the start point to 1 in its own time.
		_tempBlend = startPerc;
		float fullTime = TimeUtils.GetTimeRemaining(FadeTime, startPerc, 1f);
		DOTween.To(() => _tempBlend, x => _tempBlend = x, 1f, fullTime).SetTarget(this);
	}

	/// <summary>
	/// Swaps to the pre-sunset/sunset LUT pair and blends it fully over a fifth of FadeTime; for
	/// example, FadeTime 100 gives 20 seconds.
	/// </summary>
	private void TransitionGradeToSunset()
	{
		SetGradeTransitionValues(TimeOfDay.PreSunset);
		_gradeBlend = 0f;

		float time = FadeTime * 0.2f;
		DOTween.To(() => _gradeBlend, x => _gradeBlend = x, 1f, time).SetTarget(this);
	}

	/// <summary>
	/// Runs the Sunset phase toward the night settings with the sunset/night LUT pair; the grade
	/// tween continues from the percentage SetSavedValues left.
	/// </summary>
	private void TransitionToNight(float startPerc = 0, bool sendEvent = true)
	{
		Debug.Log("Sunset Complete");
		if(sendEvent && SunsetComplete != null)
		{
			SunsetComplete();
		}
		SetSavedValues(startPerc, _sunsetSettings, _nightSettings);
		SetGradeTransitionValues(TimeOfDay.Sunset);
		TransitionFrom(TimeOfDay.Sunset, _nightSettings, startPerc);
		float newTime = TimeUtils.GetTimeRemaining(NightFadeTime, startPerc, NightFadeFraction);
		DOTween.To(() => _gradeBlend, x => _gradeBlend = x, 1f, newTime).SetTarget(this);
	}

	/// <summary>
	/// Runs the Night phase back to the sunrise settings captured in Awake, with the night/sunrise
	/// LUT pair.
	/// </summary>
	private void TransitionToSunrise(float startPerc = 0, bool sendEvent = true)
	{
		Debug.Log("Night Complete");
		if (sendEvent && NightComplete != null)
		{
			NightComplete();
		}
		SetSavedValues(startPerc, _nightSettings, _sunriseSettings);
		SetGradeTransitionValues(TimeOfDay.Night);
		TransitionFrom(TimeOfDay.Night, _sunriseSettings, startPerc);
		float time = TimeUtils.GetTimeRemaining(SunriseTime, startPerc, SunriseFadeFraction);
		_gradeBlend = startPerc;
		DOTween.To(() => _gradeBlend, x => _gradeBlend = x, 1, time).SetTarget(this);
		CurrentTime = TimeOfDay.Night;
	}

	/// <summary>
	/// Called by the end of the rotation tween and by ReadyToAdvanceTime. Whichever comes first
	/// only marks waiting; the second advances and clears both flags. Under ForceCycle every call
	/// advances.
	/// </summary>
	private void SectionComplete(TimeOfDay section)
	{
		if (_readyToAdvance && _waitingToAdvance || ForceCycle)
		{
			TransitionToNextSection(section);
			_readyToAdvance = _waitingToAdvance = false;
		}
		else
		{
			_waitingToAdvance = true;
		}
	}

	/// <summary>
	/// The Sunset phase has a follow-up only with ForceWaitAtNight; otherwise night lasts until
	/// Sunrise is called.
	/// </summary>
	private void TransitionToNextSection(TimeOfDay lastSection)
	{
		switch (lastSection)
		{
			case TimeOfDay.Sunrise:
				TransitionToNight();
				break;
			case TimeOfDay.Sunset:
				if (ForceWaitAtNight)
				{
					// The loaded fraction was this sunset's; the sunrise after it starts at its beginning.
					CurrentFadePercentage = 0;
					StartCoroutine(WaitAtNight());
				}
				break;
			case TimeOfDay.Night:
				TransitionToSunset();
				break;
		}
	}

	/// <summary>
	/// Loads a phase's LUT pair into every grade with blend 0; Sunrise, and any value not listed,
	/// uses sunrise to pre-sunset. Callers set the grade blend afterwards, and Update overwrites
	/// the blend the next frame.
	/// </summary>
	private void SetGradeTransitionValues(TimeOfDay currentTime)
	{
		_transitioningTime = currentTime;

		Texture2D from = SunriseGrade, to = PreSunsetGrade;

		switch (currentTime)
		{
			case TimeOfDay.PreSunset:
				from = PreSunsetGrade;
				to = SunsetGrade;
				break;
			case TimeOfDay.Sunset:
				from = SunsetGrade;
				to = NightGrade;
				break;
			case TimeOfDay.Night:
				from = NightGrade;
				to = SunriseGrade;
				break;
		}

		SetAllColourGrades(from, to);
	}

	/// <summary>
	/// The only place the tweened bloom, grade and vignette fields reach the effects; the light
	/// itself is tweened directly.
	/// </summary>
	private void Update()
	{
		if (UpdateEffects)
		{
			SetAllBloomEffects(_bloomIntensity, _bloomThreshold, _bloomSampleDistance);

			// The fog follows the sky gradient's bottom colour every frame.
			RenderSettings.fogColor = _skyGradient.BottomColor;

			for (int i = 0; i < ColourGrades.Length; i++)
			{
				ColourGrades[i].BlendAmount = _gradeBlend;
			}

			SetAllVignettes(_vignette);
		}
	}

	private void SetAllLightEffects(Vector3 nightLightRotation, float shadowStrength, float lightIntensity)
	{
		SunLight.transform.localRotation = Quaternion.Euler(nightLightRotation);
		_sunLight.shadowStrength = shadowStrength;
		_sunLight.intensity = lightIntensity;
	}

	private void SetAllBloomEffects(float intensity, float threshold, float sampleDistance)
	{
		for (int i = 0; i < BloomEffects.Length; i++)
		{
			BloomEffects[i].settings.intensity = intensity;
			BloomEffects[i].settings.threshold = threshold;
			BloomEffects[i].settings.radius = sampleDistance;
		}
	}

	private void SetAllVignettes(float intensity)
	{
		for(int i = 0; i < CameraVignettes.Length; i++)
		{
			CameraVignettes[i].intensity = intensity;
		}
	}

	private void SetAllColourGrades(Texture lutTexture, Texture lutBlendTexture, float blend = 0f)
	{
		Debug.Log("setting grades");
		for (int i = 0; i < ColourGrades.Length; i++)
		{
			ColourGrades[i].BlendAmount = blend;
			ColourGrades[i].LutTexture = lutTexture;
			ColourGrades[i].LutBlendTexture = lutBlendTexture;
		}
	}

	/// <summary>
	/// Makes lastComplete the current phase and tweens light and effects toward the settings over
	/// the part of the phase that is left. For example, FadeTime 100 and startPerc 0.3 give 70
	/// seconds; the Sunset phase uses NightFadeTime.
	/// </summary>
	private void TransitionFrom(TimeOfDay lastComplete, DayToNightSettings settings, float startPerc)
	{
		CurrentTime = lastComplete;

		float fullTime = lastComplete == TimeOfDay.Sunset ? NightFadeTime : FadeTime;
		float time = fullTime - (fullTime * startPerc);

		KillTweens();
		// Only the rotation tween reports completion, and that completion drives SectionComplete
		// for this phase.
		SunLight.transform.DOLocalRotate(settings.LightRotation, time).OnComplete(() => SectionComplete(lastComplete));
		_sunLight.DOShadowStrength(settings.ShadowStrength, time);
		_sunLight.DOIntensity(settings.LightIntensity, time);

		DOTween.To(() => _bloomIntensity, x => _bloomIntensity = x, settings.BloomIntensity, time).SetTarget(this);
		DOTween.To(() => _bloomThreshold, x => _bloomThreshold = x, settings.BloomThreshold, time).SetTarget(this);
		DOTween.To(() => _bloomSampleDistance, x => _bloomSampleDistance = x, settings.BloomSample, time).SetTarget(this);

		DOTween.To(() => _vignette, x => _vignette = x, settings.Vignette, time).SetTarget(this);
	}

	/// <summary>
	/// The light tweens target the transform and the Light, so they are killed through those
	/// objects.
	/// </summary>
	private void KillTweens()
	{
		SunLight.transform.DOKill();
		_sunLight.DOKill();
		_sunLight.DOKill();

		// The bloom, vignette and grade tweens, which have this component as their target.
		DOTween.Kill(this);
	}

	/// <summary>
	/// Places every value at perc between two phase settings without tweening; for example,
	/// intensities 1 and 0.2 at 0.5 give 0.6. The grade blend also becomes perc, which some callers
	/// then replace.
	/// </summary>
	private void SetSavedValues(float perc, DayToNightSettings lastSettings, DayToNightSettings nextSettings)
	{
		Debug.Log("SETTING WITH PERC: " + perc);
		SunLight.transform.localRotation = Quaternion.Euler(Vector3.Lerp(lastSettings.LightRotation, nextSettings.LightRotation, perc));
		_sunLight.shadowStrength = Mathf.Lerp(lastSettings.ShadowStrength, nextSettings.ShadowStrength, perc);
		_sunLight.intensity = Mathf.Lerp(lastSettings.LightIntensity, nextSettings.LightIntensity, perc);

		_bloomIntensity = Mathf.Lerp(lastSettings.BloomIntensity, nextSettings.BloomIntensity, perc);
		_bloomThreshold = Mathf.Lerp(lastSettings.BloomThreshold, nextSettings.BloomThreshold, perc);
		_bloomSampleDistance = Mathf.Lerp(lastSettings.BloomSample, nextSettings.BloomSample, perc);

		_vignette = Mathf.Lerp(lastSettings.Vignette, nextSettings.Vignette, perc);

		_gradeBlend = perc;
	}

	/// <summary>
	/// Sunrise values come from the scene as captured in Awake; sunset and night values come from
	/// the inspector fields.
	/// </summary>
	private void InitSettings()
	{
		_sunriseSettings = new DayToNightSettings(_startLightRotation, 
												  _startLightIntensity,
												  _startShadowStrength,
												  _startBloomIntensity,
												  _startBloomThreshold,
												  _startBloomSampleDistance,
												  _startVignette);
		_sunsetSettings = new DayToNightSettings(SunsetLightRotation, 
												  SunsetLightIntensity,
												  SunsetShadowStrength,
												  SunsetBloomIntensity,
												  SunsetBloomThreshold,
												  SunsetBloomSampleDistance,
												  SunsetVignette);
		_nightSettings = new DayToNightSettings(NightLightRotation, 
												  NightLightIntensity,
												  NightShadowStrength,
												  NightBloomIntensity,
												  NightBloomThreshold,
												  NightBloomSampleDistance,
												  NightVignette);
	}
}
