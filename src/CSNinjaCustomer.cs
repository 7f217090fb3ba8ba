/*
 * Drives the friend ninja that runs across the screen during play. ShowOnScreen places it 300
 * units right of the camera and picks its animation and head icon. Update then moves it left until
 * it falls and goes off screen, or until the game ends. WaitForNextShow parks it, deactivates it,
 * and picks the next friend index on the player's ninja.
 */
using System;
using UnityEngine;
using SmoothMoves;

public class CSNinjaCustomer : MonoBehaviour {

	private Transform myTrans;
	
	
	public BoneAnimation Anim_Customer;
	public bool isShowOnScreen;

	public Transform TrFallPoint;
	
	public CSReuseablePicture PSWeapon;
	public SpriteText STName;
	
	public Transform TrNinja;
	public Transform TrHeadLogo;

	
	private int iShowIndex;
	
	/// <summary>
	/// Attaches the weapon sprite to the "sword" bone and falls back to the player's ninja when no
	/// target is set.
	/// </summary>
	void Start () {
		myTrans = transform;
		
		PSWeapon.transform.parent = Anim_Customer.GetBoneTransform("sword");
		PSWeapon.transform.localPosition = new Vector3(-6, -18, 0);
		PSWeapon.transform.localEulerAngles = new Vector3(0, 0, 350);
	
		if(TrNinja == null){
			TrNinja = CSNinja.singleNinja.transform;
		}
	}

	void Update () {
		if(PublicHolder.Instance.GlobalData == null){
			return;
		}
		
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming){
			
			// Only acts below y 100; WaitForNextShow parks the friend at y 200, so a parked friend
			// stays still.
			if(myTrans.position.y < 100){
				// Moves left 50 units per adjusted second. Past the fall point it also drops and
				// spins.
				myTrans.position -= new Vector3( CSNinja.adjustDeltaTime * 50 , 0, 0);
				if(myTrans.position.x < TrFallPoint.position.x){
					myTrans.position -= new Vector3(0, CSNinja.adjustDeltaTime * 150 * PublicHolder.Instance.GlobalData.flmoveRate, 0);
					myTrans.localEulerAngles += new Vector3(0, 0, CSNinja.adjustDeltaTime * 100);
				}
				// Once it is 300 units left of the camera, it is recycled.
				if(myTrans.position.x < Camera.main.transform.position.x - 300){
					WaitForNextShow();
				}
			}
		}
		if(PublicHolder.Instance.GlobalData.theGameState == GameState.GameOver){
			WaitForNextShow();
		}
	}
	
	public void ShowOnScreen(int _idx){
		try {
			// The index is stored before the range check, and an out-of-range index returns
			// without activating anything.
			this.iShowIndex = _idx;
			if(_idx < 0 || _idx >= PublicHolder.Instance.GlobalData.ListAllCharacter.Count){
				return;
			}
			
			if(!gameObject.activeInHierarchy){
				gameObject.SetActive(true);
			}
			
			this.TrHeadLogo.localScale = Vector3.one * 0.35f;
			
			transform.localEulerAngles = Vector3.zero;

			transform.parent = TrNinja.GetComponent<CSNinja>().TrLinesContainer;
			transform.position = new Vector3(Camera.main.transform.position.x + 300, -32, 0);
			
			
			// Random.Range with integer bounds excludes 2, so this is 0 or 1 with even odds:
			// escape, or a run animation.
			int _move = UnityEngine.Random.Range(0, 2);
			CSGlobalData.CharacterProperty _character = PublicHolder.Instance.GlobalData.ListAllCharacter[_idx];
			if(_move == 0){
				Anim_Customer.GetComponent<Animation>().Play("escape");
			}
			else{
				if(_character.ninja == NinjaName.XiaoShimei){
					Anim_Customer.GetComponent<Animation>().Play("run-girl");
				}
				else{
					Anim_Customer.GetComponent<Animation>().Play("run");
				}
			}
			
			isShowOnScreen = true;
			
			
			// A head icon is shown only on the Yixin channel, for SnType 1 or 2 friends whose icon
			// texture has loaded. Guests get index -1, and every other case hides the logo.
			if( PublishChannelHandler.Singleton != null && PublishChannelHandler.Singleton.ChannelType == PublishChannelTypes.Channel_Yixin ){
				if(_character.SnType == 1 || _character.SnType == 2){
					if(PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_character.SnID)){
						if(PublishChannelHandler.Singleton.InGameFriends[_character.SnID].IsGetIcon){
							if(PublishChannelHandler.Singleton.InGameFriends[_character.SnID].ProfileTex != null){
								TrHeadLogo.GetComponent<Renderer>().enabled = true;
								TrHeadLogo.GetComponent<Renderer>().material.mainTexture = PublishChannelHandler.Singleton.InGameFriends[_character.SnID].ProfileTex;
							}
							else{
								TrHeadLogo.GetComponent<Renderer>().enabled = false;
							}
						}
						else{
							TrHeadLogo.GetComponent<Renderer>().enabled = false;
						}
						
					}
				}
				else{	// guest
					iShowIndex = -1;
					TrHeadLogo.localScale = Vector3.zero;
					TrHeadLogo.GetComponent<Renderer>().enabled = false;
				}
			}
			else{
				TrHeadLogo.localScale = Vector3.zero;
				TrHeadLogo.GetComponent<Renderer>().enabled = false;
			}
			
		}
		catch(Exception _e){
			print( " exception: on friend ninja show on screen " + _e.Message);
		}
	}
	
	/// <summary>
	/// The friend stays active after this, so Update keeps moving it until it is recycled.
	/// </summary>
	public void DismissOnScreen(){
		Anim_Customer.GetComponent<Animation>().Play("die1");
		isShowOnScreen = false;
	}
	
	public void WaitForNextShow(){
		// Runs only once per appearance, because it deactivates the object and returns early when
		// inactive.
		if(gameObject.activeSelf){
			TrHeadLogo.GetComponent<Renderer>().enabled = false;
			TrHeadLogo.localScale = Vector3.zero;
			
			Anim_Customer.GetComponent<Animation>().Stop();
			isShowOnScreen = false;
			transform.parent = Camera.main.transform.parent;
			transform.position = new Vector3(0, 200, 0);
			
			STName.Text = string.Empty;
			
			gameObject.SetActive(false);
			
			// next ninjaCostomer name sample
			
			
			bool _isStillNewFriend = false;
			// Picks the last friend whose weekly high score beats the player's total. With scores
			// 500, 300, 800 and a total of 400, indices 0 and 2 qualify, so the index ends at 2.
			// If none qualify it is -1.
			for(int i = 0; i < PublicHolder.Instance.GlobalData.ListAllCharacter.Count; i++){
				
				if(CSNinja.singleNinja.Score_Total < PublicHolder.Instance.GlobalData.ListAllCharacter[i].thisWeekHighScore){
					CSNinja.singleNinja.iFriendIndex = i;
					_isStillNewFriend = true;
				}
			}
			
			if(!_isStillNewFriend){
				CSNinja.singleNinja.iFriendIndex = -1;
			}
			
		}
	}
	
	private void DestroySelf(){
		
	}
	
	private void RemoveFromList(){
		
	}
}
