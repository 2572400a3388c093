/*
 * Waits until the end of the first frame, then, only when the platform field is PC, sets the
 * RectTransform's sizeDelta to the serialized size, which defaults to 100 by 100.
 */
using UnityEngine;
using System.Collections;

public class PlatformRectTransformScaler : MonoBehaviour
{
	private enum Platform
	{
		PC = 0,
		PS4 = 1,
		IOS = 2,
		IPhoneOnly = 3,
	};
	
	[SerializeField]
	Platform _platform;
	
	[SerializeField]
	Vector2 _sizeDelta = new Vector2( 100f, 100f );
	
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
		RectTransform r = GetComponent<RectTransform>();
		if ( r != null )
		{
			r.sizeDelta = _sizeDelta;
		}
	}
}
