/*
 * Applies the serialized AmplifyColor quality to a sibling AmplifyColorEffect at Awake, only when
 * the platform field is PC; a missing effect leaves everything unchanged.
 */
using UnityEngine;

public class PlatformAmplifyQuality : MonoBehaviour
{
	private enum Platform {
		PC,
		PS4,
		IOS,
		IPhoneOnly
	}

	[SerializeField]
	private Platform _platform = Platform.PC;

	[SerializeField]
	private AmplifyColor.Quality _quality;

	void Awake()
	{
		AmplifyColorEffect amplifyColor = GetComponent<AmplifyColorEffect>();

		if (amplifyColor == null)
		{
			return;
		}

		if (_platform == Platform.PC)
		{
			amplifyColor.QualityLevel = _quality;
		}

	}
}
