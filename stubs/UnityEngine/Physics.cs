// Stand-in for Unity: plain physics (rigidbodies that move by velocity, box and sphere colliders, trigger and collision messages, raycasts).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity, no gravity, mass or drag acts on a body here: each frame Simulate only adds
	/// velocity times the frame time to the position of a non-kinematic body, and velocity stays as
	/// it was set.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
	}

	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	public class SphereCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
	}

	public class Collision {
		public Collider collider { get; internal set; }
		// Like Unity: the other collider's rigidbody's object when it has one.
		public Transform transform { get { Rigidbody rb = collider.attachedRigidbody; return rb != null ? rb.transform : collider.transform; } }
		public GameObject gameObject { get { return transform.gameObject; } }
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public static class Physics {
		// Unity's default mask: every layer but "Ignore Raycast" (2).
		const int DefaultRaycastLayers = ~(1 << 2);

		// A collider's shape in world space: an oriented box (axes, half extents) or a sphere (radius).
		class Shape {
			public Collider c;
			public Rigidbody rb;
			public Vector3 p;
			public Vector3[] u;
			public Vector3 e;
			public float r;
			public bool sphere;
			public float bound;
		}

		struct Pair : IEquatable<Pair> {
			public Collider a, b;
			public bool trigger;
			public bool Equals(Pair o) {
				return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
			}
			public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
		}

		static HashSet<Pair> touching = new HashSet<Pair>();

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, DefaultRaycastLayers)) {
				if (!found || h.distance < hitInfo.distance) {
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) {
			var hits = new List<RaycastHit>();
			Vector3 o = ray.origin, d = ray.direction.normalized;
			foreach (Shape s in Shapes(layerMask)) {
				float t;
				Vector3 n;
				if (s.sphere ? RaySphere(s, o, d, out t, out n) : RayBox(s, o, d, out t, out n)) {
					if (t <= maxDistance) {
						hits.Add(new RaycastHit { point = o + d * t, normal = n, distance = t, collider = s.c });
					}
				}
			}
			return hits.ToArray();
		}

		public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) {
			var box = new Shape { p = center, u = Axes(orientation), e = Abs(halfExtents), bound = halfExtents.magnitude };
			foreach (Shape s in Shapes(layerMask)) {
				if (Overlap(box, s)) {
					return true;
				}
			}
			return false;
		}

		// Once a frame after FixedUpdate: move the rigidbodies, then send the trigger and collision
		// messages for the pairs that touch now and the pairs that touched on the previous frame.
		internal static void Simulate(float dt) {
			foreach (Rigidbody rb in Engine.Active<Rigidbody>()) {
				if (!rb.isKinematic) {
					rb.transform.position += rb.velocity * dt;
				}
			}

			List<Shape> shapes = Shapes(~0);
			var now = new HashSet<Pair>();
			for (int i = 0; i < shapes.Count; i++) {
				for (int j = i + 1; j < shapes.Count; j++) {
					Shape a = shapes[i], b = shapes[j];
					if ((a.rb == null && b.rb == null) || ReferenceEquals(a.rb, b.rb)) {
						continue;
					}
					bool trigger = a.c.isTrigger || b.c.isTrigger;
					// Unity sends collision messages only when a non-kinematic body takes part.
					if (!trigger && (a.rb == null || a.rb.isKinematic) && (b.rb == null || b.rb.isKinematic)) {
						continue;
					}
					// Unlike Unity, touching bodies are never pushed apart and their velocities
					// are never changed; a collision here only sends the Enter, Stay and Exit
					// messages, so non-trigger colliders pass through each other.
					if (Overlap(a, b)) {
						now.Add(new Pair { a = a.c, b = b.c, trigger = trigger });
					}
				}
			}

			HashSet<Pair> before = touching;
			touching = now;
			foreach (Pair p in now) {
				Send(p, before.Contains(p) ? "Stay" : "Enter");
			}
			// As Unity documents, a collider that was disabled, deactivated or destroyed while
			// touching gets no Exit; only pairs that moved apart do.
			foreach (Pair p in before) {
				if (!now.Contains(p) && Live(p.a) && Live(p.b)) {
					Send(p, "Exit");
				}
			}
		}

		static bool Live(Collider c) {
			return c != null && c.enabled && c.gameObject.activeInHierarchy;
		}

		static void Send(Pair p, string when) {
			if (!Live(p.a) || !Live(p.b)) {
				return;
			}
			Send(p.a, p.b, p.trigger, when);
			Send(p.b, p.a, p.trigger, when);
		}

		static void Send(Collider to, Collider other, bool trigger, string when) {
			string name = (trigger ? "OnTrigger" : "OnCollision") + when;
			object arg = trigger ? (object)other : new Collision { collider = other };
			GameObject go = to.gameObject;
			go.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != go) {
				rb.gameObject.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		// The world shapes of the enabled colliders on active objects whose layer is in the mask.
		static List<Shape> Shapes(int layerMask) {
			var list = new List<Shape>();
			foreach (Collider c in Engine.Active<Collider>()) {
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) {
					continue;
				}
				Transform t = c.transform;
				Vector3 scale = t.lossyScale;
				Quaternion q = t.rotation;
				var s = new Shape { c = c, rb = c.attachedRigidbody, u = Axes(q) };
				var box = c as BoxCollider;
				var ball = c as SphereCollider;
				if (box != null) {
					s.p = t.position + q * Vector3.Scale(box.center, scale);
					s.e = Abs(Vector3.Scale(box.size, scale)) * 0.5f;
					s.bound = s.e.magnitude;
				} else if (ball != null) {
					s.p = t.position + q * Vector3.Scale(ball.center, scale);
					s.r = ball.radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
					s.sphere = true;
					s.bound = s.r;
				} else {
					continue;
				}
				list.Add(s);
			}
			return list;
		}

		static bool Overlap(Shape a, Shape b) {
			if ((a.p - b.p).magnitude > a.bound + b.bound) {
				return false;
			}
			if (a.sphere && b.sphere) {
				return (a.p - b.p).magnitude <= a.r + b.r;
			}
			if (a.sphere || b.sphere) {
				Shape box = a.sphere ? b : a, ball = a.sphere ? a : b;
				Vector3 d = ball.p - box.p, closest = box.p;
				for (int i = 0; i < 3; i++) {
					closest += box.u[i] * Math.Clamp(Vector3.Dot(d, box.u[i]), -Get(box.e, i), Get(box.e, i));
				}
				return (ball.p - closest).magnitude <= ball.r;
			}
			return BoxBox(a, b);
		}

		// Separating-axis test of two oriented boxes: the 3 + 3 face axes and the 9 edge cross products.
		static bool BoxBox(Shape a, Shape b) {
			Vector3 d = b.p - a.p;
			var axes = new List<Vector3>(15);
			axes.AddRange(a.u);
			axes.AddRange(b.u);
			for (int i = 0; i < 3; i++) {
				for (int j = 0; j < 3; j++) {
					Vector3 c = Vector3.Cross(a.u[i], b.u[j]);
					if (Vector3.Dot(c, c) > 1e-8f) {
						axes.Add(c);
					}
				}
			}
			foreach (Vector3 l in axes) {
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++) {
					ra += Get(a.e, i) * Math.Abs(Vector3.Dot(a.u[i], l));
					rb += Get(b.e, i) * Math.Abs(Vector3.Dot(b.u[i], l));
				}
				if (Math.Abs(Vector3.Dot(d, l)) > ra + rb) {
					return false;
				}
			}
			return true;
		}

		// Slab test in the box's own axes; a ray that starts inside the box does not hit it, as in Unity.
		static bool RayBox(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n) {
			t = 0f;
			n = Vector3.zero;
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			Vector3 rel = o - s.p;
			for (int i = 0; i < 3; i++) {
				float po = Vector3.Dot(rel, s.u[i]), pd = Vector3.Dot(d, s.u[i]), e = Get(s.e, i);
				if (Math.Abs(pd) < 1e-8f) {
					if (Math.Abs(po) > e) {
						return false;
					}
					continue;
				}
				float t1 = (-e - po) / pd, t2 = (e - po) / pd;
				if (Math.Min(t1, t2) > near) {
					near = Math.Min(t1, t2);
					n = s.u[i] * (pd > 0f ? -1f : 1f);
				}
				far = Math.Min(far, Math.Max(t1, t2));
			}
			t = near;
			return near <= far && near >= 0f;
		}

		static bool RaySphere(Shape s, Vector3 o, Vector3 d, out float t, out Vector3 n) {
			Vector3 rel = o - s.p;
			float b = Vector3.Dot(rel, d), c = Vector3.Dot(rel, rel) - s.r * s.r, disc = b * b - c;
			t = -b - (float)Math.Sqrt(Math.Max(disc, 0f));
			n = (rel + d * t).normalized;
			return disc >= 0f && c > 0f && t >= 0f;
		}

		static Vector3[] Axes(Quaternion q) {
			return new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
		}

		static Vector3 Abs(Vector3 a) { return new Vector3(Math.Abs(a.x), Math.Abs(a.y), Math.Abs(a.z)); }
		static float Get(Vector3 a, int i) { return i == 0 ? a.x : i == 1 ? a.y : a.z; }
	}
}
