// Stand-in for the Unity engine: colliders, Rigidbody, Ray and Physics. Bodies only fall (gravity and velocity, no collisions);
// Raycast tests box colliders only; trigger contacts are found by overlapping the colliders' world boxes each frame.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		internal static readonly List<Collider> all = new List<Collider>();
		public bool enabled = true;
		public bool isTrigger;
		public Collider() { lock (all) all.Add(this); }
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
		// World-space half size around center (axis-aligned).
		internal virtual Vector3 HalfSize() { return Vector3.zero; }
		internal Vector3 Center(Vector3 local) { return transform.position + transform.rotation * Vector3.Scale(local, transform.lossyScale); }
		internal virtual Vector3 WorldCenter() { return transform.position; }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override bool Intersect(Ray ray, out float distance) {
			distance = 0f;
			Vector3 s = Vector3.one;
			for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
			Quaternion inv = Quaternion.Inverse(transform.rotation);
			Vector3 o = inv * (ray.origin - transform.position), d = inv * ray.direction;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, c = { center.x * s.x, center.y * s.y, center.z * s.z },
				h = { Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f, Math.Abs(size.z * s.z) / 2f };
			// tmin starts at 0, so a ray whose origin lies inside the box hits it at distance 0,
			// unlike Unity, where a raycast does not detect a collider that its origin is inside.
			float tmin = 0f, tmax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++) {
				float lo = c[i] - h[i] - oo[i], hi = c[i] + h[i] - oo[i];
				if (Math.Abs(dd[i]) < 1e-9f) { if (lo > 0f || hi < 0f) return false; continue; }
				float t1 = lo / dd[i], t2 = hi / dd[i];
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
				tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			distance = tmin;
			return true;
		}
		internal override Vector3 HalfSize() { Vector3 s = transform.lossyScale; return new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2f; }
		internal override Vector3 WorldCenter() { return Center(center); }
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2f;
		internal override Vector3 HalfSize() {
			Vector3 s = transform.lossyScale;
			float r = radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
			return new Vector3(r, Math.Max(height / 2f, radius) * Math.Abs(s.y), r);
		}
	}

	public class Rigidbody : Component {
		internal static readonly List<Rigidbody> all = new List<Rigidbody>();
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public Rigidbody() { lock (all) all.Add(this); }
	}

	public struct Ray {
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } }
		public Vector3 direction { get { return d; } }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
	}

	public static class Physics {
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		// One fixed step: a body that is not kinematic gains gravity's velocity (when it uses gravity) and moves by its
		// velocity; a kinematic one keeps no velocity of its own.
		internal static void Simulate(float deltaTime) {
			List<Rigidbody> list;
			lock (Rigidbody.all) { Rigidbody.all.RemoveAll(r => r == null); list = new List<Rigidbody>(Rigidbody.all); }
			foreach (Rigidbody r in list) {
				if (r.isKinematic) { r.velocity = Vector3.zero; continue; }
				if (!r.gameObject.activeInHierarchy || r.transform.root.gameObject.asset) continue;
				if (r.useGravity) r.velocity += gravity * deltaTime;
				r.transform.position += r.velocity * deltaTime;
			}
		}

		// Sends OnTriggerEnter(other) to both objects once when two colliders start to overlap, one being a trigger and
		// one object (or a parent) holding a Rigidbody, as Unity does.
		internal static void Triggers() {
			List<Collider> list;
			lock (Collider.all) { Collider.all.RemoveAll(c => c == null); list = Collider.all.FindAll(c => c.enabled && c.gameObject.activeInHierarchy && !c.transform.root.gameObject.asset); }
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < list.Count; i++)
				for (int j = i + 1; j < list.Count; j++) {
					Collider a = list[i], b = list[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || (Body(a) == null && Body(b) == null) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					Send(a, b);
					Send(b, a);
				}
			// A pair that stops overlapping just drops out of touching; no OnTriggerExit or
			// OnTriggerStay is ever sent, though Unity sends both.
			touching.Clear();
			touching.UnionWith(now);
		}

		static Rigidbody Body(Collider c) {
			for (Transform t = c.transform; t != null; t = t.parent) { var r = t.GetComponent<Rigidbody>(); if (r != null) return r; }
			return null;
		}

		static bool Overlap(Collider a, Collider b) {
			Vector3 d = a.WorldCenter() - b.WorldCenter(), h = a.HalfSize() + b.HalfSize();
			return Math.Abs(d.x) <= h.x && Math.Abs(d.y) <= h.y && Math.Abs(d.z) <= h.z;
		}

		static void Send(Collider to, Collider other) {
			if (!Object.Alive(to) || !Object.Alive(other)) return;
			foreach (var c in to.gameObject.components.ToArray()) if (c is MonoBehaviour mb) Headless.Call(mb, "OnTriggerEnter", other);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -5); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = default(RaycastHit);
			Collider best = null;
			float bestD = maxDistance;
			List<Collider> list;
			lock (Collider.all) { Collider.all.RemoveAll(c => c == null); list = new List<Collider>(Collider.all); }
			foreach (Collider c in list) {
				if (!c.enabled || !c.gameObject.activeInHierarchy || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float d;
				if (c.Intersect(ray, out d) && d <= bestD) { best = c; bestD = d; }
			}
			if (best == null) return false;
			hitInfo = new RaycastHit { collider = best };
			return true;
		}
	}
}
