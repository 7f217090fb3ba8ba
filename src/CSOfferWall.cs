/*
 * A static flag gates whether RequestCoins asks InterstitialHandler for new jade coins; the flag
 * starts true, CheckedCoins clears it and CheckCoins sets it again.
 */
using UnityEngine;

public class CSOfferWall : MonoBehaviour
{
	public GameObject jadeObjOne;
	public GameObject jadeObjTwo;
	public GameObject purchaseElements;
	public GameObject purchaseBonus;
	
	static bool checkCoins = true;
	void Start ()
	{		
	}

	public static void CheckCoins()
	{
		CSOfferWall.checkCoins = true;
	}

	public static void CheckedCoins()
	{
		CSOfferWall.checkCoins = false;
	}
	
	public static void RequestCoins()
	{
		if(!CSOfferWall.checkCoins)
		{
			return;
		}
		
		InterstitialHandler.RequestNewCoins("null", "Jade", "jade");
	}
	
	public void ClickOfferWall()
	{
		InterstitialHandler.ShowOfferWall(null);
	}	
}
