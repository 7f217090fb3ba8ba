/*
 * Shows a locked sprite on this Image while player_level is below 20, then polls every frame and
 * swaps to the unlocked sprite once the level reaches 20.
 */
using UnityEngine.UI;
using UnityEngine;

public class WarpModeLockSprite : MonoBehaviour {
	
	public Sprite warpModeLockSprite; 
	public Sprite warpModeUnlockSprite;
	
	private bool canSwitch = false;
	// Use this for initialization
	void Start () {
		// At 20 or above at Start, the Image keeps whatever sprite it already had, and canSwitch
		// stays false.
		if(AnalyticsEventVariables.player_level < 20)
		{
			this.GetComponent<Image>().sprite = warpModeLockSprite;
			canSwitch = true; 
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(AnalyticsEventVariables.player_level >= 20 && canSwitch)
		{
			UnlockWarpModeSprite();
		}
	}
	
	private void UnlockWarpModeSprite()
	{
		// Clearing canSwitch makes the swap happen only once.
		canSwitch = false;
		this.GetComponent<Image>().sprite = warpModeUnlockSprite; 
	}
}
