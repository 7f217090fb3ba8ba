using UnityEngine;

/// <summary>Bone on the road; once the ninja knocks it (isFalling) it tumbles down off the line.</summary>
public class CSEnemy_RoadBone : CSEnemy {
	public bool isFalling;

	protected override void Move() {
		base.Move();
		if (isFalling) {
			myTrans.position += Vector3.down * 200f * CSNinja.adjustDeltaTime;
			myTrans.Rotate(new Vector3(0f, 0f, 360f * CSNinja.adjustDeltaTime));
		}
	}
}
