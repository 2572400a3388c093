// Stand-in for UnityEngine.Collider2D and BoxCollider2D (Unity engine): no physics; the shape's
// values are kept.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
	}
}
