/*
 * Draws a string as a row of child Images, one sprite per character, taken from a uGUISpriteFont.
 * Because of ExecuteInEditMode it also runs in the editor. Update compares alignment, fitting and
 * text against saved copies and rebuilds on any change. _SetText drops characters the font can't
 * draw and marks which glyph slots changed. It then reuses or creates child Images and hides extra
 * ones. Next it sizes glyphs to the rect height, optionally shrinking them to fit the width.
 * Finally it places them by alignment, adding spacing measured in hundredths of the rect height.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DynamicSpriteText : MonoBehaviour {
	/// <summary>
	/// Returns the filtered text, so characters the font has no sprite for are not included.
	/// </summary>
	public string Text
	{
		get
		{
			return text;
		}
	}

	public uGUISpriteFont spriteFontAsset;
	public TextFitting fitting;
	public TextAlignment alignment = TextAlignment.Center;

	[SerializeField]
	string text = string.Empty;
	/// <summary>
	/// The child Images are serialized, so the glyph objects created in the editor are reused after
	/// reloads instead of being duplicated.
	/// </summary>
	[HideInInspector]
	[SerializeField]
	List<Image> _images = new List<Image>();

	bool _initialized;

	/// <summary>
	/// The characters currently drawn, after filtering. Index i matches _images[i].
	/// </summary>
	List<char> _text = new List<char>();
	/// <summary>
	/// Per-glyph flag: true means the slot's sprite must be reassigned. Unchanged slots keep their
	/// sprite.
	/// </summary>
	bool[] _change = new bool[0];
	TextAlignment _prevAlignment = TextAlignment.Center;
	TextFitting _prevFitting;
	string _prevText = string.Empty;
	RectTransform _rectTrans;

	void OnEnable()
	{
		_prevText = text;
		SetText(text);
	}

	public void Update()
	{
		if(_prevAlignment != alignment)
		{
			// Each branch below rebuilds from the already filtered characters. Only a text change
			// goes back through SetText.
			_change = new bool[_text.Count];
			_prevAlignment = alignment;
			_SetText(_text.ToArray());
		}
		if(_prevFitting != fitting)
		{
			_change = new bool[_text.Count];
			_prevFitting = fitting;
			_SetText(_text.ToArray());
		}
		if(text != _prevText)
		{
			_change = new bool[_text.Count];
			_prevText = text;
			SetText(text);
		}
	}

	void _Initialize()
	{
		_initialized = true;
		_change = new bool[_text.Count];
		_rectTrans = GetComponent<RectTransform>();
	}

	public void SetText(string text)
	{
		this.text = text;
		var chars = text.ToCharArray();
		_SetText(chars);
	}

	void _SetText(char[] chars)
	{
		if(!_initialized)
		{
			_Initialize();
		}
		var prevChars = new List<char>(_text);
		// Sized to the unfiltered input, which is the upper bound for the number of kept glyphs.
		_change = new bool[chars.Length];
		//TRIM
		for(int i = 0; i < chars.Length; i++)
		{
			if(i >= _text.Count)
			{
				_text.Add(chars[i]);
				_change[i] = true;
			}
			else
			{
				if(_text[i] != chars[i])
				{
					_change[i] = true;
				}
				_text[i] = chars[i];
			}
		}

		text = string.Empty;
		// _text and text are rebuilt from scratch so that they contain only drawable characters.
		_text = new List<char>();
		for(int i = 0; i < chars.Length; i++)
		{
			var item = spriteFontAsset.GetCharacter( chars[i].ToString() );
			// Characters with no font entry, or an entry without a sprite, are skipped entirely
			// and take no slot.
			if(item == null || (item != null && item.sprite == null))
				continue;

			_text.Add(chars[i]);
			// A slot is changed when it is new or holds a different character than before. For
			// example, going from "12" to "125" marks only index 2.
			_change[_text.Count - 1] = _text.Count > prevChars.Count || prevChars[_text.Count - 1] != chars[i];
			text += chars[i].ToString();
		}
		// Syncing _prevText keeps Update from treating the filtered text as a new edit.
		_prevText = text;

		for(int i = 0; i < _text.Count; i++)
		{
			// Existing live Images are kept. Null slots, for example from destroyed children, are
			// replaced in place so indices stay aligned.
			if(i < _images.Count && _images[i] != null)
				continue;
			GameObject go = new GameObject();
			go.name = "Character_" + i;
			go.transform.SetParent(_rectTrans);
			var lett = go.AddComponent<Image>();
			lett.preserveAspect = true;
			lett.transform.localScale = Vector3.one;
			lett.rectTransform.anchoredPosition3D = Vector3.zero;
			
			if(i < _images.Count)
			{
				_images[i] = lett;
			}
			else
			{
				_images.Add(lett);
			}
		}

		// Surplus glyph objects are only deactivated, so a later longer text can reuse them. The
		// fitting switch below turns them back on.
		for(int i = _text.Count; i < _images.Count; i++)
		{//TRIM
			if(i < _images.Count && _images[i] == null)
				continue;
			_images[i].gameObject.SetActive(false);
		}

		
		List<Vector2> sizeList = new List<Vector2>();

		//shrink
		float factor = 1;
		// Spacing is scaled by height/100. A height of 50 with spacing 10 gives a gap of 5 units.
		float pixelPerUnit = _rectTrans.GetHeight()/100;
		switch(fitting)
		{
		case TextFitting.Overflow:
		{
			//auto size
			float totalWidth = 0;
			for(int i = 0; i < _text.Count; i++)
			{
				_images[i].gameObject.SetActive(true);
				var character = spriteFontAsset.GetCharacter(_text[i].ToString());
				if(_change[i])
				{
					_images[i].sprite = character != null? character.sprite : null;
				}
				
				// Each glyph is as tall as the rect, with a width from the sprite's aspect ratio.
				// This line dereferences character, which the filter above guarantees exists.
				Vector2 imagesize = new Vector2(_rectTrans.GetHeight() * character.AspectRatioFull, _rectTrans.GetHeight());
				
				float offset = spriteFontAsset.spacing * i * pixelPerUnit;
				_images[i].rectTransform.SetSize(imagesize);
				sizeList.Add(imagesize);
				totalWidth += imagesize.x;
			}
			totalWidth += (_text.Count-1)*spriteFontAsset.spacing;
		}
		break;
		case TextFitting.Shrink:
		{
			float totalWidth = 0;
			
			List<float> AspectList = new List<float>();
			
			for(int i = 0; i < _text.Count; i++)
			{
				_images[i].gameObject.SetActive(true);
				var character = spriteFontAsset.GetCharacter(_text[i].ToString());
				if(_change[i])
				{
					_images[i].sprite = character != null? character.sprite : null;
				}
				
				Vector2 imagesize = new Vector2(_rectTrans.GetHeight() * character.AspectRatioFull, _rectTrans.GetHeight());
				
				float offset = spriteFontAsset.spacing * i * pixelPerUnit;
				AspectList.Add(character.AspectRatioFull);
				sizeList.Add(imagesize);
				totalWidth += imagesize.x;
			}
			totalWidth += (_text.Count-1)*spriteFontAsset.spacing * pixelPerUnit;
			
			// The factor is the scale that makes the row fit the width. It is clamped to at most
			// 1, so text only shrinks and never grows. For example, a rect 200 wide with a row
			// totalling 400 gives 0.5, which halves every glyph.
			factor = Mathf.Clamp(_rectTrans.GetWidth() / totalWidth, 0.00001f, 1);
			
			for(int i = 0; i < _text.Count; i++)
			{
				var character = spriteFontAsset.GetCharacter(_text[i].ToString());
				// Sizes are recomputed from the font and scaled. sizeList is overwritten so that
				// the alignment step uses the shrunk sizes.
				Vector2 imagesize = new Vector2(_rectTrans.GetHeight() * character.AspectRatioFull, _rectTrans.GetHeight());
				imagesize *= factor;
				_images[i].rectTransform.SetSize(imagesize);
				sizeList[i] = imagesize;
			}
		}
		break;
		}
		switch(alignment)
		{
		case TextAlignment.Left:
		{
			float totalWidth = 0;
			for(int i = 0; i < _text.Count; i++)
			{
				_images[i].rectTransform.SetPivotAndAnchors(new Vector2(0,0.5f));
				// Glyphs are laid out left to right from the left-middle anchor. The sprite's left
				// border, converted from texture pixels to displayed height and scaled by factor,
				// is subtracted so the visible art starts at the running width, plus one unit.
				_images[i].rectTransform.anchoredPosition = new Vector2( totalWidth - (_images[i].sprite.border.x * sizeList[i].y / _images[i].sprite.texture.height) * factor + 1, 0);
				totalWidth += sizeList[i].x;
			}
			for(int i = 0; i < _text.Count; i++)
			{
				// Glyph i is pushed right by i gaps, so there are spacing gaps between neighbours
				// and none before the first glyph.
				float offset = spriteFontAsset.spacing * i * factor * pixelPerUnit;
				_images[i].rectTransform.anchoredPosition += new Vector2(offset, 0);
			}
			totalWidth += (_text.Count-1)*spriteFontAsset.spacing *factor*pixelPerUnit;
		}
		break;
		case TextAlignment.Center:
		{
			float totalWidth = 0;
			for(int i = 0; i < _text.Count; i++)
			{
				_images[i].rectTransform.SetPivotAndAnchors(new Vector2(0.5f,0.5f));
				// Centre pivots are used, so each glyph sits at its running left edge plus half
				// its width, less the scaled left border.
				_images[i].rectTransform.anchoredPosition = new Vector2( totalWidth + sizeList[i].x * 0.5f - (_images[i].sprite.border.x * sizeList[i].y / _images[i].sprite.texture.height) * factor + 1, 0);
				totalWidth += sizeList[i].x;
			}
			for(int i = 0; i < _text.Count; i++)
			{
				float offset = spriteFontAsset.spacing * i * factor * pixelPerUnit;
				_images[i].rectTransform.anchoredPosition += new Vector2(offset, 0);
			}
			totalWidth += (_text.Count-1)*spriteFontAsset.spacing *factor*pixelPerUnit;

			float centerOffset = 0;
			if(_text.Count > 0)
			{
				// With an even count, the centre is the midpoint of the gap before index count/2.
				// With 4 glyphs, that is glyph 2's left edge minus half a gap. With an odd count
				// it is the middle glyph's centre, for example index 1 of 3. Subtracting this
				// moves that point to x = 0.
				if(_text.Count % 2 == 0)
				{
					RectTransform middle = _images[_text.Count / 2].rectTransform;
					centerOffset = middle.anchoredPosition.x - middle.GetWidth() * 0.5f - spriteFontAsset.spacing * factor * pixelPerUnit * 0.5f;
				}
				else
				{
					RectTransform middle = _images[(_text.Count - 1) / 2].rectTransform;
					centerOffset = middle.anchoredPosition.x;
				}
			}
			for(int i = 0; i < _text.Count; i++)
			{
				_images[i].rectTransform.anchoredPosition -= new Vector2(centerOffset, 0);
			}
		}
		break;
		case TextAlignment.Right:
		{
			float totalWidth = 0;
			for(int i = _text.Count-1; i >= 0; i--)
			{
				// Glyphs are laid out from the last one backwards from the right-middle anchor, at
				// negative running widths. The scaled left border is added back.
				_images[i].rectTransform.SetPivotAndAnchors(new Vector2(1,0.5f));
				_images[i].rectTransform.anchoredPosition = new Vector2(- totalWidth + (_images[i].sprite.border.x * sizeList[i].y / _images[i].sprite.texture.height) * factor, 0);
				totalWidth += sizeList[i].x;
			}
			for(int i = _text.Count-1; i >= 0; i--)
			{
				// Glyph i is pulled left by one gap for each glyph after it, so the last glyph
				// stays flush right.
				float offset = spriteFontAsset.spacing * (_text.Count - 1 - i) * factor * pixelPerUnit;
				
				_images[i].rectTransform.anchoredPosition -= new Vector2(offset, 0);
			}
			totalWidth += (_text.Count-1)*spriteFontAsset.spacing *factor*pixelPerUnit;
		}
		break;
		}
	}

	/// <summary>
	/// Overflow keeps full-height glyphs even if they exceed the width. Shrink scales the whole row
	/// down to fit.
	/// </summary>
	public enum TextFitting
	{
		Overflow,
		Shrink,
	}
}
