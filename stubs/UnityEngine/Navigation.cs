// Stand-in for the Unity engine, not the engine itself: a navigation agent that walks straight to its
// destination over open ground, with no navigation mesh.
namespace UnityEngine
{
	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	/// <summary>Paths are straight lines on the ground; setting destination computes the path at once.</summary>
	public class NavMeshAgent : Behaviour
	{
		Vector3 target;

		public float speed = 3.5f;
		public float stoppingDistance;
		public bool updateRotation = true;
		public bool pathPending => false;
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		public float remainingDistance => hasPath ? Flat(target - transform.position).magnitude : 0;

		public Vector3 destination
		{
			get => target;
			set
			{
				if (!enabled)
					return;
				target = value;
				hasPath = Flat(target - transform.position).magnitude > stoppingDistance;
				if (!hasPath)
					velocity = Vector3.zero;
			}
		}

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			path.corners = new[] { transform.position, targetPosition };
			return true;
		}

		internal override void Step()
		{
			if (!enabled || !hasPath)
				return;
			var to = Flat(target - transform.position);
			float step = speed * Time.deltaTime;
			var move = to.magnitude <= step ? to : to.normalized * step;
			transform.position += move;
			velocity = move / Time.deltaTime;
			if (updateRotation)
				transform.rotation = Quaternion.LookRotation(move);
			if (Flat(target - transform.position).magnitude <= stoppingDistance)
			{
				hasPath = false;
				velocity = Vector3.zero;
			}
		}

		static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);
	}
}
