using UnityEngine;

/// <summary>
/// Bamboo spear that waits in the level; on entering the screen it is re-parented to the camera
/// (isChangeParent) and flies at the spot where the ninja was.
/// </summary>
public class CSEnemy_flyBamAim : CSEnemy {
	public bool isChangeParent;
	const float Speed = 250f;
	Vector3 dir;

	protected override void Move() {
		if (isChangeParent) {
			myTrans.position += dir * Speed * CSNinja.adjustDeltaTime;
			return;
		}
		base.Move();
		if (myTrans.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x) {
			isChangeParent = true;
			myTrans.parent = Camera.main.transform;
			dir = (CSNinja.singleNinja.transform.position - myTrans.position).normalized;
		}
	}
}
