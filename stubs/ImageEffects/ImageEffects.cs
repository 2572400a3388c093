// Stand-in for Unity's Standard Assets camera image effects: ImageEffects.VignetteAndChromaticAberration
// and CinematicEffects.Bloom and AntiAliasing. Nothing is rendered; each is a component that keeps
// the values the game sets (defaults as in the Standard Assets), so they can be read back.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float intensity = 0.036f;
	}
}

namespace UnityStandardAssets.CinematicEffects
{
	public class Bloom : MonoBehaviour
	{
		// A struct held in a field, as in the Standard Assets, so settings.intensity = x writes through.
		public Settings settings = new Settings { threshold = 0.9f, radius = 2f, intensity = 0.8f };

		public struct Settings
		{
			public float threshold;
			public float radius;
			public float intensity;
		}
	}

	public class AntiAliasing : MonoBehaviour
	{
	}
}
