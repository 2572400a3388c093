using UnityEngine;
using DG.Tweening;

/// <summary>
/// The highlight sound on this object. Stop silences it at once, e.g. when quitting to the title.
/// </summary>
public class Highlight : MonoBehaviour
{
	[SerializeField]
	private AudioSource _audioSource;

	private void Awake()
	{
		if (_audioSource == null)
		{
			_audioSource = GetComponent<AudioSource>();
		}
	}

	public void Stop()
	{
		if (_audioSource == null)
		{
			return;
		}

		// Kills any fade first so it cannot bring the volume back after the stop.
		_audioSource.DOKill();
		if (_audioSource.isPlaying)
		{
			_audioSource.Stop();
		}
	}
}
