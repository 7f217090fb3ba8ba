/*
 * When clicked, raises onAttachedButtonClicked with this GameObject's name, if anything
 * subscribed.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSServerBtn : MonoBehaviour {
	public Text serverName;

	public event System.Action<string> onAttachedButtonClicked;
	
	public void Click()
	{
		if( onAttachedButtonClicked != null )
			onAttachedButtonClicked( gameObject.name );
	}
}
