// Stand-in for the EZGUI controls the game uses: UIButton (a press and release of the mouse over
// its collider, seen through the main camera, reaches its input delegate as PRESS then TAP),
// UIScrollList (keeps its scroll position), POINTER_INFO and the NGUI-named UISprite marker.
using UnityEngine;

public struct POINTER_INFO {
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }
	public INPUT_EVENT evt;
	public RaycastHit hitInfo;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class UIButton : MonoBehaviour {
	EZInputDelegate inputDelegate;
	bool pressed;

	public void SetInputDelegate(EZInputDelegate del) {
		inputDelegate = del;
	}

	void Update() {
		bool down = Input.GetMouseButtonDown(0), up = Input.GetMouseButtonUp(0);
		if (!down && !up) return;
		POINTER_INFO ptr = new POINTER_INFO();
		Camera cam = Camera.main;
		bool over = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out ptr.hitInfo, cam.farClipPlane)
			&& ptr.hitInfo.collider.gameObject == gameObject;
		if (down && over) {
			pressed = true;
			ptr.evt = POINTER_INFO.INPUT_EVENT.PRESS;
		} else if (up && pressed && over) {
			pressed = false;
			ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;
		} else {
			if (up) pressed = false;
			return;
		}
		if (inputDelegate != null) inputDelegate(ref ptr);
	}
}

public class UIScrollList : MonoBehaviour {
	float scrollPosition;
	int itemCount;

	public void ScrollListTo(float pos) {
		scrollPosition = Mathf.Clamp01(pos);
	}

	// Re-reads the items (children) and keeps the scroll position inside the list.
	public void ForceUpdate() {
		itemCount = transform.childCount;
		if (itemCount == 0) scrollPosition = 0;
	}
}

public class UISprite : MonoBehaviour {
}
