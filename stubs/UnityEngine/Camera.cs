// Stand-in for the Unity engine: Camera (projects points through a plain orthographic or perspective set-up; draws nothing).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Unlike Unity, nothing is rendered and cullingMask is never read.
	/// </summary>
	public class Camera : Behaviour {
		static readonly List<Camera> all = new List<Camera>();
		public bool orthographic;
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public int cullingMask = -1;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderTexture targetTexture;

		public Camera() { lock (all) all.Add(this); }

		public static Camera main {
			get {
				lock (all) {
					all.RemoveAll(c => c == null);
					foreach (Camera c in all)
						if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		float pixelWidth { get { return (targetTexture != null ? targetTexture.width : Screen.width) * rect.width; } }
		float pixelHeight { get { return (targetTexture != null ? targetTexture.height : Screen.height) * rect.height; } }
		float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } }

		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			if (orthographic)
				return new Vector3(0.5f + l.x / (2f * orthographicSize * aspect), 0.5f + l.y / (2f * orthographicSize), l.z);
			float t = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), z = Math.Abs(l.z) < 1e-6f ? 1e-6f : l.z;
			return new Vector3(0.5f + l.x / (2f * z * t * aspect), 0.5f + l.y / (2f * z * t), l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float hy = orthographic ? orthographicSize : v.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * hy * aspect, (v.y - 0.5f) * 2f * hy, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreen(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewport(s)); }
		public Ray ScreenPointToRay(Vector3 s) {
			Vector3 v = ScreenToViewport(s);
			v.z = nearClipPlane;
			Vector3 a = ViewportToWorldPoint(v);
			v.z = nearClipPlane + 1f;
			return new Ray(a, orthographic ? transform.rotation * Vector3.forward : ViewportToWorldPoint(v) - a);
		}
		Vector3 ViewportToScreen(Vector3 v) { return new Vector3(v.x * pixelWidth + rect.x * Screen.width, v.y * pixelHeight + rect.y * Screen.height, v.z); }
		Vector3 ScreenToViewport(Vector3 s) {
			return new Vector3(pixelWidth > 0f ? (s.x - rect.x * Screen.width) / pixelWidth : 0f, pixelHeight > 0f ? (s.y - rect.y * Screen.height) / pixelHeight : 0f, s.z);
		}
	}
}
