/*
 * Holds inspector-assigned text fields and a camera-relative position for a material purchase
 * view.
 */
using UnityEngine;

public class CSBuyMaterial : MonoBehaviour
{
	public Vector3 vPosOnCamera;
	public SpriteText STHammerRequire;
	public SpriteText STHammerNeed;
	public SpriteText STHammerCurrent;
	public SpriteText STJadeRequire;
}
