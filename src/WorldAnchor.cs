using UnityEngine;

public class WorldAnchor : MonoBehaviour {
	/// <summary>
	/// The UI camera.
	/// </summary>
	public Camera uiCamera;

	/// <summary>
	/// The world object to anchor to.
	/// </summary>
	public Transform worldAnchor;

	public Vector2 offset = new Vector2(0f, 0f);

	private RectTransform _rectTransform;

	/// <summary>
	/// Counts frames so the position is re-copied for about the first 60 frames after enabling. It
	/// keeps only the world x and y.
	/// </summary>
	private int _frames;
 
	private void OnEnable() {
		_rectTransform = GetComponent<RectTransform>();
		_rectTransform.position = new Vector2(worldAnchor.transform.position.x, worldAnchor.transform.position.y);
	}

	void Update() {
		// _frames never resets, so re-enabling gets only the OnEnable copy.
		_frames++;
		if (_frames < 60) {
			OnEnable();
		}
	}

}
