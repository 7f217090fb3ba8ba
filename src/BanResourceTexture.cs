using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quad that shows a texture from Resources. Loaded textures are kept in list so the weapon
/// screens can unload them when they close.
/// </summary>
public class BanResourceTexture : MonoBehaviour {
	public static List<Texture2D> list = new List<Texture2D>();

	public void Load(string name) {
		Texture2D tex = Resources.Load(name, typeof(Texture2D)) as Texture2D;
		if(tex != null && !list.Contains(tex))
			list.Add(tex);
		GetComponent<Renderer>().material.mainTexture = tex;
	}
}
