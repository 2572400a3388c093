using UnityEngine;

/// <summary>
/// A twist of smoke: its particle systems play for a while, then stop emitting.
/// </summary>
public class SmokeTwist : MonoBehaviour
{
	[SerializeField] private float _duration = 4f;

	private ParticleSystem[] _particles;

	private void Awake()
	{
		_particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void Play()
	{
		Debug.Log("SmokeTwist: play");

		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].Play();
		}

		Invoke("StopSmoke", _duration);
	}

	private void StopSmoke()
	{
		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].Stop();
		}
	}
}
