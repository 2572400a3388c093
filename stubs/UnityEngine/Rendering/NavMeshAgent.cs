// Stand-in for UnityEngine.NavMeshAgent (Unity engine): no navigation mesh; an agent given a
// destination walks straight toward it at `speed` (scaled game time) each frame and stops within
// stoppingDistance. Paths are found at once, so none is ever pending.
namespace UnityEngine
{
	public class NavMeshAgent : Behaviour
	{
		private Vector3 _destination;

		public float speed { get; set; } = 3.5f;
		public float stoppingDistance { get; set; }
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }

		public bool pathPending
		{
			get { return false; }
		}

		// Like the engine, a disabled or inactive agent takes no destination.
		public Vector3 destination
		{
			get { return _destination; }
			set
			{
				if (!enabled || !gameObject.activeInHierarchy)
				{
					return;
				}
				_destination = value;
				hasPath = true;
			}
		}

		public float remainingDistance
		{
			get { return hasPath ? Distance() : 0f; }
		}

		private float Distance()
		{
			return (float)System.Math.Sqrt((_destination - transform.position).sqrMagnitude);
		}

		protected internal override void EngineDisable()
		{
			hasPath = false;
			velocity = Vector3.zero;
		}

		protected internal override void EngineFrame()
		{
			if (!hasPath)
			{
				return;
			}
			float distance = Distance();
			float step = speed * Time.deltaTime;
			if (distance > stoppingDistance && step > 0f)
			{
				Vector3 direction = (_destination - transform.position) * (1f / distance);
				transform.position = step >= distance ? _destination : transform.position + direction * step;
				velocity = direction * speed;
				distance = System.Math.Max(0f, distance - step);
			}
			if (distance <= stoppingDistance)
			{
				hasPath = false;
				velocity = Vector3.zero;
			}
		}
	}
}
