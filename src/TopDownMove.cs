/*
 * Cutscene whose length is the clip of the first played Animation. Play raises the sea to
 * _seaAfter and starts every wave, and Stop lowers the sea to _seaBefore and stops and hides the
 * waves.
 */
using UnityEngine;

public class TopDownMove : AbstractCutscene
{
    [SerializeField] private Wave[] _waves;
    [SerializeField] private Transform _sea;
    [SerializeField] private float _seaBefore = -19.3f;
    [SerializeField] private float _seaAfter = -17.1f;

    public override float GetLength()
    {
        return _componentsToPlay[0].clip.length;
    }

    public override void Play()
    {
        base.Play();
        
        // Only y changes; with the defaults the sea rises from -19.3 to -17.1.
        _sea.localPosition = new Vector3(_sea.localPosition.x, _seaAfter, _sea.localPosition.z);
        
        for (int i = 0; i < _waves.Length; i++)
        {
            _waves[i].gameObject.SetActive(true);
            _waves[i].StartMove();
        }
    }

    public override void Stop()
    {
        base.Stop();
        
        _sea.localPosition = new Vector3(_sea.localPosition.x, _seaBefore, _sea.localPosition.z);
        
        // Each wave is stopped before it is deactivated, mirroring Play, which activates a wave
        // before starting it.
        for (int i = 0; i < _waves.Length; i++)
        {
            _waves[i].StopMove();
            _waves[i].gameObject.SetActive(false);
        }
    }
}
