/*
 * Shows a progress bar by sliding its texture and moving it along X in step with a fraction.
 */
using UnityEngine;

public class CSSkillProgress : MonoBehaviour {

	public Transform TrProgress;

	public float fStartX = 0;

	public float fDis = 0;

	// Use this for initialization
	void Start () {
			
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// percent is used as given, with no clamping; for example, fStartX 0, fDis 4 and percent 0.25
	/// give x = 1 and a texture offset of 0.75.
	/// </summary>
	public void ShowProgress(float percent)
	{
		PublicHolder.Instance.GlobalData.Logger(" show progress "+percent);
		TrProgress.gameObject.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(1f-percent,0);
		TrProgress.localPosition = new Vector3(fStartX+fDis*percent,TrProgress.localPosition.y,TrProgress.localPosition.z);
	}
}
