// Stand-in for the EZGUI controls the game uses: UIButton (keeps its input delegate), UIScrollList
// (keeps its scroll position), POINTER_INFO and the NGUI-named UISprite marker.
using UnityEngine;

public struct POINTER_INFO {
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP }
	public INPUT_EVENT evt;
	public RaycastHit hitInfo;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public class UIButton : MonoBehaviour {
	EZInputDelegate inputDelegate;

	public void SetInputDelegate(EZInputDelegate del) {
		inputDelegate = del;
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
