/*
 * Runs an ice blade skill that spawns blades in pairs at a timed interval, starting DistanceGrow
 * units left of the enemy's fixed target and moving closer each round until the blade count is
 * used up. In each pair, one blade is tilted within 30 degrees of flat and the other is turned
 * about 180 degrees; both get random heights and are parented under the ninja's line container.
 * Every blade is tracked, so destroying the controller, which happens SkillTime+10 seconds after
 * start, also removes the blades.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceBladeController : MonoBehaviour
{

	public GameObject ObjIceBlade;

	private GameObject TheIceBlade;

	public int BladeMaxHeight;
	public int BladeMinHetght;

	public int IceBladeNum;

	public float InvokeTime;
    public float SkillTime;
	
	public Transform TrNinja;

	private int PicIndex;

	public float DistanceGrow;
    public float IceBladeGap;

	private List<GameObject> ListIceBlade = new List<GameObject>();

    public Transform TrFallPoint;

	// Use this for initialization
	void Start ()
	{
		ShowIceBlade ();
		Destroy (gameObject,SkillTime+10);
	}

	void ShowIceBlade ()
	{

        // Runs while IceBladeNum is zero or more and subtracts 2 each round. A count of 5 spawns
        // pairs at 5, 3 and 1, six blades in all, and a count of 0 still spawns one pair.
        if (IceBladeNum >= 0)
        {
            
            TheIceBlade = (GameObject)Instantiate(ObjIceBlade);

            TheIceBlade.transform.position = new Vector3(CSNinja.singleNinja.csEnemy.TrFixTarget.transform.position.x - DistanceGrow, -53, 0);
            TheIceBlade.transform.parent = TrNinja.GetComponent<CSNinja>().TrLinesContainer;
            TheIceBlade.transform.localEulerAngles = new Vector3(0, 0, Random.Range(-30f, 30f));
            TheIceBlade.GetComponent<CSIceBlade>().Height = Random.Range(BladeMinHetght, BladeMaxHeight);

            ListIceBlade.Add(TheIceBlade);


            TheIceBlade = (GameObject)Instantiate(ObjIceBlade);

            TheIceBlade.transform.position = new Vector3(CSNinja.singleNinja.csEnemy.TrFixTarget.transform.position.x - DistanceGrow, -53, 0);
            TheIceBlade.transform.parent = TrNinja.GetComponent<CSNinja>().TrLinesContainer;
            TheIceBlade.transform.localEulerAngles = new Vector3(0, 0, Random.Range(150f, 210f));
            TheIceBlade.GetComponent<CSIceBlade>().Height = Random.Range(BladeMinHetght, BladeMaxHeight);

            ListIceBlade.Add(TheIceBlade);

            // Distance shrinks by 5 per round until it reaches about 100, e.g. 112 → 107 → 102 →
            // 100. A value of exactly 105 matches neither branch and stays 105.
            if (DistanceGrow > 105)
            {
                DistanceGrow -= 5;
            }
            else if (DistanceGrow > 100 && DistanceGrow < 105)
            {
                DistanceGrow = 100;
            }

            IceBladeNum -= 2;

            // Schedules the next round. Rescheduling stops once the count goes negative.
            Invoke("ShowIceBlade", InvokeTime);

        }
	}

	void OnDestroy ()
	{
		foreach (GameObject temp in ListIceBlade) 
		{
			if(temp != null)
			Destroy(temp);
		}
	}
}
