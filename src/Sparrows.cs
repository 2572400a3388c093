/*
 * Hides all sparrow paths at start. Play shows and plays each path, then hides them all 0.2 s
 * after the first path's clip length.
 */
using UnityEngine;

public class Sparrows : MonoBehaviour
{
    [SerializeField] private Animation[] _pathAnimations;

    private void Awake()
    {
        ToggleSparrows(false);
    }

    public void Play()
    {
        for (int i = 0; i < _pathAnimations.Length; i++)
        {
            _pathAnimations[i].gameObject.SetActive(true);
            _pathAnimations[i].Play();
        }
        
        // Only element 0's clip sets the timing; a longer clip on another path is cut off when all
        // the paths are hidden.
        Invoke("DisableSparrows", _pathAnimations[0].clip.length + 0.2f);
    }

    private void DisableSparrows()
    {
        ToggleSparrows(false);
    }
    
    private void ToggleSparrows(bool enabled)
    {
        for (int i = 0; i < _pathAnimations.Length; i++)
        {
            _pathAnimations[i].gameObject.SetActive(enabled);
        }
    }
}
