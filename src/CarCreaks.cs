/*
 * Each Creak call plays one random clip from the Inspector list at a random volume from 0 to 0.85,
 * through the AudioSource on the same GameObject, cached in Awake.
 */
using UnityEngine;

public class CarCreaks : MonoBehaviour
{
    private const float MIN_CREAK_VOLUME = 0.0f;
    private const float MAX_CREAK_VOLUME = 0.85f;
    [SerializeField]
    private AudioClip[] _creaks;

    private AudioSource _source;

    private void Awake ()
    {
	_source = GetComponent <AudioSource> ();
    }

    public void Creak ()
    {
	AudioClip clip = _creaks [Random.Range (0, _creaks.Length)];
	_source.clip = clip;
	_source.volume = Random.Range (MIN_CREAK_VOLUME, MAX_CREAK_VOLUME);
	_source.Play ();
    }
}
