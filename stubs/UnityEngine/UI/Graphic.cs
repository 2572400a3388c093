// Stand-in for UnityEngine.UI.Graphic and UnityEngine.UI.Image (Unity UI): a UI element that keeps its colour.
// Nothing is drawn; the host's `screen` command reads color to tell what is visible.
namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
	}
}
