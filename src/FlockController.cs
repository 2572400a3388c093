using UnityEngine;

/// <summary>
/// Moves the flock between random points around its home, unless it has been sent to a
/// destination of its own, where it stays until it begins again.
/// </summary>
public class FlockController : MonoBehaviour
{
	[SerializeField] private float _roamRadius = 5f;
	[SerializeField] private float _speed = 0.5f;
	[SerializeField] private float _arriveDistance = 0.2f;

	private Vector3 _home;

	private Vector3 _destination;

	private bool _overridden;

	private void Awake()
	{
		_home = transform.position;
		PickRoamDestination();
	}

	private void Update()
	{
		transform.position = Vector3.Lerp(transform.position, _destination, Mathf.Clamp(_speed * Time.deltaTime, 0f, 1f));

		if (!_overridden && (_destination - transform.position).sqrMagnitude < _arriveDistance * _arriveDistance)
		{
			PickRoamDestination();
		}
	}

	public void OverrideWithNewDestination(Vector3 destination)
	{
		Debug.Log("FlockController: flying to a new destination");
		_overridden = true;
		_destination = destination;
	}

	public void BeginAgain()
	{
		Debug.Log("FlockController: roaming again");
		_overridden = false;
		PickRoamDestination();
	}

	private void PickRoamDestination()
	{
		_destination = _home + Random.insideUnitSphere * _roamRadius;
	}
}
