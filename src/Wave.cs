using UnityEngine;

/// <summary>
/// Bobs this wave up and down around where it stood when StartMove was called, until StopMove puts
/// it back there.
/// </summary>
public class Wave : MonoBehaviour
{
	[SerializeField] private float _height = 0.2f;
	[SerializeField] private float _speed = 1f;
	/// <summary>
	/// Phase in seconds, so neighbouring waves can move out of step.
	/// </summary>
	[SerializeField] private float _offset = 0f;

	private Vector3 _startPosition;
	private bool _moving;

	public void StartMove()
	{
		if (_moving)
		{
			return;
		}

		_startPosition = transform.localPosition;
		_moving = true;
	}

	public void StopMove()
	{
		if (!_moving)
		{
			return;
		}

		_moving = false;
		transform.localPosition = _startPosition;
	}

	private void Update()
	{
		if (_moving)
		{
			float y = Mathf.Sin((Time.time + _offset) * _speed) * _height;
			transform.localPosition = _startPosition + new Vector3(0f, y, 0f);
		}
	}
}
