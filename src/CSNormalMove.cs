/*
 * While the game is in the Gaming state, moves its object along +x each frame, and destroys it
 * once the main camera is more than 300 units ahead or the game is Completed.
 */
using UnityEngine;

public class CSNormalMove : MonoBehaviour
{
	private Transform myTrans;	
	
	void Start ()
	{
		myTrans = transform;
	}
	
	void Update ()
	{	
		// Without global data the method returns before the destroy check as well.
		if(PublicHolder.Instance.GlobalData == null)
		{
			return;
		}
		
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			// The speed is 100 minus base rate times move rate. A base of 10 and a rate of 5 give
			// 50 units per adjusted time unit, and a product above 100 moves the object left.
			myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100 - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
		}		
		
		Vector3 camPos = Camera.main.transform.position;
		if(camPos.x - myTrans.position.x > 300 || PublicHolder.Instance.GlobalData.theGameState == GameState.Completed)
		{
			Destroy (gameObject);
		}		
	}


}
