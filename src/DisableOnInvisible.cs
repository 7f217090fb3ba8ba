/*
 * Each frame, enables the referenced component only while this rect's vertical span overlaps the
 * bound rect, using world corners. Horizontal position is ignored.
 */
using UnityEngine;

public class DisableOnInvisible : MonoBehaviour {

	public RectTransform boundRect;
	public MonoBehaviour component;

	private RectTransform _rt;

	void Update () {
		if(boundRect == null)
		{
			return;
		}
		if(component == null )
		{
			return;
		}
		if(_rt == null)
		{
			_rt = GetComponent<RectTransform>();
		}
		Vector3[] _b = new Vector3[4];
		boundRect.GetWorldCorners(_b);

		Vector3[] _m = new Vector3[4];
		_rt.GetWorldCorners(_m);

		// World corners run bottom-left, top-left, top-right, bottom-right. So [0].y is the bottom
		// edge and [1].y is the top edge.
		if(_m[1].y < _b[0].y  || _m[0].y > _b[1].y)
		{
			component.enabled = false;
		}
		else
		{
			component.enabled = true;
		}
	}

}
