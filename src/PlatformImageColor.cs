/*
 * On Awake, and only when the platform field is PC, tints this object's Image with the serialized
 * color.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformImageColor : MonoBehaviour
{
	private enum Platform
	{
		PC = 0,
		PS4 = 1,
		IOS = 2,
		IPhoneOnly = 3,
		IPadOnly = 4
	};

	[SerializeField]
	Platform _platform;
	[SerializeField]
	Color _color;

	void Awake()
	{
		if (_platform == Platform.PC)
		{
			ApplyColor();
		}
	}

	void ApplyColor()
	{
		Image img = GetComponent<Image>();
		if (img != null)
		{
			img.color = _color;
		}
	}
}
