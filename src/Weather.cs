/*
 * Public setters choose a target strength and start the wind particles. Update then moves the live
 * strength toward that target by at most 1/_windChangeTime per second, and tilts each swaying
 * object about its local z axis in proportion to that strength. A gust runs as a coroutine kept in
 * _gust, and every setter cancels a running gust first, so an older gust can never reset the
 * target after a newer call.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The wind: its strength eases toward the level last set, sways the scene's plants and drives the
/// wind particles. A fast gust falls back to the settled level when it ends.
/// </summary>
public class Weather : MonoBehaviour
{
	[SerializeField] private float _mediumWind = 0.3f;
	[SerializeField] private float _mediumHeavyWind = 0.6f;
	[SerializeField] private float _fastWind = 1f;
	[SerializeField] private float _windChangeTime = 5f;
	[SerializeField] private float _swayAngle = 6f;
	[SerializeField] private float _swaySpeed = 2f;
	[SerializeField] private Transform[] _swayingObjects;
	[SerializeField] private ParticleSystem[] _windParticles;

	private float _windStrength;

	private float _targetWind;

	/// <summary>
	/// This is the level a gust falls back to. Only SetWind writes it, so a gust started before any
	/// steady level has been set falls back to 0.
	/// </summary>
	private float _settledWind;

	private Vector3[] _startAngles;

	private Coroutine _gust;

	private void Awake()
	{
		_startAngles = new Vector3[_swayingObjects.Length];

		for (int i = 0; i < _swayingObjects.Length; i++)
		{
			_startAngles[i] = _swayingObjects[i].localEulerAngles;
		}
	}

	private void Update()
	{
		float step = Time.deltaTime / _windChangeTime;
		// The strength moves at most one step toward the target, and the clamp keeps it from
		// overshooting. With _windChangeTime 5, going from 0.3 to 1 takes 0.7 / 0.2 = 3.5 seconds.
		_windStrength += Mathf.Clamp(_targetWind - _windStrength, -step, step);

		for (int i = 0; i < _swayingObjects.Length; i++)
		{
			float angle = Mathf.Sin(Time.time * _swaySpeed + i) * _swayAngle * _windStrength;
			_swayingObjects[i].localEulerAngles = new Vector3(_startAngles[i].x, _startAngles[i].y, _startAngles[i].z + angle);
		}
	}

	public void SetMediumWind()
	{
		SetWind(_mediumWind);
	}

	public void SetMediumHeavyWind()
	{
		SetWind(_mediumHeavyWind);
	}

	public void SetFastWind(float duration)
	{
		Debug.Log("Weather: fast wind for " + duration + " s");
		StopGust();
		_targetWind = _fastWind;
		PlayParticles();
		_gust = StartCoroutine(EndGust(duration));
	}

	private void SetWind(float strength)
	{
		Debug.Log("Weather: wind " + strength);
		StopGust();
		_settledWind = strength;
		_targetWind = strength;
		PlayParticles();
	}

	private IEnumerator EndGust(float duration)
	{
		yield return new WaitForSeconds(duration);

		Debug.Log("Weather: fast wind over");
		_targetWind = _settledWind;
		_gust = null;
	}

	private void StopGust()
	{
		if (_gust != null)
		{
			StopCoroutine(_gust);
			_gust = null;
		}
	}

	private void PlayParticles()
	{
		for (int i = 0; i < _windParticles.Length; i++)
		{
			_windParticles[i].Play();
		}
	}
}
