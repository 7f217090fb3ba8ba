/*
 * Holds a button reference and flags marking it as a Facebook or Google Plus button.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonLoadingHandler : MonoBehaviour
{
	public Button button;
	public bool isFacebookButton;
	public bool isGooglePlusButton;
}
