using UnityEngine;

/// <summary>
/// Starts and stops every particle system on this object and its children together.
/// </summary>
public class ParticleTrigger : MonoBehaviour
{
	private ParticleSystem[] _particles;

	private void Awake()
	{
		_particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void Play()
	{
		Debug.Log("ParticleTrigger " + name + ": play");

		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].Play();
		}
	}

	public void Stop()
	{
		Debug.Log("ParticleTrigger " + name + ": stop");

		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].Stop();
		}
	}
}
