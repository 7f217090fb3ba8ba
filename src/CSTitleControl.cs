/*
 * Positions the title panel for the screen's aspect ratio and shows a title sprite from
 * titleLibrary.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSTitleControl : MonoBehaviour  {
	public Image titleImage;
	public uGUISpriteLibrary titleLibrary;
	
	public bool reposition = true;
	
	public void OnEnable() {
		if(!reposition) return;
		
		
		float aspectRatio = ((float)Screen.width) / ((float)Screen.height);
		// 4:3 gives 0 and 16:9 gives (1.778 - 1.333) / 0.444 = 1. Lerp clamps, so wider screens
		// use the 16:9 position.
		float rectRatio = (aspectRatio - 1.33333f) / (4.0f / 9.0f);
	
		// pos starts at 4:3 and then changes to 16:9
		Vector2 pos = new Vector2(Mathf.Lerp(-300.5f, -261.2f, rectRatio), Mathf.Lerp(122.4f, 75f, rectRatio));
		
		RectTransform rectPanel = GetComponent<RectTransform>();
		rectPanel.anchoredPosition = pos;
	}
	
	public void ShowTitle(TitleName iTitle, byte _specialTag, bool isShowSpecial = true)
	{
		OnEnable();
		string titlename = iTitle.ToString();
		
		int titleIndex = 0;
		// Tag 1 with isShowSpecial picks the last sprite; other nonzero tags then keep index 0.
		if (_specialTag != (byte)0) {
			if (isShowSpecial) {
				switch (_specialTag) {
					case 1:
						titleIndex = titleLibrary.sprites.Count - 1;
						break;
				}
			} else {
				titleIndex = (int)iTitle;
			}
		} else {
			titleIndex = (int)iTitle;
		}
		titleIndex = Mathf.Clamp(titleIndex, 0, titleLibrary.sprites.Count - 1);
		titleImage.sprite = titleLibrary.GetSpriteByID(titleIndex.ToString());
	}
	
}
