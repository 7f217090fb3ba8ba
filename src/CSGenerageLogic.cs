using UnityEngine;

public class CSGenerageLogic : MonoBehaviour {
	public GameObject p_rain;
	// Use this for initialization
	void Start () {
        // The string must match the method name.
        InvokeRepeating("InitRain", 0, 0.1f);
	}
	
	// Update is called once per frame
	void Update () {

	}

    void  InitRain () {
        // Integer Range excludes the max, so offsets run -100..199 and depth -130..-31.
        Instantiate(p_rain, new Vector3(Camera.main.transform.position.x + Random.Range(-100, 200), 70, Random.Range(-130, -30)), Quaternion.Euler(0, 0, -20));
	}
}
