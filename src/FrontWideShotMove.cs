/*
 * Cutscene with a configurable fixed length. It starts music on Play and, 15 s in, releases a
 * flock of birds that is destroyed after the longest bird clip.
 */
using UnityEngine;

public class FrontWideShotMove : AbstractCutscene
{
    [SerializeField] private float _length = 60f;
    [SerializeField] private GameObject _birdsParent;
    [SerializeField] private Animation[] _birds;

    public override float GetLength()
    {
        return _length;
    }

    public override void Play()
    {
        base.Play();
        Singleton<SoundProxy>.Instance.PlayMusic("cliff_cutaway", 0.8f, 0f, false, false);
        Invoke("PlayBirds", 15f);
    }

    public override void Stop()
    {
        base.Stop();
    }

    private void PlayBirds()
    {
        _birdsParent.SetActive(true);

        // The longest clip is tracked so every bird finishes; with clips of 4 s and 6 s, the
        // parent is destroyed after 6 s.
        float longestAnim = 0f;
        for (int i = 0; i < _birds.Length; i++)
        {
            if (_birds[i].clip.length > longestAnim)
            {
                longestAnim = _birds[i].clip.length;
            }

            _birds[i].Play();
        }
        
        Invoke("HideBirds", longestAnim);
    }

    private void HideBirds()
    {
        Destroy(_birdsParent);
    }
}
