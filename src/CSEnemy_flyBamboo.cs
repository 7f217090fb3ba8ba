using UnityEngine;

/// <summary>
/// Bamboo that flies left at the ninja once on screen. The ninja disables it when it sticks in him.
/// </summary>
public class CSEnemy_flyBamboo : CSEnemy {
	const float Speed = 150f;

	protected override void Move() {
		base.Move();
		if (myTrans.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x) {
			myTrans.position -= Vector3.right * Speed * CSNinja.adjustDeltaTime;
		}
	}
}
