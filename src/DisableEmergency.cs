/*
 * Hides the GameObject this component is on when Disable is called.
 */
using UnityEngine;

public class DisableEmergency : MonoBehaviour
{
	public void Disable()
	{
		// Deactivating also deactivates its children and stops this component's Update calls.
		gameObject.SetActive(false);
	}
}
