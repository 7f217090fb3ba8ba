using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CSCustomerPolicy : MonoBehaviour {
	public RectTransform boundRect;
	public RectTransform scrollRect;
	public Transform customerPolicyContainer;
	public Transform quitDialogContainer;
	public RectTransform[] texts = new RectTransform[0];
	// Use this for initialization
	IEnumerator Start () {
		// Each text is switched on for one short wait so ContentSizeFitter can size it, then
		// switched off. The heights read below depend on this pass running first.
		for(int i=0; i<texts.Length; i++) {
			texts[i].GetComponent<Text>().enabled = true;
			texts[i].GetComponent<ContentSizeFitter>().enabled = true;
			yield return new WaitForSeconds(0.01f);
			texts[i].GetComponent<Text>().enabled = false;
			texts[i].GetComponent<ContentSizeFitter>().enabled = false;
		}

		// Calculate total height of all texts and resize scroll area.
		float height = 0.0f;
		for(int i=0; i<texts.Length; i++) {
			height += texts[i].GetHeight();
		}
		scrollRect.SetHeight(height);
	}

	// Update is called once per frame
	void Update () {
		// Align top-left corner of each text.
		for(int i=1; i<texts.Length; i++) {
			// Stacking uses rect.height times pivot.y of the previous text, so the offset equals
			// its full height only when that pivot's y is 1 (top). Entries are placed in index
			// order, so each one must follow the one it hangs below.
			texts[i].anchoredPosition = new Vector2(texts[i].anchoredPosition.x, texts[i-1].anchoredPosition.y - texts[i-1].rect.height * texts[i-1].pivot.y);
		}

		// Hide or show each label depending on whether the label is inside the visible content area.
		// If text is not visible, don't need to update the position and other properties.
		for(int i=0; i<texts.Length; i++) {
			RectTransform textRectTransform = texts[i].GetComponent<RectTransform>();
			// A missing RectTransform ends the whole scan for this frame, not only this entry.
			if(textRectTransform == null) {
				return;
			}

			Vector3[] boundCorners = new Vector3[4]; // (0) bottom left, (1) top left, (2) top right, (3) bottom right
			boundRect.GetWorldCorners(boundCorners);

			Vector3[] labelCorners = new Vector3[4]; 
			textRectTransform.GetWorldCorners(labelCorners);
			if(texts[i].GetComponent<Text>().enabled) {
				if(labelCorners[1].y < boundCorners[0].y || labelCorners[0].y > boundCorners[1].y) {
					texts[i].GetComponent<Text>().enabled = false;
					texts[i].GetComponent<ContentSizeFitter>().enabled = false;
				}
			} else {
				if(!(labelCorners[1].y < boundCorners[0].y || labelCorners[0].y > boundCorners[1].y)) {
					texts[i].GetComponent<Text>().enabled = true;
					texts[i].GetComponent<ContentSizeFitter>().enabled = true;
					// The break stops the scan after one text is shown, so at most one hidden text
					// appears per frame.
					break;
				}
			}
		}
	}

	public void ClickAgreePolicy() {
		PlayerPrefs.SetString("isCustomerAgree", "1");
	}
}
