/*
 * Walks the animal with a NavMeshAgent. After Enter it loops through _destinations and idles a
 * random 5 to 30 seconds at each one. WalkToCar, MoveToBeforeCarDestination and WalkAway take over
 * from that loop. Update detects arrival and fires the matching Animator trigger, while StartWalk
 * resets the wait and sets _walking 0.2 s later.
 */
using DG.Tweening;
using UnityEngine;

public class Badger : MonoBehaviour
{
    private const float MIN_WAIT_TIME = 5f;
    private const float MAX_WAIT_TIME = 30f;
    [SerializeField] private Vector3[] _destinations;
    [SerializeField] private Vector3 _carDestination;
    [SerializeField] private Vector3 _endDestination;
    
    private Animator _animator;
    private NavMeshAgent _agent;
    private bool _enabled;
    private bool _walking;
    private int _currentIndex = -1;
    private float _waitTime;
    private float _timeAtDest;
    private bool _curious;
    private bool _end;
    private bool _waitingBeforeCar;

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        _agent = GetComponent<NavMeshAgent>();
        // The agent stays off until Enter, so it cannot move before the scene starts the walk.
        _agent.enabled = false;
    }

    private void Update()
    {
        if (!_enabled)
        {
            return;
        }
        
        if (!_walking)
        {
            // While curious or waiting before the car the idle timer is frozen, so the badger
            // stays put until another public call moves it.
            if (!_curious && !_waitingBeforeCar)
            {
                _timeAtDest += Time.deltaTime;
                if (_timeAtDest >= _waitTime)
                {
                    UpdateDestination();
                }
            }
        }
        else
        {
            if (!_agent.pathPending && _agent.remainingDistance <= _agent.stoppingDistance)
            {
                // Arrival needs a computed path, a remaining distance within the stopping
                // distance, and either no path left or zero velocity.
                if (!_agent.hasPath || _agent.velocity.sqrMagnitude == 0f)
                {
                    if (_end)
                    {
                        _enabled = false;
                        gameObject.SetActive(false);
                    }

                    _walking = false;
                    _animator.SetTrigger(_curious ? "Curious" : "StopWalk");
                }
            }
        }
    }

    public void Enter()
    {
        _enabled = true;
        _agent.enabled = true;
        UpdateDestination();
    }

    public void WalkToCar()
    {
        _curious = true;
        StartWalk();
        _agent.destination = _carDestination;
    }

    public void WalkAway()
    {
        _curious = false;
        _end = true;
        StartWalk();
        _agent.destination = _endDestination;
    }

    private void SetWalkingToTrue()
    {
        _walking = true;
    }

    private void UpdateDestination()
    {
        StartWalk();
        // The index advances with wraparound; with three destinations it goes -1, 0, 1, 2, 0.
        int nextIndex = _currentIndex + 1;
        if (nextIndex > _destinations.Length - 1)
        {
            nextIndex = 0;
        }

        _currentIndex = nextIndex;
        _agent.destination = _destinations[_currentIndex];
    }

    public void MoveToBeforeCarDestination()
    {
        _waitingBeforeCar = true;
        StartWalk();
        // This jumps to the second destination whatever the loop position; _waitingBeforeCar then
        // keeps the badger there after it arrives.
        _currentIndex = 1;
        _agent.destination = _destinations[_currentIndex];
    }
    
    private void StartWalk()
    {
        _timeAtDest = 0f;
        _waitTime = Random.Range(MIN_WAIT_TIME, MAX_WAIT_TIME);
        // The delay keeps Update's arrival check from running in the first 0.2 s after a new
        // destination. Meanwhile the idle timer restarts from zero against a wait of at least 5 s,
        // so it cannot re-trigger.
        Invoke("SetWalkingToTrue", 0.2f);
        _animator.SetTrigger("StartWalk");
    }
}
