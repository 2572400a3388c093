// Stand-in for UnityEngine.Camera (Unity engine): nothing is rendered; screen and world points map
// one to one (screen pixel x, y are world x, y; z is kept), the same both ways.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return new Vector3(position.x, position.y, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return new Vector3(position.x, position.y, position.z);
		}
	}
}
