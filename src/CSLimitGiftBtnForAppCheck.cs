/*
 * Holds inspector references to a button transform and its price text.
 */
using UnityEngine;

public class CSLimitGiftBtnForAppCheck : MonoBehaviour
{
	public Transform TrBtn;
	public SpriteText STPrice;
}
