/*
 * Moves its object between two containers: Show reparents it under the enable container at ShowV3
 * without calling SetActive, and Hide reparents it under the disable container and deactivates it.
 */
using UnityEngine;

public class CSOnEnable : MonoBehaviour
{
	public Transform TrDisableContainer;
	public Transform TrEnableContainer;
	public Vector3 ShowV3;
	public int iOnEnableTag = -1;
	
	public void Show()
	{
		transform.parent = TrEnableContainer;
		transform.localPosition = ShowV3;		
	}
	
	public void Hide()
	{
		transform.parent = TrDisableContainer;
		gameObject.SetActive(false);
	}
}
