/*
 * Moves the moon from its starting local position to EndPosition over DayToNight.FadeTime once
 * sunset completes, and snaps it back, killing that move, when night completes.
 */
using UnityEngine;
using DG.Tweening;

public class RisingMoon : MonoBehaviour
{
	public Vector3 EndPosition;

	private Vector3 _startPosition;
	private DayToNight _dayToNight;
	private Material _mat;

	private void OnEnable()
	{
		DayToNight.SunsetComplete += HandleSunsetComplete;
		DayToNight.NightComplete += HandleNightComplete;
	}

	private void OnDisable()
	{
		DayToNight.SunsetComplete -= HandleSunsetComplete;
		DayToNight.NightComplete -= HandleNightComplete;
	}

	private void Start()
	{
		_mat = GetComponent<MeshRenderer>().material;
		_startPosition = transform.localPosition;
		// The first DayToNight found supplies the move duration, which is read when sunset
		// completes.
		_dayToNight = FindObjectOfType<DayToNight>();
	}

	private void HandleNightComplete()
	{
		DOTween.Kill(transform);
		transform.localPosition = _startPosition;
	}

	private void HandleSunsetComplete()
	{
		transform.DOLocalMove(EndPosition, _dayToNight.FadeTime);
	}
}
