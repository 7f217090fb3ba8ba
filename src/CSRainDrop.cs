/*
 * Animates one rain drop. It falls diagonally to a random height below the top marker, then
 * becomes a ripple that grows, fades and slides sideways with the game's move rate, and finally
 * returns to the shared pool or is destroyed. SetUpAndDown must run before Update has work to do,
 * and it resets the drop each time the drop is reused. Drops are destroyed outright whenever the
 * game leaves the Gaming state.
 */
using UnityEngine;

/*
 *   将雨水进行简单化 ， 在此只考虑挂在 camera 上的情况 
 */
public class CSRainDrop : MonoBehaviour {

	private Transform TrUp;
	private Transform TrDown;
	public int xSpeed;
	public int ySpeed;

	private float yDiff;
	private int iupPos;
	private int idownPos;

	public GameObject ObjRainCircle;

	public Transform TrRainCircle;
	public Transform TrRainDrop;

	private bool isFalling ;
	private bool isAdjusting;
	private float scale;
	public int Speed;

	public Transform TrRainParent;

	/// <summary>
	/// 初始化 雨的参数
	/// </summary>
	void InitialData()
	{
		if (TrUp == null || TrDown == null)
        {
			print(" almost never happen on initial rain drop data ");
			Destroy(gameObject);
        }

		// The marker heights are truncated to whole units.
		iupPos = (int)TrUp.transform.position.y;
		idownPos = (int)TrDown.transform.position.y;

		int yD = iupPos - idownPos;
		// yDiff is how far below the top marker the drop lands, a random whole number from 0 to
		// yD-1.
		yDiff = Random.Range(0, yD);

		// Drops landing lower appear bigger. For example, with yD 100 and yDiff 20, the scale is 1
		// - 80/100*0.7 = 0.44. Near the bottom the scale approaches 1.
		transform.localScale = Vector3.one * (1f - (yD - yDiff) / yD * 0.7f);

		// Every drop starts at y 150 and z 300, at a random x from 180 units left to 260 units
		// right of the camera.
		transform.position = new Vector3( Camera.main.transform.position.x + Random.Range(-180, 260), 150f,300f);
		TrRainCircle.GetComponent<Renderer>().enabled = false;
		TrRainDrop.GetComponent<Renderer>().enabled = true;
		isFalling = true;
		isAdjusting = false;
		transform.parent = Camera.main.transform.parent;
	}

	public void SetUpAndDown(Transform _up,Transform _down,Transform _parent)
	{
		TrUp = _up;
		TrDown = _down;
		TrRainParent = _parent;
		InitialData();
	}

	void Update () {

		if (isFalling)
        {
			transform.position += new Vector3(xSpeed * CSNinja.adjustDeltaTime,- ySpeed * CSNinja.adjustDeltaTime	,0);
			if (TrUp != null)
			{
				// The drop lands once it falls below the top marker's y minus yDiff.
				if (transform.position.y < TrUp.position.y - yDiff)
				{
					// The ripple is reparented to the camera so it stays on screen as the camera
					// moves.
					transform.parent = Camera.main.transform ;
					isFalling = false;
					TrRainCircle.GetComponent<Renderer>().enabled = true;
					TrRainDrop.GetComponent<Renderer>().enabled = false;
					// This clears any DestroySelf still scheduled before a new one is set for 0.5
					// seconds.
					CancelInvoke();
					TrRainCircle.localScale = Vector3.zero;
					// The ripple growth rate grows with landing depth, from 1 to 3. For example,
					// yDiff at half the range gives 2.
					scale = Mathf.Clamp( 2 * yDiff / (iupPos - idownPos) + 1,1,3);

                    TrRainCircle.GetComponent<Renderer>().material.color = new Color(TrRainCircle.GetComponent<Renderer>().material.color.r,
                        TrRainCircle.GetComponent<Renderer>().material.color.g,
                        TrRainCircle.GetComponent<Renderer>().material.color.b,
                        1f);
                    isAdjusting = true;

					Invoke("DestroySelf",0.5f);

					return;
				}
			}

		}
		else
		{
			if (isAdjusting)
			{
				// Alpha drops by 2 per unit of adjusted time, so the ripple fades in about the 0.5
				// seconds before DestroySelf runs.
				TrRainCircle.localScale += Vector3.one * scale * CSNinja.adjustDeltaTime * 2;
				TrRainCircle.GetComponent<Renderer>().material.color = new Color(TrRainCircle.GetComponent<Renderer>().material.color.r,
					TrRainCircle.GetComponent<Renderer>().material.color.g,
					TrRainCircle.GetComponent<Renderer>().material.color.b,
					TrRainCircle.GetComponent<Renderer>().material.color.a - 2 * CSNinja.adjustDeltaTime);
			}

			transform.position += new Vector3(Speed * CSNinja.adjustDeltaTime * PublicHolder.Instance.GlobalData.flmoveRate*scale, 0 , 0);
		}

		// A drop more than 260 units left of the camera is recycled.
		if ( transform.position.x  < Camera.main.transform.position.x - 260)
        {
			DestroySelf();
        }

		if (PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming)
		{
			Destroy(gameObject);
		}
	}

	void DestroySelf()
	{
		isAdjusting = false;
		// Only drops spawned with a parent are pooled. The Contains check stops a drop recycled by
		// both the timer and the off-screen test from being queued twice.
		if (TrRainParent != null)
		{
			if (!PublicHolder.Instance.GlobalData.qRainDrop.Contains(gameObject))
			{
				PublicHolder.Instance.GlobalData.qRainDrop.Enqueue(gameObject);
			}
			gameObject.SetActive(false);
		}
		else
        {
			Destroy(gameObject);
        }
	}

}
