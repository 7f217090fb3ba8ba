// Stand-in for the EZGUI / SpriteManager 2 SpriteText widget: holds the text and its look.
using UnityEngine;

public class SpriteText : MonoBehaviour {
	public float maxWidth;
	string text = string.Empty;
	Color fontColor = Color.white;
	float fontSize = 1f;

	public string Text {
		get { return text; }
		set { text = value ?? string.Empty; }
	}

	public Color FontColor {
		get { return fontColor; }
		set { fontColor = value; }
	}

	public float FontSize {
		get { return fontSize; }
		set { fontSize = value; }
	}

	public void RefreshText() {
		Text = text;
	}
}
