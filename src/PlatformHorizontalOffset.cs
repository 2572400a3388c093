/*
 * When the platform field is PC, pins the object horizontally to the left or right edge of the
 * given canvas plus an offset, keeping its y and z.
 */
using UnityEngine;

public class PlatformHorizontalOffset : MonoBehaviour
{
	private enum Platform
	{
		PC,
		PS4,
		IOS,
		IPhone,
		IPhoneX
	}

	[SerializeField]
	private Platform _platform = Platform.PC;

	[SerializeField]
	private float _offset = 0;

	[SerializeField]
	private bool _right = false;

	[SerializeField]
	private Canvas _canvas = null;

	private void Awake()
	{
		if (_platform == Platform.PC)
		{
			ApplyTransformations();
		}
	}

	private void ApplyTransformations()
	{
		RectTransform canvasRect = _canvas.GetComponent<RectTransform>();

		if (canvasRect != null)
		{
			// x is half the canvas width with a sign set by _right, plus _offset. For example,
			// with a width of 1920, _right false and _offset 40, x = -960 + 40 = -920.
			transform.localPosition = new Vector3( ( _right ? 1 : -1) * ( canvasRect.sizeDelta.x * 0.5f) + _offset, transform.localPosition.y, transform.localPosition.z);
		}
	}
}
