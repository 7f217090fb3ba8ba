using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filled bar with an optional label. The label shows a percentage, "current/max", or one of two
/// words for done and not done.
/// </summary>
public class ProgressBar : MonoBehaviour {
	public enum ProgressBarStyle {
		PERCENT,
		BOOLEAN,
		NUMERIC
	}

	public class ProgressBarOptions {
		public bool animate = true;
		public ProgressBarStyle style = ProgressBarStyle.PERCENT;
		// [0] is shown when current reaches max, [1] otherwise.
		public string[] booleanDisplayOptions = new string[] { "Complete", "Incomplete" };
	}

	public Image fill;
	public Text label;
	public float animateSpeed = 1f;

	private float mTarget;

	public void SetProgress(float current, float max, ProgressBarOptions options = null) {
		if(options == null)
			options = new ProgressBarOptions();
		mTarget = max > 0 ? Mathf.Clamp01(current / max) : 0f;
		if(!options.animate && fill != null)
			fill.fillAmount = mTarget;
		if(label == null)
			return;
		switch(options.style) {
		case ProgressBarStyle.PERCENT:
			label.text = Mathf.FloorToInt(mTarget * 100f) + "%";
			break;
		case ProgressBarStyle.NUMERIC:
			label.text = current + "/" + max;
			break;
		case ProgressBarStyle.BOOLEAN:
			label.text = options.booleanDisplayOptions[current >= max ? 0 : 1];
			break;
		}
	}

	void Update() {
		if(fill == null || fill.fillAmount == mTarget)
			return;
		float step = animateSpeed * Time.deltaTime;
		fill.fillAmount = mTarget > fill.fillAmount ? Mathf.Min(mTarget, fill.fillAmount + step) : Mathf.Max(mTarget, fill.fillAmount - step);
	}
}
