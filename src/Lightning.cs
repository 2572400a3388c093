/*
 * Flashes every child Light at random times while a storm coroutine runs. _storm holds that
 * coroutine, so StartStorm runs at most one loop and StopStorm can end it. FinalFlashNearCar stops
 * the storm and holds the lights at _finalIntensity for _finalFlashTime. It then starts their fade
 * to zero and invokes the callback.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Flashes its lights with a thunder crack and a later rumble, at random intervals while the storm
/// lasts.
/// </summary>
public class Lightning : MonoBehaviour
{
	[SerializeField] private float _minInterval = 3f;
	[SerializeField] private float _maxInterval = 10f;
	[SerializeField] private float _minIntensity = 1f;
	[SerializeField] private float _maxIntensity = 4f;
	[SerializeField] private float _flashFadeTime = 0.4f;
	[SerializeField] private float _finalIntensity = 8f;
	[SerializeField] private float _finalFlashTime = 0.3f;

	private Light[] _lights;

	private Coroutine _storm;

	private void Awake()
	{
		_lights = GetComponentsInChildren<Light>(true);

		for (int i = 0; i < _lights.Length; i++)
		{
			_lights[i].intensity = 0f;
		}
	}

	public void StartStorm()
	{
		if (_storm != null)
		{
			return;
		}

		Debug.Log("Lightning: storm started");
		_storm = StartCoroutine(Storm());
	}

	public void StopStorm()
	{
		if (_storm == null)
		{
			return;
		}

		Debug.Log("Lightning: storm stopped");
		StopCoroutine(_storm);
		_storm = null;
	}

	public void FinalFlashNearCar(System.Action callback)
	{
		Debug.Log("Lightning: final flash");
		StopStorm();
		StartCoroutine(FinalFlash(callback));
	}

	private IEnumerator Storm()
	{
		while (true)
		{
			// The wait comes before the flash, so a storm never flashes the moment it starts. With
			// the defaults each gap is between 3 and 10 seconds.
			yield return new WaitForSeconds(Random.Range(_minInterval, _maxInterval));

			Flash(Random.Range(_minIntensity, _maxIntensity));

			SoundProxy.Instance.PlayRandomSound(Sounds.ThunderCrackSounds, 0.6f);
			SoundProxy.Instance.PlayRandomSound(Sounds.ThunderRumbleSounds, 0.5f, Random.Range(0.5f, 2f));
		}
	}

	private IEnumerator FinalFlash(System.Action callback)
	{
		for (int i = 0; i < _lights.Length; i++)
		{
			_lights[i].DOKill();
			_lights[i].intensity = _finalIntensity;
		}

		SoundProxy.Instance.PlayRandomSound(Sounds.ThunderCrackSounds, 1f);

		yield return new WaitForSeconds(_finalFlashTime);

		for (int i = 0; i < _lights.Length; i++)
		{
			_lights[i].DOIntensity(0f, _flashFadeTime);
		}

		// The callback runs as soon as the fade begins, not after it ends.
		if (callback != null)
		{
			callback();
		}
	}

	private void Flash(float intensity)
	{
		for (int i = 0; i < _lights.Length; i++)
		{
			// Killing the previous fade lets a new flash restart at its full intensity even while
			// the last one is still dimming.
			_lights[i].DOKill();
			_lights[i].intensity = intensity;
			_lights[i].DOIntensity(0f, _flashFadeTime).SetEase(Ease.OutQuad);
		}
	}
}
