/*
 * Fades a canvas group to transparent, then deactivates its game object; iTween drives the fade
 * and calls back by method name.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class BanAlert : MonoBehaviour
{

	#region variable

	public CanvasGroup		canvasGroup;

	public bool				isVisible = true;

	#endregion

	#region Tween Methods

	public void DisableVisible(float time = 0.5f)
	{
		if(isVisible)
		{
			// Flipped before the tween starts so repeated calls, during or after the fade, start
			// no second tween.
			isVisible = !isVisible;
			Hashtable argsTween = new Hashtable();
			argsTween.Add("time",time);
			argsTween.Add("from",canvasGroup.alpha);
			argsTween.Add("to",0.0f);
			argsTween.Add("onupdatetarget",this.gameObject);
			argsTween.Add("onupdate","_OnTweenUpdate");
			argsTween.Add("oncompletetarget",this.gameObject);
			argsTween.Add("oncomplete","_OnTweenComplete");
			iTween.ValueTo(this.gameObject,argsTween);
		}
	}

	void _OnTweenUpdate(float alpha)
	{
		canvasGroup.alpha = alpha;
	}

	void _OnTweenComplete()
	{
		this.gameObject.SetActive(false);
	}

	#endregion

}
