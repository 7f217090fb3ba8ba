using UnityEngine;

/// <summary>Score popup "+iScoreAdd" that rises and fades out; larger for Sigui's fire.</summary>
public class CSEnemyToScore : MonoBehaviour {
	public int iScoreAdd;
	public bool isSiguiFire;
	public SpriteText STScore;

	void Start() {
		STScore.Text = "+" + iScoreAdd;
		if (isSiguiFire) {
			transform.localScale = transform.localScale * 1.5f;
		}
		Destroy(gameObject, 1f);
	}

	void Update() {
		transform.position += Vector3.up * 40f * Time.deltaTime;
	}
}
