/*
 * Shows a sprite from Resources at the path prefix + spriteName on an Image. A static cache shared
 * by all instances is keyed by that combined path. Results are optionally resized to native size.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DynamicImage : MonoBehaviour {
	public Image image;
	public string prefix = string.Empty;
	public string spriteName = string.Empty;
	public bool loadOnEnable;
	public bool autoResize;
	
	/// <summary>
	/// The key is the plain concatenation, so prefix "a/" with name "b" and prefix "a" with name
	/// "/b" share one entry.
	/// </summary>
	static Dictionary<string, Sprite> _spriteCache = new Dictionary<string, Sprite>();
	
	void OnEnable()
	{
		if(loadOnEnable)
		{
			SetSprite();
		}
	}
	
	void OnDestroy()
	{
	}
	
	public void SetSprite()
	{
		if(_spriteCache.ContainsKey(prefix + spriteName))
		{
			image.sprite = _spriteCache[prefix + spriteName];
		}
		else
		{
			// Resources.Load returns null when nothing is found, and that null is cached too, so a
			// missing path is never retried.
			Sprite spr = Resources.Load<Sprite>(prefix + spriteName);
			image.sprite = spr;
			_spriteCache.Add(prefix + spriteName, spr);
		}
		
		// SetNativeSize runs on every call, including cache hits.
		if(autoResize)
			image.SetNativeSize();
	}
	
	public void SetSprite(string spritename)
	{
		spriteName = spritename;
		SetSprite();
	}
	
	public void SetSprite(string prefix, string spritename)
	{
		this.prefix = prefix;
		spriteName = spritename;
		SetSprite();
	}
}
