/*
 * Drives the cloud transition while the dragon rides into the sky and back down to a new scene.
 * CloundMove starts the climb: it plays a cloud animation, spawns rising clouds for a short burst
 * and later starts enemy spawning. While the ride lasts, Update lets the held mouse button steer
 * the ninja vertically. DragonFlyDownForNewScene starts a chain of delayed calls that spawns
 * falling clouds, prepares and shows the new scene, and finally cancels all pending calls and
 * hides the object. The isCloudMove flag guards both the steering and against starting the climb
 * twice.
 */
using UnityEngine;

public class CSCloudControl : MonoBehaviour {

	public Transform TrNinja;
	/// <summary>
	/// Cached in Start and used by CallShowOnScene to reset this object's height.
	/// </summary>
	Transform myTrans;
	bool isCloudMove;
	public GameObject[] ObjCloud;
	GameObject theCloud;
	Vector3 prePos;
	Vector3 upPos;
	Vector3 movePos;
	bool isScreenAction;

	public int curTargetY;
	public int targetY1;
	public int targetY2;
	public int targetY3;
	public bool isMoveUp;
	public bool isMoveDown;

	public float flHaveCoinTime;
	public int factor;
    public CSEnemyInit csInit;

    public int iTest;
    public Transform TrFingerAnim;

	Vector3 v3Ninja = new Vector3();

	// Use this for initialization
	void Start () {
		myTrans = transform;
	}
	
	// Update is called once per frame
	void Update () {

        if (PublicHolder.Instance.GlobalData == null)
            return;
        
		// Fly time builds up only while the game is running and a ride is in progress.
		// CallShowOnScene and DisableCloud clear isCloudMove to end the ride.
		if ( PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming && isCloudMove == true )
		{
			CSNinja.singleNinja.TotalFlyTime += CSNinja.adjustDeltaTime;

			if( Input.GetMouseButton( 0 ) )
			{
				// Aims 100 pixels above the touch point and converts it at the ninja's own depth,
				// so the ninja sits slightly above the finger.
				prePos = Camera.main.ScreenToWorldPoint( new Vector3( Input.mousePosition.x, Input.mousePosition.y + 100, TrNinja.position.z ) );

				v3Ninja = TrNinja.transform.position;
				// Moves only y, by the fraction adjustDeltaTime * 5 of the remaining gap. For
				// example, a step of 0.02 closes 10% of the distance to the finger each frame.
				v3Ninja.y = Mathf.Lerp( TrNinja.position.y, prePos.y, CSNinja.adjustDeltaTime * 5f );

				TrNinja.transform.position = v3Ninja;
			}
		}
	}

	public void DragonFlyDownForNewScene()//飞行到地面上
	{
		Invoke( "DragonDownToNewScene", 1.0f );
	}

	/// <summary>
	/// Times below are measured from this call. The scene call is made at 0 s, the wind sound at
	/// 0.8 s, and landing clouds every 0.2 s from 1.0 s until they are cancelled at 2.5 s. The
	/// second animation and the new scene appear at 1.5 s, and DisableCloud at 4.0 s cancels
	/// everything that is left.
	/// </summary>
	void DragonDownToNewScene()
	{
		CSNinja.singleNinja.isDisableNinjaAction = true;

		CSNinja.singleNinja.CheckIfPhenixFireExit();

		Invoke( "PlayAnim_Cloud2", 1.5f );
		Invoke( "PlayAuPassByWind", 0.8f );
		InvokeRepeating( "InitToLandCloud", 1.0f, 0.2f );
		Invoke( "CancelToLandCloud", 2.5f );
		Invoke( "CallPreparedScene", 0f );
		Invoke( "CallShowOnScene", 1.5f );
		Invoke( "DisableCloud", 4.0f );

		// Restores the move rate that the ninja stored before the ride.
		PublicHolder.Instance.GlobalData.flmoveRate = TrNinja.GetComponent<CSNinja>().flPreMoveRate;

		CSAudioControl.singleAudio.IncreaseGameAudio( 1.0f );
	}

	void PlayAuPassByWind()
	{
		CSAudioControl.singleAudio.PlayAu_Cloud_passByWind();

	}

	void PlayAnim_Cloud2()
	{
		GetComponent<Animation>().Play( "Anim_cloud2" );

		EnableCurScene();
	}

	void EnableCurScene()
	{
		TrNinja.GetComponent<CSNinja>().PrepareForNewScene();
	}

	/// <summary>
	/// Has an effect only while no ride is active. Its effects include a daily-mission count, a
	/// coin flag and resetting the camera y to 0. The scene is switched at 1.5 s, and rising clouds
	/// spawn every 0.2 s until they are cancelled at 2.0 s. Enemy spawning starts at 2 s.
	/// </summary>
	public void CloundMove()//飞上天空
	{
		if( isCloudMove == false )
		{
			PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.RideDragonCount, 1);

			PublicHolder.Instance.GlobalData.isDragonGetCoin = true;

			Camera.main.transform.position = new Vector3( Camera.main.transform.position.x, 0, Camera.main.transform.position.z );

			isCloudMove = true;

			PlayAuPassByWind();
			GetComponent<Animation>().Play( "Anim_cloud1" );

			Invoke( "DisableCurScene", 1.5f );
			InvokeRepeating( "InitToSkyCloud", 0f, 0.2f );
			Invoke( "CancelToSkyCloud", 2.0f );

			Invoke( "InitDragonGold", 2f );

			CSAudioControl.singleAudio.ReduceGameAudio( 0.5f );
		}
	}

	void InitDragonGold()
	{
		// The finger hint is shown only below level index 10 and is always hidden again 4.6 s
		// later.
		if (PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex < 10){
			TrFingerAnim.gameObject.SetActive( true );
		}else if (TrFingerAnim.gameObject.activeInHierarchy)
			TrFingerAnim.gameObject.SetActive( false );

		Invoke( "DisableFingerAnim", 4.6f);

		csInit.StartInitEnemy();
	}

	void DisableFingerAnim()
	{
		if (TrFingerAnim.gameObject.activeInHierarchy)
			TrFingerAnim.gameObject.SetActive( false );
	}

	void InitCloud()
	{
		// Random.Range with int bounds excludes the upper bound, so only ObjCloud[0] and
		// ObjCloud[1] are used; the array needs at least two entries.
		int indNum = Random.Range( 0, 2 );
		theCloud = ( GameObject )Instantiate( ObjCloud[indNum], Camera.main.transform.position + new Vector3( 500, Random.Range( -30, 130 ), 100 ), Quaternion.identity );
		theCloud.GetComponent<CSCloudMove>().moveDir = new Vector3( 1, 0, 0 );
	}

	void CancelInitCloud()
	{
		CancelInvoke( "InitCloud" );
	}

	void InitToLandCloud()//飞行到地面上
	{
		int indNum = Random.Range( 0, 2 );
		theCloud = ( GameObject )Instantiate( ObjCloud[indNum], Camera.main.transform.position + new Vector3( Random.Range( 300, 500 ), -300, 100 ), Quaternion.identity );
		theCloud.GetComponent<CSCloudMove>().moveDir = new Vector3( 1, -1, 0 );
	}

	void CancelToLandCloud()
	{
		CancelInvoke( "InitToLandCloud" );
	}

	void InitToSkyCloud()//飞上天空
	{
		int indNum = Random.Range( 0, 2 );
		theCloud = ( GameObject )Instantiate( ObjCloud[indNum], Camera.main.transform.position + new Vector3( Random.Range( 200, 500 ), 300, 100 ), Quaternion.identity );
		theCloud.GetComponent<CSCloudMove>().moveDir = new Vector3( 1, 1, 0 );
	}

	void CancelToSkyCloud()
	{
		CancelInvoke( "InitToSkyCloud" );
	}

	void DisableCurScene()
	{
		TrNinja.GetComponent<CSNinja>().DisableCurScene();
		TrNinja.GetComponent<CSNinja>().ShowDragonSky();
	}

	void CallPreparedScene()
	{
		CancelInvoke( "InitCloud" );
	}
	
	void CallShowOnScene()
	{
		TrNinja.GetComponent<CSNinja>().NinjaShowOnNewScene();

		// Lifts this object to a local y of 400 and ends the ride, which stops Update from
		// steering.
		myTrans.localPosition = new Vector3( myTrans.localPosition.x, 400, myTrans.localPosition.z );
		isCloudMove = false;
	}

	public void DisableCloud()
	{
		isCloudMove = false;
		// Cancels every pending Invoke on this component, including any cloud spawning that is
		// still repeating.
		CancelInvoke();
		gameObject.GetComponent<CSOnEnable>().Hide();

	}
}
