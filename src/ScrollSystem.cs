/*
 * Sets up a second camera that renders a ScrollList inside a screen window bounded by the four
 * borders, and forwards list gestures to overridable handlers. Init runs once from Awake: it
 * scales the borders, resizes the camera to the list's height, places the list's top-left corner
 * at the view's top-left, and turns the borders into the camera's viewport rect.
 */
using UnityEngine;

public class ScrollSystem : MonoBehaviour {
	public const float F_StardardCameraSize = 120;

	public ScrollList scrollList;
	public GameObject prefab_Cube;
	public Camera uiCamera;

	public float leftBorder = -1;
	public float rightBorder = 1;
	public float upBorder = 1;
	public float downBorder = -1;

	virtual public void OnTap( int index)
	{
		Debug.Log("tap:" + index);
	}

	virtual public void OnHold( int index)
	{
		Debug.Log("hold:" + index);
	}

    virtual public void OnReadIcon(BanWeaponIcon icon, BanWeapon weapon)
    {
        Debug.Log("OnReadIcon");
    }

	// Use this for initialization
	void Awake () {
		Init();
	}
	
	void Init () {
        // This is the main camera's normalised viewport height; for example, 0.5 halves every
        // border.
        float CurrentToScale = Camera.main.rect.size.y;

		leftBorder *= CurrentToScale;
		rightBorder *= CurrentToScale;
		upBorder *= CurrentToScale;
		downBorder *= CurrentToScale;

        float orthographicSize = uiCamera.orthographicSize;

        float cameraSize_Height = scrollList.f_HeightInWorld;
        float cameraSize_Width = scrollList.f_HeightInWorld * Screen.width / Screen.height;

		uiCamera.orthographicSize = cameraSize_Height / 2;

        // The old orthographicSize was read before it was overwritten. For example, old size 60
        // with a list 240 high gives 120/240 = 0.5, so every border doubles.
        float cameraSize_Radio = orthographicSize * 2 / cameraSize_Height;

		leftBorder /= cameraSize_Radio;
		rightBorder /= cameraSize_Radio;
		upBorder /= cameraSize_Radio;
		downBorder /= cameraSize_Radio;

		uiCamera.transform.localPosition = new Vector3(0, 0, -10);
		scrollList.transform.localPosition = new Vector3(-scrollList.f_WidthInWorld/2, cameraSize_Height/2, 0);
		
		// Converts the borders into viewport fractions of a view centred on the origin. For
		// example, height 240 on a 16:9 screen gives a width of about 426.7, so leftBorder -100
		// yields sx ≈ 0.27.
		float sx = (leftBorder - (-cameraSize_Width/2)) / cameraSize_Width;
		float sy = (downBorder - (-cameraSize_Height/2)) / cameraSize_Height;
		float width = Mathf.Abs(rightBorder - leftBorder) / cameraSize_Width;
		float height = Mathf.Abs(upBorder - downBorder) / cameraSize_Height;
		uiCamera.rect = new Rect(sx, sy, width, height);

		scrollList.myOnTapDeletate += OnTap;
		scrollList.myOnHoldDelegate += OnHold;
        scrollList.myOnReadIconDelegate += OnReadIcon;
	}

	/// <summary>
	/// Draws the border rectangle offset by this object's position. In play mode, after Init, it
	/// shows the scaled borders.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		Vector3 pos = transform.position;
		Gizmos.DrawLine(new Vector3(leftBorder + pos.x, upBorder + pos.y, 0), new Vector3(rightBorder + pos.x, upBorder + pos.y, 0));
		Gizmos.DrawLine(new Vector3(leftBorder + pos.x, downBorder + pos.y, 0), new Vector3(rightBorder + pos.x, downBorder + pos.y, 0));
		Gizmos.DrawLine(new Vector3(leftBorder + pos.x, upBorder + pos.y, 0), new Vector3(leftBorder + pos.x, downBorder + pos.y, 0));
		Gizmos.DrawLine(new Vector3(rightBorder + pos.x, upBorder + pos.y, 0), new Vector3(rightBorder + pos.x, downBorder + pos.y, 0));
	}
}
