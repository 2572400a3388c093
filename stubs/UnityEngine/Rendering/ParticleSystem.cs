// Stand-in for UnityEngine.ParticleSystem (Unity engine): no particles; it keeps whether it is
// playing and its start lifetime.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float startLifetime { get; set; } = 5f;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}
}
