using UnityEngine;

public class HideMeshrendere : MonoBehaviour
{
	// Use this for initialization
	void Start () {
		// This throws if no Renderer is attached; only drawing stops, and scripts and colliders
		// keep running.
		GetComponent<Renderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
