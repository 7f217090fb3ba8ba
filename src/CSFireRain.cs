/*
 * Spawns waves of fire above FireUpPos. ShotFire queues FireShot0 onward by name through Invoke,
 * each after a random 0.3 to 1.0 seconds, then reschedules itself one second later while waves
 * remain. Each FireShot places a fire at the centre, shifted by its index times iX plus a small
 * random offset, and rotates it 130 degrees. It then parents the fire under TrParent and hands it
 * TrNinja.
 */
using UnityEngine;

public class CSFireRain : MonoBehaviour {
	
	//火雨主脚本
	
	//火雨中心点
	public Transform FireUpPos;
	//忍着的Transform 因为要把其传到火的脚本中
	public Transform TrNinja;
	//火的prefab
	public GameObject p_fire;
	//生成火对象
	private GameObject theFire;
	//火的parent
	public Transform TrParent;
	//火雨的波数
	public int iFireWave;
	//每波火雨中火的数量
	public int iFireNum;
	//每波火雨横坐标的调整
	public int iX;
	
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	
	

	
	public void ShotFire() {
		
		//调整横坐标
		iX = 300/iFireNum;
		
		if (iFireWave > 0)
		{
			for(int i = 0; i < iFireNum; i++)
			{
				Invoke("FireShot" + i, Random.Range(0.3f, 1.0f));
			}
		}
		
		// Example: starting with 3 waves, the calls spawn at 0 s, 1 s and 2 s, leaving 2, 1 and 0,
		// and the third call schedules nothing more.
		iFireWave -= 1;
		
		if (iFireWave > 0)
		Invoke("ShotFire", 1.0f);
	}
	
	void FireShot0()
	{
		// Random.Range with int arguments excludes the upper bound, so the offset is -10 to 9.
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot1()
	{
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX + iX * 1, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot2()
	{
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX + iX * 2, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot3()
	{
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX + iX * 3, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot4()
	{
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX + iX * 4, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
	void FireShot5()
	{
		int iRandomX = Random.Range(-10,10);
	    theFire = (GameObject)Instantiate(p_fire, FireUpPos.transform.position + new Vector3(iRandomX + iX * 5, 0, 0), Quaternion.Euler(0,0,130));
		theFire.transform.parent = TrParent.transform;
		theFire.GetComponent<CSFire>().TrNinja = TrNinja;
	}
}
