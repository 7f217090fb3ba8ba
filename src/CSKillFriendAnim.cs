using UnityEngine;

/// <summary>Friend-kill streak banner; STKillNum shows the day's count. Removed after its animation.</summary>
public class CSKillFriendAnim : MonoBehaviour {
	public SpriteText STKillNum;

	void Start() {
		Destroy(gameObject, 2f);
	}
}
