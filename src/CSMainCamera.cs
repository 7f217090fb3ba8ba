/*
 * Moves the game camera and writes screen-dependent limits into the shared PublicHolder global
 * data. Awake caps the frame rate at 60 and pushes both cameras' near clip planes to -1000. It
 * then sets the widescreen flag and horizontal limits from the aspect ratio, and assigns the
 * background materials' shader. Update either trails the target during play or, when the UI camera
 * move flag is set, scrolls the main camera right, and it also runs down the button-click
 * cooldown.
 */
using UnityEngine;

public class CSMainCamera : MonoBehaviour {
	[Header("uGUI Port Variables")]
	public Transform hudTopLeftRoot, hudTopRightRoot;
	public Transform menuTopLeftRoot, menuTopRightRoot, menuBottomLeftRoot, menuBottomRightRoot;
	//===========
	[Header("Other Variables")]
	public Transform TargetNinja; 
	Transform Target; 
	public Vector3 Offset; 
	public float offsetX; 
	public float offsetY; 

	int intCameraYOrigin;
	public int smoothTime;
	public Transform TrUICamera;
	public Transform TrTestPos;
	Vector3 SavePos;
	//==========
	public Material[] MatBackground;
	public Shader shaderWithColor;
	public Shader shaderWithNoColor;

	public GameObject TTrActivityCode;
	//==============

	bool isUseShaderWithColor;

	private void Awake ()
	{
		isUseShaderWithColor = false;

		Application.targetFrameRate = 60;

		float width = Screen.width;
		float height = Screen.height;

		TrUICamera.GetComponent<Camera>().nearClipPlane = -1000;
		GetComponent<Camera>().nearClipPlane = -1000;
		float rate = width / height;

		isUseShaderWithColor = true;
		
		// Ratios of 1.67 and above are flagged widescreen here; the chain below only adds limits
		// and never clears the flag.
		if(rate >= 1.67f)
		{
			PublicHolder.Instance.GlobalData.widescreen = true;
		}

		// The bands are narrow: 1920x1080 gives 1.778, the 16:9 band with -198 and 190, while
		// 2048x1536 gives 1.333, the 4:3 values -164 and 154, which any unmatched ratio also gets.
		if(rate>1.65f && rate<1.67f)
		{
			PublicHolder.Instance.GlobalData.iLeftLimit = -184;
			PublicHolder.Instance.GlobalData.iRightLimit = 175;
		}

		else if(rate>1.77f && rate<1.79f)
		{
			//16:9
			PublicHolder.Instance.GlobalData.widescreen = true;
			PublicHolder.Instance.GlobalData.iLeftLimit = -198;
			PublicHolder.Instance.GlobalData.iRightLimit = 190;
		}
		else if(rate>1.69f && rate<1.71f)
		{
			//1.7
			PublicHolder.Instance.GlobalData.widescreen = true;
			PublicHolder.Instance.GlobalData.iLeftLimit = -188;
			PublicHolder.Instance.GlobalData.iRightLimit = 180;
		}
		else if(rate>1.59f && rate<1.61f)
		{
			//1.6
			PublicHolder.Instance.GlobalData.iLeftLimit = -176;
			PublicHolder.Instance.GlobalData.iRightLimit = 167;
		}
		else if(rate>1.33f && rate <1.34f)
		{
			//4:3
			PublicHolder.Instance.GlobalData.iLeftLimit = -164;
			PublicHolder.Instance.GlobalData.iRightLimit = 154;
		}
		else if(rate>1.34f && rate<1.43f)
		{
			PublicHolder.Instance.GlobalData.iLeftLimit = -164;
			PublicHolder.Instance.GlobalData.iRightLimit = 154;
		}
		else
		{
			PublicHolder.Instance.GlobalData.iLeftLimit = -164;
			PublicHolder.Instance.GlobalData.iRightLimit = 154;
		}


		PublicHolder.Instance.GlobalData.isUICameraMove = true;
		Target = TargetNinja;

		if(isUseShaderWithColor)
		{
			for(int i=0;i<MatBackground.Length;i++)
			{
				MatBackground[i].shader = shaderWithColor;
			}
		}
		else
		{
			for(int i=0;i<MatBackground.Length;i++)
			{
				MatBackground[i].shader = shaderWithNoColor;
			}
		}


	}

	void Update ()
	{
		if(PublicHolder.Instance.GlobalData==null)
			return;

		if(PublicHolder.Instance.GlobalData.theGameState==GameState.Gaming)
		{
			SavePos = transform.position;
			// Lerp clamps its factor to 0..1, so smoothTime 5 with a 0.0167 step covers about 8%
			// of the x gap per frame, and a factor of 1 or more snaps to the target.
			SavePos.x = Mathf.Lerp(transform.position.x,Target.position.x+offsetX,CSNinja.adjustDeltaTime * smoothTime);

			if(Target.position.y!=transform.position.y)
			{
				// Vertical follow pauses while the background changes or the ninja is dying,
				// keeping the previous y.
				if(CSNinja.isChangingBG==false  && CSNinja.singleNinja.isDying==false)
				{
				SavePos.y = Mathf.Lerp(transform.position.y,Target.position.y+offsetY,CSNinja.adjustDeltaTime * 20);
				// Keeps the camera's y between -32 and 0.
				SavePos.y = Mathf.Clamp(SavePos.y,-32,0);
				}
			}
			transform.position = SavePos;
		}
		else if(PublicHolder.Instance.GlobalData.isUICameraMove)
		{
			// Scrolls at 100 units per adjusted second.
			Camera.main.transform.position += new Vector3(0.1f * 1000 * CSNinja.adjustDeltaTime,0,0);
		}

		if(PublicHolder.Instance.GlobalData.isBtnClick)
		{
			PublicHolder.Instance.GlobalData.flBtnEnableTime -= CSNinja.adjustDeltaTime;
			if(PublicHolder.Instance.GlobalData.flBtnEnableTime<0)
			{
				PublicHolder.Instance.GlobalData.isBtnClick = false;
			}
		
		}

	}
}
