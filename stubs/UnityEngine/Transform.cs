// Stand-in for the Unity engine (headless): Transform tree with world/local position, rotation and scale, and RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component, IEnumerable {
		internal Transform parentTf;
		internal readonly List<Transform> children = new List<Transform>();
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;

		internal Transform() { }

		public virtual Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parentTf == null ? localPosition : parentTf.TransformPoint(localPosition); }
			set { localPosition = parentTf == null ? value : parentTf.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTf == null ? lr : parentTf.rotation * lr; }
			set { lr = parentTf == null ? value : Quaternion.Inverse(parentTf.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		/// <summary>
		/// The local scales are multiplied axis by axis and rotation is ignored, so a rotated
		/// parent with uneven scale gives other values than Unity's lossyScale.
		/// </summary>
		public Vector3 lossyScale { get { return parentTf == null ? ls : Vector3.Scale(parentTf.lossyScale, ls); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) {
			var v = lr * Vector3.Scale(ls, p) + localPosition;
			return parentTf == null ? v : parentTf.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			if (parentTf != null) p = parentTf.InverseTransformPoint(p);
			var v = Quaternion.Inverse(lr) * (p - localPosition);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}

		public Transform parent { get { return parentTf; } set { SetParent(value, true); } }
		public Transform root { get { var t = this; while (t.parentTf != null) t = t.parentTf; return t; } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if (p == parentTf) return;
			for (var t = p; t != null; t = t.parentTf) if (t == this) return;
			bool was = go.activeInHierarchy;
			Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
			Detach();
			if (p != null) Attach(p);
			if (worldPositionStays) {
				rotation = wr;
				var ps = p == null ? Vector3.one : p.lossyScale;
				ls = new Vector3(Div(wsc.x, ps.x), Div(wsc.y, ps.y), Div(wsc.z, ps.z));
				position = wp;
			}
			bool now = go.activeInHierarchy;
			if (was && !now) Headless.Deactivate(go);
			else if (!was && now) Headless.Activate(go);
		}
		internal void Attach(Transform p) { parentTf = p; p.children.Add(this); }
		internal void Detach() { if (parentTf != null) parentTf.children.Remove(this); parentTf = null; }
		internal virtual void CopyTo(Transform t) { t.lp = lp; t.lr = lr; t.ls = ls; }

		public Transform GetChild(int index) { return children[index]; }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
		public Transform FindChild(string n) {
			var t = this;
			foreach (var part in n.Split('/')) {
				var next = part == ".." ? t.parentTf : t.children.Find(c => c.name == part && Alive(c));
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t.parentTf) if (t == p) return true; return false; }
		public int GetSiblingIndex() { return parentTf == null ? 0 : parentTf.children.IndexOf(this); }
		public void SetSiblingIndex(int index) {
			// A root transform keeps no sibling order here, so this call does nothing and
			// GetSiblingIndex gives 0, while Unity orders root objects within their scene.
			if (parentTf == null) return;
			var l = parentTf.children;
			l.Remove(this);
			l.Insert(Math.Max(0, Math.Min(index, l.Count)), this);
		}
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public void Translate(Vector3 translation) { position = position + rotation * translation; }
		public void Rotate(Vector3 eulerAngles) { lr = lr * Quaternion.Euler(eulerAngles); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void RotateAroundLocal(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Transform target, Vector3 worldUp) { LookAt(target.position, worldUp); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			var f = worldPosition - position;
			if (f.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(f, worldUp);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	public sealed class RectTransform : Transform {
		Vector2 anchMin = new Vector2(0.5f, 0.5f), anchMax = new Vector2(0.5f, 0.5f), piv = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f), anch;
		float z;

		public Vector2 anchorMin { get { return anchMin; } set { anchMin = value; } }
		public Vector2 anchorMax { get { return anchMax; } set { anchMax = value; } }
		public Vector2 pivot { get { return piv; } set { piv = value; } }
		public Vector2 sizeDelta { get { return size; } set { size = value; } }
		public Vector2 anchoredPosition { get { return anch; } set { anch = value; } }
		public Vector3 anchoredPosition3D { get { return new Vector3(anch.x, anch.y, z); } set { anch = new Vector2(value.x, value.y); z = value.z; } }
		public Vector2 offsetMin {
			get { return new Vector2(anch.x - size.x * piv.x, anch.y - size.y * piv.y); }
			set {
				var o = offsetMin; float dx = value.x - o.x, dy = value.y - o.y;
				size = new Vector2(size.x - dx, size.y - dy);
				anch = new Vector2(anch.x + dx * (1f - piv.x), anch.y + dy * (1f - piv.y));
			}
		}
		public Vector2 offsetMax {
			get { return new Vector2(anch.x + size.x * (1f - piv.x), anch.y + size.y * (1f - piv.y)); }
			set {
				var o = offsetMax; float dx = value.x - o.x, dy = value.y - o.y;
				size = new Vector2(size.x + dx, size.y + dy);
				anch = new Vector2(anch.x + dx * piv.x, anch.y + dy * piv.y);
			}
		}
		public Rect rect {
			get {
				float w, h;
				var pr = parentTf as RectTransform;
				if (pr != null) { var r = pr.rect; w = r.width * (anchMax.x - anchMin.x) + size.x; h = r.height * (anchMax.y - anchMin.y) + size.y; }
				else if (go.GetComponent("Canvas") != null) { w = Screen.width; h = Screen.height; }
				else { w = size.x; h = size.y; }
				return new Rect(-piv.x * w, -piv.y * h, w, h);
			}
		}
		Vector2 AnchorRef() {
			var pr = parentTf as RectTransform;
			if (pr == null) return new Vector2(0f, 0f);
			var r = pr.rect;
			return new Vector2(r.x + r.width * (anchMin.x + (anchMax.x - anchMin.x) * piv.x), r.y + r.height * (anchMin.y + (anchMax.y - anchMin.y) * piv.y));
		}
		public override Vector3 localPosition {
			get { var a = AnchorRef(); return new Vector3(a.x + anch.x, a.y + anch.y, z); }
			set { var a = AnchorRef(); anch = new Vector2(value.x - a.x, value.y - a.y); z = value.z; }
		}
		public void GetWorldCorners(Vector3[] fourCornersArray) {
			var r = rect;
			fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0f));
			fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0f));
			fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0f));
			fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0f));
		}
		internal override void CopyTo(Transform t) {
			base.CopyTo(t);
			if (t is RectTransform r) { r.anchMin = anchMin; r.anchMax = anchMax; r.piv = piv; r.size = size; r.anch = anch; r.z = z; }
		}
	}
}
