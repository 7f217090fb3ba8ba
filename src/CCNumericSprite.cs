using UnityEngine;

/// <summary>
/// Shows a short string with one PackedSprite per character; each sprite plays the animation
/// whose index is the character's place in charSet. Unused sprites are hidden.
/// </summary>
public class CCNumericSprite : MonoBehaviour {
	public PackedSprite[] digits = new PackedSprite[0];
	public string charSet = "0123456789+-x/:";

	private string mText = string.Empty;
	public string Text {
		get { return mText; }
		set {
			mText = value ?? string.Empty;
			for(int i = 0; i < digits.Length; i++) {
				int frame = i < mText.Length ? charSet.IndexOf(mText[i]) : -1;
				digits[i].gameObject.SetActive(frame >= 0);
				if(frame >= 0)
					digits[i].PlayAnim(frame);
			}
		}
	}
}
