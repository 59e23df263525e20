// Stand-in for the Unity engine: simple physics on collider bounds (colliders, rigidbodies, raycasts, trigger and collision messages), for running the game's scripts without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Collider : Component
	{
		bool enabledValue = true;
		public bool isTrigger;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public Rigidbody attachedRigidbody
		{
			get
			{
				for(Transform t = transform; t != null; t = t.parent)
					if(t.gameObject.rigidbody != null)
						return t.gameObject.rigidbody;
				return null;
			}
		}
		/// <summary>World-space axis-aligned bounds.</summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public virtual bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			float d;
			// As in Unity, a ray does not detect a collider its origin is inside of.
			if(bounds.Contains(ray.origin) || !bounds.IntersectRay(ray, out d) || d > distance)
				return false;
			// The normal given here is the reverse of the ray direction, not the surface normal at
			// the hit point that Unity reports.
			hit = new RaycastHit(this, ray.GetPoint(d), d, -ray.direction);
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		/// <summary>
		/// Raycasts use this world-space axis-aligned box through the base Collider.Raycast, so a
		/// rotated box is hit over a larger region than in Unity, which tests the oriented box
		/// itself.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				Matrix4x4 m = transform.localToWorldMatrix;
				Bounds b = new Bounds(m.MultiplyPoint3x4(center), Vector3.zero);
				for(int i = 0; i < 8; i++)
					b.Encapsulate(m.MultiplyPoint3x4(center + Vector3.Scale(size / 2, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
				return b;
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float worldRadius
		{
			get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.one * worldRadius * 2); } }
		public override bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit();
			Vector3 c = transform.TransformPoint(center), oc = ray.origin - c;
			float r = worldRadius, b = Vector3.Dot(oc, ray.direction), q = oc.sqrMagnitude - r * r, disc = b * b - q;
			if(disc < 0)
				return false;
			float d = -b - Mathf.Sqrt(disc);
			if(d < 0 || d > distance)
				return false;
			Vector3 p = ray.GetPoint(d);
			hit = new RaycastHit(this, p, d, (p - c).normalized);
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		public bool freezeRotation;

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		/// <summary>
		/// Torque goes through the same mass-based rule as force here, with no inertia tensor,
		/// whereas Unity scales torque by the body's inertia tensor.
		/// </summary>
		public void AddTorque(Vector3 torque, ForceMode mode) { if(!freezeRotation) angularVelocity += Change(torque, mode); }

		Vector3 Change(Vector3 v, ForceMode mode)
		{
			if(isKinematic)
				return Vector3.zero;
			switch(mode)
			{
				case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
				case ForceMode.Impulse: return v / mass;
				default: return v;
			}
		}

		internal void Integrate(float dt)
		{
			if(isKinematic)
				return;
			if(useGravity)
				velocity += Physics.gravity * dt;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
			transform.position += velocity * dt;
			if(!freezeRotation && angularVelocity.sqrMagnitude > 1e-12f)
				transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public struct RaycastHit
	{
		Collider hitCollider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		internal RaycastHit(Collider collider, Vector3 point, float distance, Vector3 normal)
		{
			hitCollider = collider;
			this.point = point;
			this.distance = distance;
			this.normal = normal;
		}
		public Collider collider { get { return hitCollider; } }
	}

	public class Collision
	{
		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			collider = other;
			this.relativeVelocity = relativeVelocity;
		}
		public Collider collider { get; private set; }
		public Vector3 relativeVelocity { get; private set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static Collider[] Colliders()
		{
			return Engine.Live<Collider>().Where(c => c.enabled).ToArray();
		}

		public static bool Raycast(Ray ray, out RaycastHit hit) { return Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance) { return Raycast(ray, out hit, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			RaycastHit[] hits = RaycastAll(ray, distance, layerMask);
			hit = hits.Length > 0 ? hits[0] : new RaycastHit();
			return hits.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) { return Raycast(new Ray(origin, direction), out hit, distance); }

		/// <summary>Every collider the ray meets, nearest first.</summary>
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach(Collider c in Colliders())
			{
				RaycastHit hit;
				if((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, distance))
					hits.Add(hit);
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		/// <summary>One physics step: rigidbodies move, overlapping bounds send trigger and collision messages.</summary>
		internal static void Simulate(float dt)
		{
			foreach(Rigidbody body in Engine.Live<Rigidbody>())
				body.Integrate(dt);
			Collider[] all = Colliders();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for(int i = 0; i < all.Length; i++)
				for(int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
					// Contact is tested on world-space axis-aligned bounds here, so spheres and
					// rotated boxes touch over a larger region than in Unity, which tests their
					// actual shapes.
					if(ra == null && rb == null || (ra != null && ra == rb) || !a.bounds.Intersects(b.bounds))
						continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					bool entered = !touching.Contains(pair);
					// Triggers get Enter and Stay messages here but never OnTriggerExit when a
					// pair separates, unlike Unity.
					if(a.isTrigger || b.isTrigger)
					{
						string message = entered ? "OnTriggerEnter" : "OnTriggerStay";
						Tell(a, message, b);
						Tell(b, message, a);
					}
					else if(entered && (ra != null && !ra.isKinematic || rb != null && !rb.isKinematic))
					{
						Vector3 relative = (ra == null ? Vector3.zero : ra.velocity) - (rb == null ? Vector3.zero : rb.velocity);
						Separate(a, b, ra, rb);
						Tell(a, "OnCollisionEnter", new Collision(b, relative));
						Tell(b, "OnCollisionEnter", new Collision(a, -relative));
					}
				}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Tell(Collider c, string message, object argument)
		{
			if(c.destroyed || !c.gameObject.activeInHierarchy)
				return;
			Engine.SendToObject(c.gameObject, message, argument);
			Rigidbody body = c.attachedRigidbody;
			if(body != null && body.gameObject != c.gameObject)
				Engine.SendToObject(body.gameObject, message, argument);
		}

		/// <summary>Pushes a moving body out of the other collider along the axis of least overlap and stops it on that axis.</summary>
		static void Separate(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
		{
			bool aMoves = ra != null && !ra.isKinematic;
			Rigidbody mover = aMoves ? ra : rb;
			Bounds m = (aMoves ? a : b).bounds, o = (aMoves ? b : a).bounds;
			int axis = 0;
			float best = float.MaxValue, push = 0;
			for(int i = 0; i < 3; i++)
			{
				float left = m.max[i] - o.min[i], right = o.max[i] - m.min[i];
				float depth = Math.Min(left, right);
				if(depth < best)
				{
					best = depth;
					axis = i;
					push = left < right ? -left : right;
				}
			}
			Vector3 shift = Vector3.zero, v = mover.velocity;
			shift[axis] = push;
			v[axis] = 0;
			mover.transform.position += shift;
			mover.velocity = v;
		}
	}
}
