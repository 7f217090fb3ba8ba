/*
 * Moves this object toward Target plus Offset each frame. It snaps when SmoothTime is 0; otherwise
 * it lerps each axis by adjustDeltaTime times SmoothTime. The target's y is scaled by fYFactoer,
 * and NotFollowY keeps the current height. Nothing moves while Target is null.
 */
using UnityEngine;

public class CSFollowPos : MonoBehaviour {
	public Transform		Target;
	public Vector3			Offset;
	
	public float 			SmoothTime;
	
	public bool 			NotFollowY;

	Vector3 				SavePos;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(Target != null)
		{
			if(SmoothTime == 0)
			{
				transform.position	= Target.position + Offset;
			}
			else
			{
				SavePos.x = Mathf.Lerp(transform.position.x, Target.position.x + Offset.x, CSNinja.adjustDeltaTime * SmoothTime );
				// Example: target y 10, factor 0.5 and offset 2 aim at y 7. The snap branch
				// ignores both fYFactoer and NotFollowY.
				SavePos.y = Mathf.Lerp(transform.position.y, Target.position.y * fYFactoer + Offset.y , CSNinja.adjustDeltaTime * SmoothTime );	
				SavePos.z = Mathf.Lerp(transform.position.z, Target.position.z + Offset.z, CSNinja.adjustDeltaTime * SmoothTime );	
				
				if(NotFollowY)
				{
					SavePos.y = transform.position.y;
				}

				// Mathf.Lerp clamps its factor to 1, so a step of SmoothTime times delta of 1 or
				// more lands exactly on the target.
				transform.position = SavePos;
			}
		}
	}
	
	public float fYFactoer = 1.0F;
}
