/*
 * While a ninja transform is assigned, spawns parExp at its own position and destroys itself as
 * soon as its x is no more than 50 units ahead of the ninja.
 */
using UnityEngine;

public class CSParBG0 : MonoBehaviour
{
	public Transform TrNinja;
	public ParticleAnimator parAnimatro;
	public GameObject parExp;
	
	private Transform myTrans;
	private bool isExplosure;
	
	void Start ()
	{
		isExplosure = false;
		myTrans = transform;
	}
	
	void Update ()
	{
	
		if(TrNinja != null)
		{
			Vector3 pos = myTrans.position;
			// At x 120 against a ninja at 80 the gap is 40, which triggers; an object already
			// behind the ninja triggers too.
			if(pos.x - TrNinja.position.x <= 50 && (!isExplosure))
			{
				Instantiate(parExp,transform.position,Quaternion.identity);
				Destroy(gameObject);
			}
		}
	}


}
