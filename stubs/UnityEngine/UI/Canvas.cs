// Stand-in for UnityEngine.Canvas, UnityEngine.CanvasGroup, UnityEngine.UI.CanvasScaler and UnityEngine.UI.CanvasUpdate (Unity UI).
// Plain stored values. Text layout is computed whenever it is read, so canvases are never stale
// and ForceUpdateCanvases has nothing left to do.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;

		public static void ForceUpdateCanvases()
		{
		}
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.UI
{
	public class CanvasScaler : Behaviour
	{
		public Vector2 referenceResolution = new Vector2(800, 600);
	}

	public enum CanvasUpdate
	{
		Prelayout,
		Layout,
		PostLayout,
		PreRender,
		LatePreRender
	}
}
