// Stand-in for the SpriteManager 2 PackedSprite (an animated sprite): plays its texture animations
// frame by frame on the engine loop.
using UnityEngine;

/// <summary>
/// Imitates SpriteManager 2's animated sprite by only counting frames up to the last one; unlike
/// the real sprite, nothing drawn on screen changes.
/// </summary>
public class UVAnimation_Multi {
	public string name;
	public float framerate = 15f;
	public int frameCount = 1;
	public Vector2 pixelSize;
}

public class PackedSprite : MonoBehaviour {
	public UVAnimation_Multi[] textureAnimations = new UVAnimation_Multi[0];
	public int defaultAnim;
	public float width, height;
	public bool clipped;
	int curAnim = -1, curFrame;
	float frameTime;
	bool animating;

	void Start() {
		if (curAnim < 0 && defaultAnim < textureAnimations.Length) PlayAnim(defaultAnim);
	}

	public void PlayAnim(int index) {
		if (index < 0 || index >= textureAnimations.Length) return;
		curAnim = index;
		curFrame = 0;
		frameTime = 0;
		animating = textureAnimations[index].frameCount > 1;
	}

	// Starts the animation unless it is already the one playing.
	public void DoAnim(int index) {
		if (curAnim != index || !animating) PlayAnim(index);
	}

	public void CalcSize() {
		if (curAnim < 0) return;
		width = textureAnimations[curAnim].pixelSize.x;
		height = textureAnimations[curAnim].pixelSize.y;
	}

	public void Unclip() {
		clipped = false;
		CalcSize();
	}

	void Update() {
		if (!animating) return;
		UVAnimation_Multi anim = textureAnimations[curAnim];
		frameTime += Time.deltaTime;
		float step = anim.framerate > 0 ? 1f / anim.framerate : 0f;
		while (animating && frameTime >= step) {
			frameTime -= step;
			if (++curFrame >= anim.frameCount - 1) {
				curFrame = anim.frameCount - 1;
				animating = false;
			}
		}
	}
}
