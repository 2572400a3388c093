/*
 * Gathers the child AudioSources at Awake. Restart stops and replays each one, so all stems start
 * again from the beginning together.
 */
using UnityEngine;

public class StemsHolder : MonoBehaviour
{
    private AudioSource[] _audioSources;

    private void Awake()
    {
        _audioSources = GetComponentsInChildren<AudioSource>();
    }
    
    public void Restart()
    {
        for (int i = 0; i < _audioSources.Length; i++)
        {
            _audioSources[i].Stop();
            _audioSources[i].Play();
        }
    }
}
