/*
 * Loads a Texture2D from Resources and shows an instantiated copy on this object's Renderer
 * material. Each load first unloads the previous resource and destroys the previous copy, and
 * OnDestroy releases both. OnEnable may load up to three times in a row, and the last successful
 * load is shown.
 */
using UnityEngine;

public class CSReuseablePicture : MonoBehaviour
{	
	public string sPicName;
	public string sPrefix;

	Texture2D thePic;
	UnityEngine.Object ReuseablePic;

	public SwordName theSwordName;
	
	/// <summary>
	/// A negative value skips the index load in OnEnable.
	/// </summary>
	public int iDefaultIndex = -1;

	void OnEnable()
	{
		if(iDefaultIndex >= 0)
		{
			DoAnim(iDefaultIndex);
		}

		if(theSwordName != SwordName.slingshot)
		{
			DoAnim((int)theSwordName);
		}

		if(!string.IsNullOrEmpty(sPicName))
		{
			DoAnim(string.Empty, true);
		}
	}

	public void DoAnim(int _idx)
	{
		if(ReuseablePic != null)
		{
			Resources.UnloadAsset(ReuseablePic);
		}
		// Example: sPrefix "pic" with index 3 loads "pic3". If the load fails the method returns,
		// and the previous copy stays on the material.
		ReuseablePic = (Texture2D)Resources.Load(sPrefix + _idx.ToString(), typeof(Texture2D));
		if(ReuseablePic == null)
		{
			return ;
		}
		if(!GetComponent<Renderer>().enabled)
		{
			GetComponent<Renderer>().enabled = true;
		}
		if(thePic != null)
		{
			Destroy(thePic);
		}
		thePic = Instantiate( ReuseablePic ) as Texture2D;
		GetComponent<Renderer>().material.mainTexture = thePic;
	}

	public void DoAnim(string _idx, bool isPreLoad = false)
	{
		if(ReuseablePic != null)
		{
			Resources.UnloadAsset(ReuseablePic);
		}
		// With isPreLoad set, _idx is ignored and sPicName is loaded instead.
		if(!isPreLoad)
		{
			ReuseablePic = (Texture2D)Resources.Load(sPrefix + _idx, typeof(Texture2D));
		}
		else
		{
			ReuseablePic = (Texture2D)Resources.Load(sPicName, typeof(Texture2D));
		}
		if(ReuseablePic == null)
		{
			return ;
		}
		if(!GetComponent<Renderer>().enabled)
		{
			GetComponent<Renderer>().enabled = true;
		}
		if(thePic != null)
		{
			Destroy(thePic);
		}
		thePic = Instantiate( ReuseablePic ) as Texture2D;
		GetComponent<Renderer>().material.mainTexture = thePic;
	}

	void OnDestroy()
	{
		if(thePic != null)
		{
			Destroy( thePic );
		}

		if(ReuseablePic != null)
		{
			Resources.UnloadAsset(ReuseablePic);
		}
	}
}
