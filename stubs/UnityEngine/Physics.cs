// Stand-in for the Unity engine: colliders, Rigidbody, Ray and Physics. No simulation runs; Raycast tests box colliders only.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		internal static readonly List<Collider> all = new List<Collider>();
		public bool enabled = true;
		public Collider() { lock (all) all.Add(this); }
		internal virtual bool Intersect(Ray ray, out float distance) { distance = 0f; return false; }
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
	}

	public class CapsuleCollider : Collider {
		public float radius = 0.5f, height = 2f;
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
	}

	public struct Ray {
		Vector3 o, d;
		public Ray(Vector3 origin, Vector3 direction) { o = origin; d = direction.normalized; }
		public Vector3 origin { get { return o; } set { o = value; } }
		public Vector3 direction { get { return d; } set { d = value.normalized; } }
		public Vector3 GetPoint(float distance) { return o + d * distance; }
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics {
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
			hitInfo = new RaycastHit { collider = best, point = ray.GetPoint(bestD), distance = bestD };
			return true;
		}
	}
}
