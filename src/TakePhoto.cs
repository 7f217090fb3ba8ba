/*
 * Takes periodic snapshots of a target with this camera into a ring of render textures and shows
 * each one on a matching display object. Capture and display alternate frames. One frame moves the
 * camera over the target, points it at the next buffer and enables it for that frame's render. The
 * next frame disables the camera and puts that texture on the display object at the target's
 * position.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class TakePhoto : MonoBehaviour {

	public Transform TrTarget;
	public Transform[] TrShowObj;
	//每次拍照的间隔
	public float timeGap = 1;
	
	private RenderTexture[] buffers = null;
	//缓存区大小.
	private int capacity = 0;
	//下一次拍照的剩余时间
	private float currentTime = 0;
	//当前拍摄的照片含义.
	private bool isPhotoTaken = false;
	//当前拍照的序号.
	private int idx = -1;
	//上一次照片的位置
	private Vector3 lastPhotoPos = Vector3.zero;
	// Use this for initialization
	void Start () {
		// One screen-sized buffer per display object, with no depth buffer. TrShowObj needs at
		// least one entry.
		capacity = TrShowObj.Length;
		buffers = new RenderTexture[capacity];
		for(int i = 0; i < capacity; i++){
			buffers[i] = new RenderTexture(Screen.width, Screen.height, 0);
		}
		Begin();
	}
	
	private void Begin(){
		GetComponent<Camera>().enabled = false;
		// currentTime starts at 0, so the first capture is armed on the first Update.
		currentTime = 0;
		idx = -1;
		isPhotoTaken = false;
	}
	
	private void End(){
		GetComponent<Camera>().enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isPhotoTaken){
			currentTime -= CSNinja.adjustDeltaTime;
			if(currentTime <= 0){
				currentTime = timeGap;
				// The camera keeps its own z and takes the target's x and y. The saved position
				// then gets the target's z, so the display object is placed at the target itself.
				lastPhotoPos = GetComponent<Camera>().transform.position;
				lastPhotoPos.x = TrTarget.position.x;
				lastPhotoPos.y = TrTarget.position.y;
				GetComponent<Camera>().transform.position = lastPhotoPos;
				lastPhotoPos.z = TrTarget.position.z;
				idx ++;
				// Wraps the index into a ring: with three buffers the sequence is 0, 1, 2, 0.
				if(idx < 0 || idx >= capacity){
					idx = 0;
				}
				GetComponent<Camera>().targetTexture = buffers[idx];
				GetComponent<Camera>().enabled = true;
				isPhotoTaken = true;
			}
		}
		else{
			// By now the camera has rendered into buffers[idx], so disabling it stops further
			// renders into that texture.
			GetComponent<Camera>().enabled = false;
			Material mat = TrShowObj[idx].GetComponent<Renderer>().material;
			mat.SetTexture("_MainTex", buffers[idx]);
			mat.SetFloat("_Alpha", 1);
			TrShowObj[idx].position = lastPhotoPos;
			isPhotoTaken = false;
		}
	}
}
