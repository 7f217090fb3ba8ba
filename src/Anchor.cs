/*
 * Pins this object to the target's world position every LateUpdate, so it follows the target after
 * the target has moved that frame.
 */
using UnityEngine;

public class Anchor : MonoBehaviour
{
    public Transform target;
	public bool autoUnParent;

	public void OnEnable()
	{
		if(autoUnParent)
		{
			// Detaching keeps the world position but leaves the parent's scale baked into
			// localScale, so the scale is reset to one.
			this.transform.parent = null;
			this.transform.localScale = Vector3.one;
		}
	}

    public void LateUpdate()
    {
		this.transform.position = target.transform.position;
    }
}
