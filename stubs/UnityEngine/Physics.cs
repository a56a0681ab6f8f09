// Stand-in for the Unity engine, not the engine itself: colliders as axis-aligned boxes, rays and
// spheres against them, a character controller on a ground plane at y = 0, and plain rigid bodies.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

		public static void IgnoreLayerCollision(int layer1, int layer2)
		{
			ignoredLayers.Add((layer1, layer2));
			ignoredLayers.Add((layer2, layer1));
		}

		internal static bool Collide(Collider a, Collider b) => !ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer));

		/// <summary>The enabled colliders of active objects.</summary>
		internal static IEnumerable<Collider> Colliders() =>
			Engine.Active().SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

		/// <summary>The nearest hit within maxDistance; colliders that the ray starts inside are not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			var dir = direction.normalized;
			if (dir == Vector3.zero)
				return false;
			foreach (var c in Colliders())
			{
				var (min, max) = c.Bounds();
				float near = 0, far = float.PositiveInfinity;
				int axis = -1;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (dir[i] == 0)
					{
						if (origin[i] < min[i] || origin[i] > max[i])
							far = -1;
						continue;
					}
					float t1 = (min[i] - origin[i]) / dir[i], t2 = (max[i] - origin[i]) / dir[i];
					if (System.Math.Min(t1, t2) > near)
					{
						near = System.Math.Min(t1, t2);
						axis = i;
					}
					far = System.Math.Min(far, System.Math.Max(t1, t2));
				}
				if (axis < 0 || near > far || near > maxDistance || (hitInfo.collider != null && near >= hitInfo.distance))
					continue;
				float n = dir[axis] > 0 ? -1 : 1;
				hitInfo = new RaycastHit
				{
					point = origin + dir * near,
					normal = axis == 0 ? new Vector3(n, 0, 0) : axis == 1 ? new Vector3(0, n, 0) : new Vector3(0, 0, n),
					distance = near,
					collider = c
				};
			}
			return hitInfo.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c =>
		{
			var (min, max) = c.Bounds();
			var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
			return (closest - position).sqrMagnitude <= radius * radius;
		}).ToArray();
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public class Collision
	{
		internal Collision(Collider other) => collider = other;

		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
		public Transform transform => collider.transform;
	}

	/// <summary>A box given by center and size in the object's space; it counts as the box around it in world space.</summary>
	public class Collider : Component
	{
		public bool enabled = true;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal (Vector3 min, Vector3 max) Bounds()
		{
			Vector3 min = Vector3.one * float.PositiveInfinity, max = -min;
			for (int i = 0; i < 8; i++)
			{
				var corner = transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1)));
				min = new Vector3(System.Math.Min(min.x, corner.x), System.Math.Min(min.y, corner.y), System.Math.Min(min.z, corner.z));
				max = new Vector3(System.Math.Max(max.x, corner.x), System.Math.Max(max.y, corner.y), System.Math.Max(max.z, corner.z));
			}
			return (min, max);
		}

		/// <summary>Lifts the object out of the ground plane; true when it stands on it.</summary>
		internal bool Land()
		{
			float bottom = Bounds().min.y;
			if (bottom <= 0)
				transform.position += new Vector3(0, -bottom, 0);
			return bottom <= 0;
		}

		internal bool Overlaps(Collider other)
		{
			var (a, b) = Bounds();
			var (c, d) = other.Bounds();
			return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
		}
	}

	public class BoxCollider : Collider { }

	/// <summary>Two units tall and one wide, standing on its object's position; it does not stop at other colliders.</summary>
	public class CharacterController : Collider
	{
		readonly HashSet<Collider> touching = new HashSet<Collider>();

		public CharacterController()
		{
			center = new Vector3(0, 1, 0);
			size = new Vector3(1, 2, 1);
		}

		public bool isGrounded { get; private set; }

		/// <summary>Moves, lands on the ground plane, and tells both sides of each collider it first touches.</summary>
		public void Move(Vector3 motion)
		{
			transform.position += motion;
			isGrounded = Land();
			var now = Physics.Colliders().Where(c => c != this && Physics.Collide(this, c) && Overlaps(c)).ToList();
			touching.RemoveWhere(c => !now.Contains(c));
			foreach (var other in now.Where(touching.Add))
			{
				foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToList())
					script.Send("OnCollisionEnter", new Collision(other));
				foreach (var script in other.gameObject.components.OfType<MonoBehaviour>().ToList())
					script.Send("OnCollisionEnter", new Collision(this));
			}
		}
	}

	public enum ForceMode { Impulse }

	public enum RigidbodyConstraints { None }

	/// <summary>A body that is not kinematic moves with its velocity and gravity, and stops when its collider meets the ground.</summary>
	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
		public Vector3 velocity;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (!isKinematic)
				velocity += force;
		}

		public void AddRelativeForce(Vector3 force, ForceMode mode) => AddForce(transform.rotation * force, mode);

		internal override void Step()
		{
			if (isKinematic)
				return;
			if (useGravity)
				velocity += Physics.gravity * Time.deltaTime;
			transform.position += velocity * Time.deltaTime;
			var body = GetComponent<Collider>();
			if (body != null && body.Land())
				velocity = Vector3.zero;
		}
	}
}
