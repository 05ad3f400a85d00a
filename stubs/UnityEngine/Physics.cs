// Stand-in for Unity physics: colliders and rigidbodies keep their values, queries answer from world bounds,
// a fixed step moves bodies by their velocity, and EngineHost.Contact sends the contact messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
		{
			if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
			else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
		}

		internal static bool Ignored(Collider a, Collider b) { return a != null && b != null && ignored.Contains((a, b)); }

		// Enabled colliders of active scene objects whose layer is in the mask.
		static IEnumerable<Collider> Live(int mask)
		{
			foreach (GameObject go in EngineHost.SceneObjects)
				if (go != null && go.activeInHierarchy && (mask & (1 << go.layer)) != 0)
					foreach (Collider c in go.GetComponents<Collider>())
						if (c.enabled) yield return c;
		}

		public static bool Raycast(Ray r, out RaycastHit h, float m = Mathf.Infinity, int mask = ~4)
		{
			h = new RaycastHit();
			float best = m;
			foreach (Collider c in Live(mask))
			{
				float d;
				Vector3 n;
				if (c.bounds.Enter(r, out d, out n) && d <= best)
				{
					best = d;
					h = new RaycastHit { collider = c, distance = d, point = r.origin + r.direction * d, normal = n };
				}
			}
			return h.collider != null;
		}

		public static bool Raycast(Vector3 o, Vector3 d, out RaycastHit h, float m = Mathf.Infinity, int mask = ~4)
		{
			return Raycast(new Ray(o, d), out h, m, mask);
		}

		public static Collider[] OverlapSphere(Vector3 p, float r, int mask = -1)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Live(mask))
				if (c.bounds.SqrDistance(p) <= r * r) found.Add(c);
			return found.ToArray();
		}

		// One fixed step: bodies that are not kinematic fall (if useGravity), slow by drag and move by their velocity.
		internal static void Simulate(float dt)
		{
			foreach (GameObject go in EngineHost.SceneObjects)
				if (go != null && go.activeInHierarchy)
					foreach (Rigidbody b in go.GetComponents<Rigidbody>())
						if (!b.isKinematic)
						{
							if (b.useGravity) b.velocity += gravity * dt;
							if (b.drag > 0f) b.velocity *= Mathf.Clamp01(1f - b.drag * dt);
							b.transform.position += b.Frozen(b.velocity) * dt;
						}
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }

		// The rigidbody on this object or the nearest parent.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody b = t.GetComponent<Rigidbody>();
					if (b != null) return b;
				}
				return null;
			}
		}

		// World axis-aligned box; a plain collider counts as a unit box around its transform.
		public virtual Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, Vector3.one); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds { get { return Bounds.Around(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
				return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
			}
		}
	}

	public class WheelCollider : Collider { }

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public RigidbodyConstraints constraints { get; set; }

		internal Vector3 Frozen(Vector3 v)
		{
			RigidbodyConstraints c = constraints;
			return new Vector3((c & RigidbodyConstraints.FreezePositionX) != 0 ? 0f : v.x, (c & RigidbodyConstraints.FreezePositionY) != 0 ? 0f : v.y,
				(c & RigidbodyConstraints.FreezePositionZ) != 0 ? 0f : v.z);
		}

		// The velocity change a force of this mode gives in one fixed step (the body's mass doubles as its inertia for torque).
		Vector3 Change(Vector3 f, ForceMode mode)
		{
			float m = mass > 0f ? mass : 1f;
			switch (mode)
			{
				case ForceMode.Force: return f / m * Time.fixedDeltaTime;
				case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
				case ForceMode.Impulse: return f / m;
				default: return f;
			}
		}

		public void AddForce(Vector3 f, ForceMode m = ForceMode.Force) { velocity += Change(f, m); }

		public void AddTorque(float x, float y, float z, ForceMode m = ForceMode.Force) { angularVelocity += Change(new Vector3(x, y, z), m); }

		public void AddForceAtPosition(Vector3 f, Vector3 p, ForceMode m = ForceMode.Force)
		{
			AddForce(f, m);
			angularVelocity += Change(Vector3.Cross(p - transform.position, f), m);
		}

		// Pushes away from p (lowered by upwardsModifier), full at the centre and fading to nothing at radius r.
		public void AddExplosionForce(float f, Vector3 p, float r, float upwardsModifier = 0f, ForceMode m = ForceMode.Force)
		{
			Vector3 d = transform.position - (p - Vector3.up * upwardsModifier);
			float dist = (transform.position - p).magnitude;
			if (r > 0f && dist > r) return;
			AddForce((d.sqrMagnitude > 1e-10f ? d.normalized : Vector3.up) * (f * (r > 0f ? 1f - dist / r : 1f)), m);
		}
	}

	public class Collision
	{
		internal Collision(Collider other) { collider = other; }

		public Collider collider { get; private set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null; } }
	}

	public static partial class EngineHost
	{
		// A contact the player reports between a and b (entering, or leaving when exit): OnTrigger* when either
		// collider is a trigger, else OnCollision*, to each side's object and its rigidbody's object, about the other side.
		// Nothing is sent when a collider is disabled or inactive, or the pair ignores each other.
		public static void Contact(GameObject a, GameObject b, bool exit = false)
		{
			Collider ca = ColliderOf(a), cb = ColliderOf(b);
			if (!Live(a, ca) || !Live(b, cb) || Physics.Ignored(ca, cb)) return;
			if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger))
			{
				string msg = exit ? "OnTriggerExit" : "OnTriggerEnter";
				Send(a, ca, msg, cb);
				Send(b, cb, msg, ca);
			}
			else
			{
				string msg = exit ? "OnCollisionExit" : "OnCollisionEnter";
				Send(a, ca, msg, new Collision(cb));
				Send(b, cb, msg, new Collision(ca));
			}
		}

		static Collider ColliderOf(GameObject g) { return g.GetComponent<Collider>() ?? g.GetComponentInChildren<Collider>(); }

		static bool Live(GameObject g, Collider c) { return g != null && g.activeInHierarchy && (c == null || (c.enabled && c.gameObject.activeInHierarchy)); }

		static void Send(GameObject g, Collider c, string msg, object arg)
		{
			GameObject own = c != null ? c.gameObject : g;
			own.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody b = c != null ? c.attachedRigidbody : null;
			if (b != null && b.gameObject != own) b.gameObject.SendMessage(msg, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
