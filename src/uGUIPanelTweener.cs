/*
 * Slides a UI panel between an out position and an in position with iTween. Show snaps the panel
 * to outPosition, activates it and tweens it in; Hide snaps it to inPosition and tweens it out.
 * Both tweens write through _iTween_OnUpdate, which uses the RectTransform cached at the start of
 * Show or Hide. The completion handlers set Shown, then either run the opposite tween with the
 * stored settings or invoke the callback. Hide's handler also deactivates the object when
 * disableOnHidden is set.
 */
using UnityEngine;
using System.Collections;
public class uGUIPanelTweener : MonoBehaviour {
	public bool startHidden;
	public bool ignoreTimeScale;

	private RectTransform _rectTransform;

	public Vector2 inPosition = new Vector2();
	public Vector2 outPosition = new Vector2();

	/// <summary>
	/// These fields are not serialized, so every instance starts with easeOutExpo unless code
	/// changes them.
	/// </summary>
	[System.NonSerialized]
	public iTween.EaseType inEaseType = iTween.EaseType.easeOutExpo;
	[System.NonSerialized]
	public iTween.EaseType outEaseType = iTween.EaseType.easeOutExpo;

	public bool disableOnHidden = true;

	public bool Shown { get; private set; }

	private void Start() {
		if(startHidden) {
			// A zero-time hide places the panel at outPosition, and with disableOnHidden set the
			// object is deactivated when the hide completes.
			Hide(0, 0, true);
		}
	}

	public void Show(float time = 0.5f, float delay = 0f, bool forceStop = true, bool reverseOnComplete = false, float reverseDelay = 0f, System.Action callback = null) {
		if(_rectTransform == null)
			_rectTransform = GetComponent<RectTransform>();
		if(forceStop) {
			iTween.Stop(gameObject);
		}
		// Snapping first makes the tween always start from outPosition, even if the panel was
		// mid-slide.
		_rectTransform.anchoredPosition = outPosition;
		gameObject.SetActive(true);
		// These settings reach the completion handler as its argument. Their delay is
		// reverseDelay, so Show(0.5f, 0, true, true, 2f) slides in over 0.5 seconds, waits 2
		// seconds, slides out over 0.5 seconds, and only then runs the callback.
		Hashtable oargs = new Hashtable();
		oargs.Add("time", time);
		oargs.Add("delay", reverseDelay);
		oargs.Add("reverseoncomplete", reverseOnComplete);
		oargs.Add("callback", callback);
		Hashtable args = new Hashtable();
		args.Add("time", time);
		args.Add("delay", delay);
		args.Add("from", outPosition);
		args.Add("to", inPosition);
		args.Add("easetype", inEaseType);
		args.Add("onupdate", "_iTween_OnUpdate");
		args.Add("oncompleteparams", oargs);
		args.Add("oncomplete", "_iTween_Show_OnComplete");
		args.Add("ignoretimescale", ignoreTimeScale);
		iTween.ValueTo(gameObject, args);
	}

	public void Hide(float time = 0.5f, float delay = 0f, bool forceStop = true, bool reverseOnComplete = false, float reverseDelay = 0f, System.Action callback = null) {
		if(_rectTransform == null)
			_rectTransform = GetComponent<RectTransform>();
		if(forceStop) {
			iTween.Stop(gameObject);
		}
		_rectTransform.anchoredPosition = inPosition;
		Hashtable oargs = new Hashtable();
		oargs.Add("time", time);
		oargs.Add("delay", reverseDelay);
		oargs.Add("reverseoncomplete", reverseOnComplete);
		oargs.Add("callback", callback);
		Hashtable args = new Hashtable();
		args.Add("time", time);
		args.Add("delay", delay);
		args.Add("from", _rectTransform.anchoredPosition);
		args.Add("to", outPosition);
		args.Add("easetype", outEaseType);
		args.Add("onupdatetarget", gameObject);
		args.Add("onupdate", "_iTween_OnUpdate");
		args.Add("oncompleteparams", oargs);
		args.Add("oncomplete", "_iTween_Hide_OnComplete");
		args.Add("ignoretimescale", ignoreTimeScale);
		iTween.ValueTo(gameObject, args);
	}

	private void _iTween_OnUpdate(Vector2 position) {
		_rectTransform.anchoredPosition = position;
	}

	void _iTween_Show_OnComplete(object args) {
		Shown = true;
		Hashtable arguments = (Hashtable)args;
		// The reversed call passes reverseOnComplete false, so the panel bounces only once, and
		// the callback moves on to the second tween.
		if(arguments.ContainsKey("reverseoncomplete") && (bool)arguments["reverseoncomplete"]) {
			Hide((float)arguments["time"], (float)arguments["delay"], true, false, 0f, (System.Action)arguments["callback"]);
		} else {
			if(arguments["callback"] != null) {
				// An exception thrown by the callback is logged rather than propagated into
				// iTween's completion call.
				try {
					((System.Action)arguments["callback"])();
				} catch(System.Exception e) {
					Debug.LogError("Failed to execute callback from uGUIPanelTweener, object: " + gameObject.name + ", Error:\n" + e.Data);
				}
			}
		}
	}

	void _iTween_Hide_OnComplete(object args) {
		Shown = false;
		Hashtable arguments = (Hashtable)args;
		if(arguments.ContainsKey("reverseoncomplete") && (bool)arguments["reverseoncomplete"]) {
			Show((float)arguments["time"], (float)arguments["delay"], true, false, 0f, (System.Action)arguments["callback"]);
		} else {
			if(arguments["callback"] != null) {
				try {
					((System.Action)arguments["callback"])();
				} catch(System.Exception e) {
					Debug.LogError("Failed to execute callback from uGUIPanelTweener, object: " + gameObject.name + ", Error:\n" + e.Data);
				}
			}

			// Deactivation happens after the callback, and only when no reverse tween follows.
			if(disableOnHidden) {
				gameObject.SetActive(false);
			}
		}
	}
}
