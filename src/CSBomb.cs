/*
 * Explodes a falling physics bomb: at y -45 or below while still moving downward, or when an
 * nj_dart enters its trigger, it spawns the explosion and destroys itself, plus the dart.
 */
using UnityEngine;


public class CSBomb : MonoBehaviour
{
	private Transform myTrans;
	public GameObject p_bombExplo;
	// Use this for initialization
	void Start()
	{
		myTrans = this.transform;
	}
	
	// Update is called once per frame
	void Update()
	{
		if(myTrans.position.y <= -45f) {
			
			if(this.GetComponent<Rigidbody>().velocity.y < 0) {
				
				Instantiate(p_bombExplo, myTrans.position, Quaternion.identity);
				
				Destroy(this.gameObject);
			}
		}
	}
	
	void OnTriggerEnter(Collider colider)
	{
		if(colider.tag == "nj_dart") {

			Instantiate(p_bombExplo, myTrans.position, Quaternion.identity);
			
			Destroy(colider.gameObject);

			Destroy(this.gameObject);

		}
	}
}
