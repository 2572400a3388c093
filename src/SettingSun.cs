/*
 * Animates a sun mesh through the Sunrise phase of DayToNight: it moves and scales toward its end
 * values over FadeTime, while its shader's top and bottom colours reach their end values at
 * ColorFadeFraction of that time. SunsetComplete hides and resets it, and StateLoaded places it
 * partway along for a resumed save. Tweens write the colour fields, and Update copies them into
 * the material, along with a running timer.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering;

public class SettingSun : MonoBehaviour
{
	public Color StartColorTop;
	public Color StartColorBottom;
	public Vector3 EndPosition;
	public float EndScale = 1;
	public Color EndColourTop;
	public Color EndColourBottom;
	[Range(0, 1)] public float ColorFadeFraction = 1;
	private Vector3 _startPosition;
	private float _startScale;
	private DayToNight _dayToNight;
	private Material _mat;
	private Color _topColour;
	private Color _bottomColour;
	/// <summary>
	/// Gates the per-frame colour writes so the material keeps its reset colours while the sun is
	/// hidden.
	/// </summary>
	private bool _setShaderValues;
	private MeshRenderer _mesh;
	private int _topID;
	private int _bottomID;
	private int _timerID;

	private void OnEnable()
	{
		DayToNight.SunriseComplete += HandleSunriseComplete;
		DayToNight.SunsetComplete += HandleSunsetComplete;
		DayToNight.NightBegun += HandleNightBegun;
		DayToNight.StateLoaded += HandleStateLoaded;
	}

	private void OnDisable()
	{
		DayToNight.SunriseComplete -= HandleSunriseComplete;
		DayToNight.SunsetComplete -= HandleSunsetComplete;
		DayToNight.NightBegun -= HandleNightBegun;
		DayToNight.StateLoaded -= HandleStateLoaded;
	}

	private void Awake()
	{
		_topID = Shader.PropertyToID("_TopColor");
		_bottomID = Shader.PropertyToID("_BottomColor");
		_timerID = Shader.PropertyToID("_Timer");
		_dayToNight = FindObjectOfType<DayToNight>();
		_mesh = GetComponent<MeshRenderer>();
		// Reading material gives this renderer its own instance, so colour changes don't reach
		// other renderers.
		_mat = _mesh.material;
		_topColour = StartColorTop;
		_bottomColour = StartColorBottom;
		_startPosition = transform.localPosition;
		_startScale = transform.localScale.x;
	}

	private void HandleStateLoaded(TimeOfDay timeOfDay, float percentage)
	{
		Debug.Log("loading: " + timeOfDay + " at " + percentage);
		switch (timeOfDay)
		{
			case TimeOfDay.Sunrise:
				// Position and scale lerp to the saved percentage; Vector3.Lerp clamps, as does
				// Color.Lerp below when the percentage exceeds ColorFadeFraction.
				transform.localPosition = Vector3.Lerp(_startPosition, EndPosition, percentage);
				transform.localScale = Vector3.Lerp(new Vector3(_startScale, _startScale, _startScale), new Vector3(EndScale, EndScale, EndScale), percentage);
				_mesh.enabled = true;
				_setShaderValues = true;
				// Colour progress reaches its end at ColorFadeFraction of the fade. For example,
				// fraction 0.5 at 40 percent progress gives a lerp of 0.8.
				_topColour = Color.Lerp(StartColorTop, EndColourTop, percentage / ColorFadeFraction);
				_bottomColour = Color.Lerp(StartColorBottom, EndColourBottom, percentage / ColorFadeFraction);
				_mat.SetColor(_topID, _topColour);
				_mat.SetColor(_bottomID, _bottomColour);

				float time = TimeUtils.GetTimeRemaining(_dayToNight.FadeTime, percentage / ColorFadeFraction, ColorFadeFraction);
				DOTween.To(() => _topColour, x => _topColour = x, EndColourTop, time).SetTarget(this);
				DOTween.To(() => _bottomColour, y => _bottomColour = y, EndColourBottom, time).SetTarget(this);

				// The move and scale finish with the phase, independent of the colour timing.
				time = TimeUtils.GetTimeRemaining(_dayToNight.FadeTime, percentage, 1f);
				transform.DOLocalMove(EndPosition, time);
				transform.DOScale(new Vector3(EndScale, EndScale, EndScale), time);
				break;
			case TimeOfDay.Sunset:
			case TimeOfDay.Night:
				// Hidden until SunriseComplete or a loaded Sunrise shows it again.
				_mesh.enabled = false;
				break;
		}
	}

	private void HandleSunriseComplete()
	{
		_mesh.enabled = true;
		_setShaderValues = true;
		_topColour = StartColorTop;
		_bottomColour = StartColorBottom;
		_mat.SetColor(_topID, _topColour);
		_mat.SetColor(_bottomID, _bottomColour);

		// The colours arrive after FadeTime times ColorFadeFraction; for example, 100 and 0.5 give
		// 50 seconds, while the move below takes the full 100.
		DOTween.To(() => _topColour, x => _topColour = x, EndColourTop, _dayToNight.FadeTime * ColorFadeFraction).SetTarget(this);
		DOTween.To(() => _bottomColour, y => _bottomColour = y, EndColourBottom, _dayToNight.FadeTime * ColorFadeFraction).SetTarget(this);
		transform.DOLocalMove(EndPosition, _dayToNight.FadeTime);
		transform.DOScale(new Vector3(EndScale, EndScale, EndScale), _dayToNight.FadeTime);
	}

	private void HandleSunsetComplete()
	{
		_setShaderValues = false;
		// The colour tweens target this component and the move and scale tweens target the
		// transform, so both kills are needed to stop them all.
		DOTween.Kill(this);
		DOTween.Kill(transform);
		_topColour = StartColorTop;
		_bottomColour = StartColorBottom;
		_mat.SetColor(_topID, _topColour);
		_mat.SetColor(_bottomID, _bottomColour);
		// Parked 2000 units above its start as well as hidden.
		transform.localPosition = _startPosition + new Vector3(0, 2000f, 0);
		transform.localScale = new Vector3(_startScale, _startScale, _startScale);
		_mesh.enabled = false;
	}

	private void HandleNightBegun()
	{
		transform.localPosition = _startPosition + new Vector3(0, 2000f, 0);
	}

	private void Update()
	{
		// The timer is set every frame, even while the colours are frozen.
		_mat.SetFloat(_timerID, Time.time);
		if (_setShaderValues)
		{
			_mat.SetColor(_topID, _topColour);
			_mat.SetColor(_bottomID, _bottomColour);
		}
	}
}
