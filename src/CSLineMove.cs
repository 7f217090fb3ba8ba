/*
 * Scrolls a strip of line objects to the right at a speed set by the game's move rate, and hides
 * each line once it falls left of TrLineEnd. When the camera gets more than flEndX ahead, the
 * strip jumps forward by flStartX and the lines are shown or hidden again as a group. lastLine
 * lets the per-frame hiding scan resume where it stopped last frame.
 */
using UnityEngine;

public class CSLineMove : MonoBehaviour {

	public float flStartX;
	public float flEndX;
	public int lastLine;
	public GameObject[] allLines;

	public Transform TrLineEnd;
	public GameObject parBG0;
	public Transform TrNinja;

	// Use this for initialization
	void Start () {
		lastLine = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{

        if (PublicHolder.Instance.GlobalData == null)
            return;
        
		if ( PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming )
		{
			// The scan stops at the first line at or right of TrLineEnd. It relies on allLines
			// being ordered by increasing x, so that every earlier line is already hidden.
			for( int i = lastLine; i < allLines.Length; i++ )
			{
				Vector3 v3PosLine = allLines[i].transform.position;

				if( v3PosLine.x >= TrLineEnd.position.x )
				{
					lastLine = i;
					break;
				}
				else
				{
					allLines[i].GetComponent<Renderer>().enabled = false;
				}
				
			}
			
			if( CSNinja.singleNinja.isDying == false )
			{
				if( CSNinja.isOpenRush == true || CSNinja.singleNinja.isOnBoosting )
				{
					// Both branches use the same speed. For example, with base rate 20 and move
					// rate 2, the strip moves 100 - 40 = 60 units per unit of adjusted time.
					transform.position += Vector3.right * CSNinja.adjustDeltaTime * ( 100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate );
				}
				else
				{
					transform.position += Vector3.right * CSNinja.adjustDeltaTime * ( 100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate );
				}
			}
			
			Vector3 camPos = Camera.main.transform.position;
			// Recycling moves the strip forward and resets lastLine to 0, so the next frame's scan
			// starts from the first line again.
			if( camPos.x - transform.position.x > flEndX )
			{
				transform.position = new Vector3( transform.position.x + flStartX, 
				                                 transform.position.y,
				                                 transform.position.z );
				
				lastLine = 0;
				if( PublicHolder.Instance.GlobalData.isLineDeactive == false )
				{
					ActiveAllLines();
				}
				else
				{
					DeactiveAllLines();
				}
				
			}
		}
	
	}

	/// <summary>
	/// Turns on every line's renderer. When fireflies are on, it also adds a parBG0 effect on every
	/// fifth line (indices 0, 5, 10, and so on), placed 30 units toward negative z and parented to
	/// that line.
	/// </summary>
	public void ActiveAllLines()
	{
		for( int i = 0; i < allLines.Length; i++ )
		{
			allLines[i].GetComponent<Renderer>().enabled = true;

			if( PublicHolder.Instance.GlobalData.isFireFly && i % 5 == 0 )
			{
				GameObject go = (GameObject)Instantiate( parBG0,
				                                         allLines[i].transform.position + new Vector3( 0, 0, -30 ),
				                                         Quaternion.identity );
				go.GetComponent<CSParBG0>().TrNinja = TrNinja;
				go.transform.parent = allLines[i].transform;
			}
		}//endfor

		lastLine = 0;
	}

	public void DeactiveAllLines()
	{
		for( int i = 0; i < allLines.Length; i++ )
		{
			allLines[i].GetComponent<Renderer>().enabled = false;
		}
	}
}
