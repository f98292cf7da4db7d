// Stand-in for the Unity engine's physics (UnityEngine): rigidbodies moved by their velocity, box colliders, raycasts, trigger/collision contacts, wheel colliders, navmesh agents.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

	public class Rigidbody : Component
	{
		public float mass = 1, drag = 0, angularDrag = 0.05f;
		public Vector3 velocity, angularVelocity, centerOfMass;
		public bool isKinematic;
		public RigidbodyConstraints constraints;
		internal Vector3 force;

		// Forces are summed and turned into velocity by the next Physics.Step; torque from the lever arm is not modelled.
		public void AddForceAtPosition(Vector3 f, Vector3 position) { force += f; }
		public Vector3 GetPointVelocity(Vector3 point) { return velocity + Vector3.Cross(angularVelocity, point - transform.TransformPoint(centerOfMass)); }

		internal void Integrate(float dt)
		{
			if (isKinematic || constraints == RigidbodyConstraints.FreezeAll) { force = Vector3.zero; return; }
			velocity += force * (dt / mass);
			force = Vector3.zero;
			velocity *= Mathf.Max(0, 1 - drag * dt);
			angularVelocity *= Mathf.Max(0, 1 - angularDrag * dt);
			transform.position += velocity * dt;
			float w = angularVelocity.magnitude;
			if (w > 1e-6f) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
		}
	}

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.6f;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial sharedMaterial;

		// The Rigidbody on this object or the nearest parent holding one.
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody r = t.GetComponent<Rigidbody>();
					if (r != null) return r;
				}
				return null;
			}
		}

		internal bool TakesPart { get { return enabled && gameObject.activeInHierarchy; } }

		// World box: centre, half-size along each axis and the axes; false for colliders that take no part in overlaps.
		internal virtual bool Box(out Vector3 c, out Vector3 h, out Vector3[] axes) { c = h = Vector3.zero; axes = null; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;

		internal override bool Box(out Vector3 c, out Vector3 h, out Vector3[] axes)
		{
			Quaternion q = transform.rotation;
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			h = Vector3.Scale(size * 0.5f, s);
			h = new Vector3(Mathf.Abs(h.x), Mathf.Abs(h.y), Mathf.Abs(h.z));
			axes = new Vector3[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			return true;
		}
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness;
	}

	public struct WheelHit
	{
		public Collider collider;
		public Vector3 point;
		public float force, forwardSlip, sidewaysSlip;
	}

	public class WheelCollider : Collider
	{
		public float radius = 0.5f, mass = 1, motorTorque, brakeTorque;
		public WheelFrictionCurve forwardFriction, sidewaysFriction;
		// Ground contact (isGrounded) and sideways slip (sidewaysSlipValue) are driven by the host; the surface is the nearest solid collider below the wheel, and without one the wheel is airborne.
		bool contact = true;
		public float sidewaysSlipValue;

		public bool isGrounded { get { RaycastHit h; return contact && Ground(out h); } set { contact = value; } }

		// Cast from a radius above the centre, so a wheel sunk slightly into the ground still finds it.
		bool Ground(out RaycastHit h)
		{
			return Physics.Cast(transform.position + Vector3.up * radius, Vector3.down, out h, Mathf.Infinity, Physics.DefaultRaycastLayers, attachedRigidbody);
		}

		public bool GetGroundHit(out WheelHit hit)
		{
			hit = new WheelHit();
			RaycastHit h;
			if (!contact || !Ground(out h)) return false;
			Rigidbody rb = attachedRigidbody;
			hit.collider = h.collider;
			hit.point = h.point;
			hit.sidewaysSlip = sidewaysSlipValue;
			// The body's weight shared by its wheels.
			hit.force = rb != null ? rb.mass * 9.81f / rb.GetComponentsInChildren<WheelCollider>(true).Length : 0;
			return true;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public GameObject gameObject;
		public Collider collider;
		public Rigidbody rigidbody;
		public Transform transform;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(origin, direction, out hitInfo, distance, layerMask, null);
		}

		// A taking-part collider's world box: centre, half-sizes, axes and axis-aligned extents.
		class Shape { public Collider col; public Rigidbody body; public Vector3 c, h, e; public Vector3[] ax; }
		static List<Shape> shapes;
		static float shapesAt;

		// Boxes are taken once per frame (and again after each step moves the bodies), so rays cast in one frame share them.
		static List<Shape> Shapes()
		{
			if (shapes != null && shapesAt == Time.realtimeSinceStartup) return shapes;
			shapes = new List<Shape>();
			shapesAt = Time.realtimeSinceStartup;
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Shape s = new Shape { col = (Collider)o };
				if (!s.col.TakesPart || !s.col.Box(out s.c, out s.h, out s.ax)) continue;
				s.body = s.col.attachedRigidbody;
				for (int k = 0; k < 3; k++)
					s.e += new Vector3(Mathf.Abs(s.ax[k].x), Mathf.Abs(s.ax[k].y), Mathf.Abs(s.ax[k].z)) * (k == 0 ? s.h.x : k == 1 ? s.h.y : s.h.z);
				shapes.Add(s);
			}
			return shapes;
		}

		// Nearest solid box hit by the ray (slab test in the box's own axes); rays starting inside a box do not hit it, triggers are skipped.
		internal static bool Cast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask, Rigidbody ignore)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = distance;
			bool found = false;
			foreach (Shape sh in Shapes())
			{
				Collider col = sh.col;
				if (col.isTrigger || !col.TakesPart || ((1 << col.gameObject.layer) & layerMask) == 0 || (ignore != null && sh.body == ignore)) continue;
				float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
				Vector3 p = sh.c - origin;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float e = Vector3.Dot(sh.ax[i], p), f = Vector3.Dot(sh.ax[i], d), hi = i == 0 ? sh.h.x : i == 1 ? sh.h.y : sh.h.z;
					if (Mathf.Abs(f) < 1e-7f) { miss = Mathf.Abs(e) > hi; continue; }
					float t1 = (e + hi) / f, t2 = (e - hi) / f;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > tmin) tmin = t1;
					if (t2 < tmax) tmax = t2;
					miss = tmin > tmax;
				}
				if (miss || tmin < 0 || tmin > best) continue;
				best = tmin; found = true;
				hitInfo.distance = tmin; hitInfo.point = origin + d * tmin; hitInfo.collider = col;
			}
			return found;
		}

		struct Pair { public Collider a, b; }
		static Dictionary<long, Pair> touching = new Dictionary<long, Pair>();

		// One physics frame (called by EngineHost.Step): integrate the rigidbodies, then report overlaps that began or ended.
		internal static void Step(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) ((Rigidbody)o).Integrate(dt);
			shapes = null;
			// Sweep along x: sorted by left edge, each box meets only those starting before its right edge.
			List<Shape> l = new List<Shape>(Shapes());
			l.Sort((p, q) => (p.c.x - p.e.x).CompareTo(q.c.x - q.e.x));
			HashSet<long> now = new HashSet<long>();
			List<Pair> began = new List<Pair>();
			for (int i = 0; i < l.Count; i++)
				for (int j = i + 1; j < l.Count && l[j].c.x - l[j].e.x <= l[i].c.x + l[i].e.x; j++)
				{
					Shape x = l[i], y = l[j];
					Vector3 d = x.c - y.c, s = x.e + y.e;
					if (Mathf.Abs(d.y) > s.y || Mathf.Abs(d.z) > s.z) continue;
					Collider a = x.col, b = y.col;
					Rigidbody ra = x.body, rb = y.body;
					if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
					// Unity reports contacts only when a rigidbody takes part; solid pairs need a moving one.
					if (a.isTrigger || b.isTrigger) { if (ra == null && rb == null) continue; }
					else if ((ra == null || ra.isKinematic) && (rb == null || rb.isKinematic)) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
					now.Add(key);
					if (!touching.ContainsKey(key)) { Pair p = new Pair { a = a, b = b }; touching[key] = p; began.Add(p); }
				}
			List<Pair> ended = new List<Pair>();
			foreach (KeyValuePair<long, Pair> kv in new List<KeyValuePair<long, Pair>>(touching))
			{
				if (now.Contains(kv.Key)) continue;
				touching.Remove(kv.Key);
				// As in Unity, a collider that was disabled, deactivated or destroyed leaves without a message.
				Pair p = kv.Value;
				if (p.a != null && p.b != null && p.a.TakesPart && p.b.TakesPart && (p.a.isTrigger || p.b.isTrigger)) ended.Add(p);
			}
			foreach (Pair p in began)
			{
				if (p.a.isTrigger || p.b.isTrigger) { Send(p.a, "OnTriggerEnter", p.b); Send(p.b, "OnTriggerEnter", p.a); }
				else { Send(p.a, "OnCollisionEnter", Hit(p.a, p.b)); Send(p.b, "OnCollisionEnter", Hit(p.b, p.a)); }
			}
			foreach (Pair p in ended) { Send(p.a, "OnTriggerExit", p.b); Send(p.b, "OnTriggerExit", p.a); }
		}

		// What 'self' is told about 'other'.
		static Collision Hit(Collider self, Collider other)
		{
			Rigidbody rs = self.attachedRigidbody, ro = other.attachedRigidbody;
			return new Collision {
				relativeVelocity = (ro != null ? ro.velocity : Vector3.zero) - (rs != null ? rs.velocity : Vector3.zero),
				gameObject = other.gameObject, collider = other, rigidbody = ro, transform = other.transform };
		}

		static void Send(Collider to, string message, object arg)
		{
			if (to == null || !to.gameObject.activeInHierarchy) return;
			to.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody r = to.attachedRigidbody;
			if (r != null && r.gameObject != to.gameObject && r.gameObject.activeInHierarchy)
				r.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position;
	}

	public class NavMeshPath
	{
		public Vector3[] corners = new Vector3[0];
	}

	// The stand-in navmesh covers everywhere: every point lies on it and paths are straight lines.
	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	// Moves nothing by itself: the AI drives its car from desiredVelocity and the GPS warps its agent to the player.
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updatePosition = true, updateRotation = true;
		Vector3 destination;
		bool hasDestination, stopped;

		public bool hasPath { get { return hasDestination; } }
		public bool pathPending { get { return false; } }
		public NavMeshPath path { get { return new NavMeshPath { corners = hasDestination ? new Vector3[] { transform.position, destination } : new Vector3[0] }; } }

		// Full speed straight at the destination until within 0.1 m, nothing while stopped.
		public Vector3 desiredVelocity
		{
			get
			{
				Vector3 d = destination - transform.position;
				return !hasDestination || stopped || !live || d.magnitude < 0.1f ? Vector3.zero : d.normalized * speed;
			}
		}

		bool live { get { return enabled && gameObject.activeInHierarchy; } }

		public bool SetDestination(Vector3 target)
		{
			if (!live) return false;
			destination = target; hasDestination = true;
			return true;
		}

		public bool Warp(Vector3 newPosition)
		{
			if (!live) return false;
			transform.position = newPosition;
			return true;
		}

		// The agent stands where its transform is, so syncing it moves the transform there.
		public Vector3 nextPosition { set { transform.position = value; } }

		public void Stop() { stopped = true; }
		public void Resume() { stopped = false; }

		// The open navmesh has no edges, so the nearest point of the straight corridor is its end.
		public bool FindClosestEdge(out NavMeshHit hit)
		{
			hit = new NavMeshHit { position = hasDestination ? destination : transform.position };
			return hasDestination;
		}
	}
}
