using UnityEngine;

/// <summary>
/// Moves the ride dragon across the view when it comes for a new scene (DragonStartToMove);
/// InitDragon hands it back to the ninja, who steers it himself.
/// </summary>
public class CSDragonMove : MonoBehaviour {
	bool isMoving;

	public void InitDragon() {
		isMoving = false;
	}

	public void DragonStartToMove() {
		isMoving = true;
		transform.localPosition = new Vector3(-400f, 60f, 200f);
	}

	void Update() {
		if (isMoving) {
			transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(-60f, 60f, 200f), 3f * Time.deltaTime);
		}
	}
}
