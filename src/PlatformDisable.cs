/*
 * Deactivates its own GameObject at Awake when the serialized platform is PC; any other value
 * leaves it active.
 */
using UnityEngine;

public class PlatformDisable : MonoBehaviour
{
	private enum Platform {
		PC,
		PS4,
		IOS,
		IPhoneOnly
	}

	[SerializeField]
	private Platform _platform = Platform.PC;

	void Awake()
	{
		if (_platform == Platform.PC)
		{
			gameObject.SetActive(false);
		}
	}
}
