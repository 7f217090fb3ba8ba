/*
 * An asset mapping string ids to sprites.
 */
using UnityEngine;
using System.Collections.Generic;

public class uGUISpriteLibrary : ScriptableObject {
	
	public List<uGUISpriteLibraryEntry> sprites = new List<uGUISpriteLibraryEntry>();

	[System.Serializable]
	public class uGUISpriteLibraryEntry {
		public Sprite sprite;
		public string id = string.Empty;
	}

	public Sprite GetSpriteByID(string id) {
		// Matches the first entry case-insensitively. A miss logs an error and returns null, which
		// MountCell then assigns as its head sprite.
		var entry = sprites.Find(x => x.id.ToLower() == id.ToLower());
		if(entry != null) {
			return entry.sprite;
		} else {
			Debug.LogError("Could not find sprite: " + id);
			return null;
		}
	}
}
