/*
 * The camera renders every frame into a screen-sized RenderTexture that is shown as the main
 * texture on each TrShowObj. It follows TrTarget in x and y while keeping its own z.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CSTakePhoto : MonoBehaviour {
	public Transform TrTarget;
	public Transform[] TrShowObj;
	RenderTexture buffer;
	int capacity;
	public float DistanceGap = 1;
	Vector3 lastPhotoPos = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		capacity = TrShowObj.Length;
		buffer = new RenderTexture(Screen.width, Screen.height, 0);
		Begin();
	}
	
	private void Begin()
	{
		this.GetComponent<Camera>().targetTexture = buffer;
		for (int i =0; i< capacity; i++)
		{
			TrShowObj[i].GetComponent<Renderer>().material.SetTexture("_MainTex", buffer);
			// Each later object is fainter: indexes 0 to 3 get alpha 0.4, 0.3, 0.2 and 0.1.
			TrShowObj[i].GetComponent<Renderer>().material.SetFloat("_Alpha", 0.4f - i * 0.1f);
		}
		
		GetComponent<Camera>().enabled = true;
	}
	
	private void End()
	{
		GetComponent<Camera>().enabled = false;
	}
	// Update is called once per frame
	void Update () {
		lastPhotoPos = GetComponent<Camera>().transform.position;
		lastPhotoPos.x = TrTarget.position.x;
		lastPhotoPos.y = TrTarget.position.y;
		GetComponent<Camera>().transform.position = lastPhotoPos;
	}
}
