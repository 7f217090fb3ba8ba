/*
 * On start, parents this object to the main camera at offset vPosOnCamera.
 */
using UnityEngine;

public class CSSetParentToCamera : MonoBehaviour
{
	public Vector3 vPosOnCamera;

	// Use this for initialization
	void Start ()
	{
		transform.parent = Camera.main.transform;
		transform.localPosition = vPosOnCamera;
	}
}
