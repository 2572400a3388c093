using UnityEngine;

/// <summary>
/// Holds a group of particle systems, such as falling leaves, that play together.
/// </summary>
public class ParticleHolder : MonoBehaviour
{
	private ParticleSystem[] _particles;

	private void Awake()
	{
		_particles = GetComponentsInChildren<ParticleSystem>(true);
	}

	public void Play()
	{
		Debug.Log("ParticleHolder " + name + ": play");

		for (int i = 0; i < _particles.Length; i++)
		{
			_particles[i].Play();
		}
	}
}
