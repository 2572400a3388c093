// Stand-in for UnityEngine.Light and UnityEngine.RenderSettings (Unity engine): no lighting is
// computed; they keep the values the game sets so it can read them back.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public float shadowStrength { get; set; } = 1f;
	}

	public static class RenderSettings
	{
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
	}
}
