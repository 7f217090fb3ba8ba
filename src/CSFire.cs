/*
 * Drives one fire of the fire rain. It moves by a fixed per-second velocity scaled with
 * CSNinja.adjustDeltaTime and destroys itself below local y -200. On hitting a collider whose tag
 * contains "enemy" but not "ninja", it sends DestroySelf and asks the ninja to turn the enemy into
 * energy. TrNinja is set by CSFireRain when the fire is spawned.
 */
using UnityEngine;

public class CSFire : MonoBehaviour {
	
	//火雨中单个火的脚本
	
	//每秒的横向和纵向移动量
	public float flXvalue;
	public float flYvalue;
	
	Transform	myTrans;
	
	//忍者的Transform
	public Transform TrNinja;
	public Transform TrFire;
	
	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {
		
		myTrans.position += new Vector3(flXvalue * CSNinja.adjustDeltaTime, flYvalue * CSNinja.adjustDeltaTime, 0);
		
		//落出屏幕后销毁
		if(myTrans.localPosition.y < -200) {
			Destroy(gameObject);
		}
	}
	
	void OnTriggerEnter(Collider collider) {
		
		if(collider.tag.Contains("enemy") && !collider.tag.Contains("ninja")) {
			
			if(collider.gameObject.activeSelf) {
				collider.gameObject.SendMessage("DestroySelf");
			}
			
			//敌人转换成能量
			if(PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject)) {
				TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position, 3, false, false);
			} else {
				TrNinja.GetComponent<CSNinja>().EnemyTurnToEnergy(transform.position, 3, true, false);
			}
		}
	}
}
