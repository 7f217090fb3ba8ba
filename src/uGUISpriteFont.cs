/*
 * An asset holding a spacing value and a list of sprite characters, each keyed by a string id.
 * Both lookups return the first character whose id matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUISpriteFont : ScriptableObject {
	
	public System.Collections.Generic.List<uGUISpriteCharacter> characters = new List<uGUISpriteCharacter>();
	
	public float spacing;
	
	[System.Serializable]
	public class uGUISpriteCharacter {
		public Sprite sprite;
		public string id = string.Empty;
		
		[SerializeField]
		private float _aspectRatio = -1;
		/// <summary>
		/// Width over height of the sprite with its nine-slice borders removed (x and z are left
		/// and right, y and w are bottom and top). For example, a 100x50 rect with 10-pixel borders
		/// gives 80 / 30 = 2.67. A stored value other than -1 overrides this, and 1 is returned
		/// when there is no sprite.
		/// </summary>
		public float AspectRatio {
			get {
				if(_aspectRatio == -1) {
					if(sprite != null) {
						float aspectRatio = (sprite.rect.width - (sprite.border.x + sprite.border.z)) / (sprite.rect.height - (sprite.border.y + sprite.border.w));
						return aspectRatio;
					} else {
						return 1;
					}
				} else {
					return _aspectRatio;
				}
			}
		}

		public float AspectRatioFull {
			get {
				if(_aspectRatio == -1) {
					if(sprite != null) {
						float aspectRatio = (sprite.rect.width) / (sprite.rect.height);
						return aspectRatio;
					} else {
						return 1;
					}
				} else {
					return _aspectRatio;
				}
			}
		}
	}

	public uGUISpriteCharacter GetCharacter(string id) {
		// Matches ids case-insensitively, while GetSprite below requires an exact match.
		return characters.Find(x => x.id.ToLower() == id.ToLower());
	}

	public Sprite GetSprite(string id) {
		uGUISpriteCharacter character = characters.Find(x => x.id == id);
		if(character != null) {
			return character.sprite;
		} else {
			return null;
		}
	}
}
