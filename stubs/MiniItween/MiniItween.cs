// Stand-in for the MiniItween tween helper: ScaleTo scales a GameObject on the engine loop after
// f_DelayTime seconds.
using UnityEngine;

/// <summary>
/// ScaleTo replaces the object's earlier tweens; Update waits out f_DelayTime, eases localScale to
/// the target, then removes the component.
/// </summary>
public class MiniItween : MonoBehaviour {
	public enum EasingType { Linear, EaseOutCubic }

	public float f_DelayTime;
	Vector3 from, to;
	float duration, elapsed;
	bool started;
	EasingType easing;

	public static MiniItween ScaleTo(GameObject obj, Vector3 scale, float time) {
		return ScaleTo(obj, scale, time, EasingType.Linear);
	}

	public static MiniItween ScaleTo(GameObject obj, Vector3 scale, float time, EasingType easing) {
		foreach (MiniItween old in obj.GetComponentsInChildren<MiniItween>(true)) if (old.gameObject == obj) Destroy(old);
		MiniItween t = obj.AddComponent<MiniItween>();
		t.to = scale;
		t.duration = time;
		t.easing = easing;
		return t;
	}

	void Update() {
		if (!started) {
			f_DelayTime -= Time.deltaTime;
			if (f_DelayTime > 0) return;
			started = true;
			from = transform.localScale;
		} else {
			elapsed += Time.deltaTime;
		}
		float p = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1f;
		if (easing == EasingType.EaseOutCubic) { p -= 1f; p = p * p * p + 1f; }
		transform.localScale = from + (to - from) * p;
		if (elapsed >= duration) Destroy(this);
	}
}
