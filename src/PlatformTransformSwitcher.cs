/*
 * After the first frame ends, and only when the platform field is PC, overwrites this object's
 * local transform with the serialized values.
 */
using UnityEngine;
using System.Collections;

public class PlatformTransformSwitcher : MonoBehaviour
{
	private enum Platform
	{
		PC,
		PS4,
		IOS,
		IPhoneOnly,
		IPadOnly
	};

	[SerializeField]
	Platform _platform;
	[SerializeField]
	bool _justHeight;
	[SerializeField]
	bool _justScale;
	[SerializeField]
	Vector3 _position = Vector3.zero;
	[SerializeField]
	Vector3 _rotation = Vector3.zero;
	[SerializeField]
	Vector3 _scale = Vector3.one;
	
	IEnumerator Start()
	{
		yield return new WaitForEndOfFrame();
		
		if ( _platform == Platform.PC )
		{
			ApplyTransformations();
		}
	}
	
	void ApplyTransformations()
	{
		// _justHeight wins over _justScale: only the y position changes, keeping x and z; with
		// neither flag set, position, rotation in Euler degrees and scale are all replaced.
		if ( _justHeight )
		{
			transform.localPosition = new Vector3( transform.localPosition.x, _position.y, transform.localPosition.z );
		}
		else if ( _justScale )
		{
			transform.localScale = _scale;
		}
		else
		{
			transform.localPosition = _position;
			transform.localEulerAngles = _rotation;
			transform.localScale = _scale;
		}
	}
}
