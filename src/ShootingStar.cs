/*
 * While shooting, plays a random child particle system after each random wait. _shooting holds the
 * coroutine, so starting twice runs only one loop and stopping ends it.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// While shooting, fires one of its shooting star particle systems at random intervals.
/// </summary>
public class ShootingStar : MonoBehaviour
{
	[SerializeField] private float _minInterval = 4f;
	[SerializeField] private float _maxInterval = 12f;

	private ParticleSystem[] _stars;

	private Coroutine _shooting;

	private void Awake()
	{
		_stars = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void StartShooting()
	{
		if (_shooting != null)
		{
			return;
		}

		Debug.Log("ShootingStar: started");
		_shooting = StartCoroutine(Shoot());
	}

	public void StopShooting()
	{
		if (_shooting == null)
		{
			return;
		}

		Debug.Log("ShootingStar: stopped");
		StopCoroutine(_shooting);
		_shooting = null;
	}

	private IEnumerator Shoot()
	{
		while (true)
		{
			yield return new WaitForSeconds(Random.Range(_minInterval, _maxInterval));

			if (_stars.Length > 0)
			{
				// With int bounds, Random.Range excludes the upper bound, so the index is always
				// valid. For example, with 3 systems it picks 0, 1 or 2.
				_stars[Random.Range(0, _stars.Length)].Play();
			}
		}
	}
}
