/*
 * Loops a flock along randomly chosen paths. Each sequence restarts the gull animations, picks a
 * sequence other than the last, snaps to its first waypoint and hides the flock for a delay. It
 * then shows the flock and tweens it along a Catmull-Rom path whose completion starts the next
 * sequence. Play runs the first sequence after 0.5 s instead of DelayBetweenSequences.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class Seagulls : MonoBehaviour
{
    [System.Serializable]
    public class MoveSequence
    {
        public Vector3[] WayPoints;
        public Vector3 StartRotation;
        public float MoveTime;
    }
    
    [SerializeField] private MoveSequence[] Sequences;
    [SerializeField] private float DelayBetweenSequences = 80f;
    [SerializeField] private GameObject _holder;
  
    private DelayAnimation[] _seagulls;
    private int _currentSequence;

    private void Awake()
    {
        _seagulls = GetComponentsInChildren<DelayAnimation>();
        _holder.SetActive(false);
    }

    public void Play()
    {
        StartNewSequence(false);
    }
    
    private void StartNewSequence(bool delay = true)
    {
        for (int i = 0; i < _seagulls.Length; i++)
        {
            _seagulls[i].Play();
        }

        SetRandomSequence();
        transform.localPosition = Sequences[_currentSequence].WayPoints[0];
        transform.localEulerAngles = Sequences[_currentSequence].StartRotation;
        StartCoroutine(DelayNextSequence(delay));
    }

    private IEnumerator DelayNextSequence(bool delay = true)
    {
        _holder.SetActive(false);
        yield return new WaitForSeconds(delay ? DelayBetweenSequences : 0.5f);
        _holder.SetActive(true);
        StartMovement();
    }

    private void StartMovement()
    {
        // Any running tween on this transform is killed so two paths never drive it at once.
        transform.DOKill();
        transform.DOLocalPath(Sequences[_currentSequence].WayPoints, 
            Sequences[_currentSequence].MoveTime, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.Linear).OnComplete(() =>
        {
            StartNewSequence();
        });
    }

    private void SetRandomSequence()
    {
        int oldSequence = _currentSequence;
        _currentSequence = Random.Range(0, Sequences.Length);
        // This avoids a repeat: with 3 sequences, an old index of 2 and a pick of 2, the index
        // becomes 3 and wraps to 0. With one sequence it stays 0.
        if (_currentSequence == oldSequence)
        {
            _currentSequence++;
            if (_currentSequence >= Sequences.Length)
            {
                _currentSequence = 0;
            }
        }
    }
}
