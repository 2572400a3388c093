/*
 * Sweeps an AudioSource's stereo pan back and forth between _leftMax and _rightMax, starting from
 * its current pan, with each leg taking _fadeTime. DOTween animates a private field, and Update
 * copies that field to the source every frame.
 */
using DG.Tweening;
using UnityEngine;

public class StereoPanWave : MonoBehaviour
{
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private float _fadeTime = 5f;
    [SerializeField] private float _rightMax = 0.8f;
    [SerializeField] private float _leftMax = 0.2f;
    private float _stereoPan;
    private bool _doPan;

    private void Start()
    {
        if (_audioSource != null)
        {
            _stereoPan = _audioSource.panStereo;
            // Panning starts only when a source is assigned, so Update never writes to a missing
            // source.
            _doPan = true;
            PanRight();
        }
    }

    private void Update()
    {
        if (_doPan)
        {
            _audioSource.panStereo = _stereoPan;
        }
    }

    private void PanRight()
    {
        // Each leg chains the other on completion, so the ping-pong runs until OnDestroy kills it.
        DOTween.To(() => _stereoPan, x => _stereoPan = x, _rightMax, _fadeTime).SetTarget(this).OnComplete(PanLeft);
    }

    private void PanLeft()
    {
        DOTween.To(() => _stereoPan, x => _stereoPan = x, _leftMax, _fadeTime).SetTarget(this).OnComplete(PanRight);
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
