/*
 * Runs the level-up popup. Start shows a rotating hint and starts a progress-bar tween whose
 * completion calls OnLevelUp. OnLevelUp applies one level and restarts the tween into itself while
 * more level-ups are pending. Then it animates to the leftover fame and springs the OK button into
 * view. Confirming may first reach the server to refresh fame and title when a title threshold was
 * crossed. OnCloseLevelUpEnsure then routes to the next screen and destroys the popup. Network
 * handlers are detached on every exit path and again in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DataFormat;

public class CSLevelUpLogic : MonoBehaviour {
	public DynamicSpriteText level;
	public Transform okayButton;
	public Text progress;
	public Text scoreBonus;
	public Text silverBonus;
	public Text levelHint;
	public Image progressBar;

	/// <summary>
	/// Divisor for the bar fill and the right-hand number of the "x/y" text. It is the fame gap of
	/// the level being animated, separate from the tween's end value.
	/// </summary>
	public float fixedProgress;
	
	public GameObject ObjUpEffect;
	GameObject upEffect;
	/// <summary>
	/// Set by OnLevelUp when level 5, 30 or 50 is reached under the matching title. On confirm it
	/// decides whether the server refresh runs.
	/// </summary>
	bool isTitleUp;
	
	bool isUnlockExam;
	
	// Use this for initialization
	void Start () {
		AndroidBackButtonHandler.Instance.AddEvent(ClickLevelUpEnsure);
		PublicHolder.Instance.GlobalData.MsgSystem.AddAmount(6u, PublicHolder.Instance.GlobalData.Title.Fame);
		
		// Rotates through the hints across popups. With 3 hints and a stored 5, the index clamps
		// to 2, hint 2 is shown, and 3 wraps to 0 for next time. The clamp covers a stored index
		// from a longer hint list.
		int _index = PlayerPrefs.GetInt("LevelUpHintIndex", 0);
		_index = Mathf.Clamp(_index, 0, PublicHolder.Instance.WordsInNinja.strLevelUpHint.Length-1);
		levelHint.text = PublicHolder.Instance.WordsInNinja.strLevelUpHint[_index];
		_index++;
		if(_index >= PublicHolder.Instance.WordsInNinja.strLevelUpHint.Length)
			_index = 0;
		PlayerPrefs.SetInt("LevelUpHintIndex", _index);
		
		
		level.SetText( PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString() );
		
		float _curProgress = 0f;
		float _fixedProgress = 0;
		int _level = PublicHolder.Instance.GlobalData.GetLevelByFame( PublicHolder.Instance.GlobalData.Title.Fame);
		float _gap = 0;
		// A fame-derived level below CurrentLevelIndex means the bar is still finishing the
		// previous level, so it fills toward that level's full gap. Otherwise it animates from the
		// previous leftover to the current leftover within the current gap.
		if ( _level < PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex ) 
		{
			_curProgress = PublicHolder.Instance.GlobalData.Title.PreLevelFameLeft;
			_fixedProgress = PublicHolder.Instance.GlobalData.Title.PreFameGapBetween2Level;
			_gap = _fixedProgress;					
		}
		else
		{		
			_curProgress = PublicHolder.Instance.GlobalData.Title.PreLevelFameLeft;
			_fixedProgress = PublicHolder.Instance.GlobalData.Title.LevelFameLeft;
			_gap = PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level;			
		}
		ShowProgress(_curProgress, _fixedProgress, _gap);

	}
	
	/// <summary>
	/// Sets the bonus labels and the initial fill, then tweens from the clamped start to the
	/// target, calling OnLevelUp when done. Duration shrinks as the bar fills. Start 30 against gap
	/// 100 gives fill 0.3 and time 1 - 0.3 + 0.1 = 0.8s, after a 0.2s delay.
	/// </summary>
	public void ShowProgress(float curProgress, float _fixedProgress, float _gap)
	{
		byte bNum = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
		scoreBonus.text = "+"+bNum.ToString()+"%";
		silverBonus.text = "+"+bNum.ToString()+"%";
		float fixedProgress = 0;
		fixedProgress = _fixedProgress;
		this.fixedProgress = _gap;
		if (fixedProgress == 0)
			fixedProgress = 10;
		if ( curProgress > fixedProgress )
		{
			curProgress = fixedProgress;
		}
		this.progressBar.fillAmount = (float)( curProgress / this.fixedProgress );
		// Cancels any running tween on this object so two tweens never drive the bar at once.
		iTween.Stop(gameObject);
		float _time = 1 - (curProgress / this.fixedProgress) + 0.1f;
		iTween.ValueTo( 
				gameObject, 
				iTween.Hash(		"from"			,	curProgress,
                            		"to"           	,	fixedProgress,
                            		"time"         	,	_time,
                            		"delay"        	,	0.2f,
                            		"onupdate"     	,	"UpdatePerformDisplay",
                                  	"oncomplete"   	,	"OnLevelUp",
                                   	"oncompletetarget",	gameObject
                           		)
				); 
	}

	/// <summary>
	/// Called by name on each tween step. Example: value 42.7 with gap 100 shows fill 0.427 and
	/// text "42/100".
	/// </summary>
	private void UpdatePerformDisplay( float newScore )
	{	
		if (fixedProgress == 0) {
			print(" update perform dispaly fail : ");
			fixedProgress = 100;
		}
		this.progressBar.fillAmount = (float)( newScore / this.fixedProgress );
		this.progress.text = ((int)newScore).ToString() + "/" + this.fixedProgress.ToString();
	}
	
	private void OnLevelUp()
	{
		// OnLevelUp can run several times in a chain, so the previous effect is removed to keep
		// only one.
		if (upEffect != null) {
			Destroy(upEffect);
		}
		CSAudioControl.singleAudio.PlayAu_UpgradeNinja();
		// A missing or failing effect prefab is only logged, so the level-up itself still
		// proceeds.
		try{
		upEffect = Instantiate(ObjUpEffect) as GameObject;
		upEffect.transform.parent = transform;
        upEffect.transform.localPosition = level.transform.localPosition;
		}catch(System.Exception e){
			print(" on level up " + e.Message);
		}
		
		PublicHolder.Instance.GlobalData.Title.LevelUp();
		
		// Title has already advanced here, so the new gap and leftover describe the next level.
		fixedProgress = PublicHolder.Instance.GlobalData.Title.FameGapBetween2Level;
		if (fixedProgress == 0) {
			fixedProgress = 10;
		}
		float curProgress = PublicHolder.Instance.GlobalData.Title.LevelFameLeft;
		iTween.Stop(gameObject);
		// One more pending level-up repeats this method via oncomplete, once per level gained.
		// Otherwise, if the leftover changed, the bar animates to it before the button grows. If
		// it did not change, the button grows immediately.
		if(PublicHolder.Instance.GlobalData.Title.CheckIfHasLevelUp()){
			iTween.ValueTo(gameObject, 
			               iTween.Hash("from", 0, "to", curProgress, "time", 1f, "onupdate", "UpdatePerformDisplay", "oncomplete", "OnLevelUp", "oncompletetarget", gameObject));
		}
		else if(PublicHolder.Instance.GlobalData.Title.PreLevelFameLeft != PublicHolder.Instance.GlobalData.Title.LevelFameLeft)
		{
			iTween.ValueTo(gameObject, 
			               iTween.Hash("from", 0, "to", curProgress, "time", 1f, "onupdate", "UpdatePerformDisplay", "oncomplete", "EnlargeBtnSure", "oncompletetarget", gameObject));
		}
		else
		{
			EnlargeBtnSure();
		}
		
		
		level.SetText( PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex.ToString() );
		byte bNum = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
		
		scoreBonus.text = "+"+bNum.ToString()+"%";
		silverBonus.text = "+"+bNum.ToString()+"%";
		
		// Each title-up threshold counts only when the current title is the one that threshold
		// leaves.
		if(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 5)
		{
			if(PublicHolder.Instance.GlobalData.Title.Title == TitleName.XiaRen)
			{
				isTitleUp = true;
			}
		}
		else if(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 30)
		{
			if(PublicHolder.Instance.GlobalData.Title.Title == TitleName.ZhongRen)
			{
				isTitleUp = true;
			}
		}
		else if(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 50)
		{
			if(PublicHolder.Instance.GlobalData.Title.Title == TitleName.ShangRen)
			{
				isTitleUp = true;
			}
		}
		
		// At these levels, a pending title exam is flagged on the global data for later screens to
		// act on.
		if(PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 10 || PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 20 || PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 40 || PublicHolder.Instance.GlobalData.Title.CurrentLevelIndex == 60)
		{
			if(PublicHolder.Instance.GlobalData.Title.HasTitleExam ())
			{
				print(" have title exam !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
				PublicHolder.Instance.GlobalData.isLevelUnlockExam = true;
			}
		}
	}
	
	private void EnlargeBtnSure()
	{
		// Springs the OK button to full size. ClickLevelUpEnsure only removes the back handler
		// once this scale of 1 has been reached and the button is active.
		iTween.ScaleTo(okayButton.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.5f, "easetype", iTween.EaseType.spring));
	}
	
	public void ClickLevelUpEnsure()
	{
		if(CSBtnManager.singleBtnManager.isBtnNotWork)
		{
			return ;
		}
		if (okayButton != null) {
			if (okayButton.localScale.x == 1 && okayButton.gameObject.activeInHierarchy) {
				AndroidBackButtonHandler.Instance.RemoveLastEvent();
			}
		}		
		// Blocks further clicks for 3 seconds. isBtnNotWork is cleared again in
		// OnCloseLevelUpEnsure.
		CSBtnManager.singleBtnManager.DisableBtn(3f);
		print("click level up ensure "+isTitleUp);
		// Cleared so the title comparisons in OnCloseLevelUpEnsure see a raise only when the
		// server reply sets a new value.
		PublicHolder.Instance.GlobalData.TargetTitle = 0;
		if ( isTitleUp )
		{
			if ( ! PublicHolder.Instance.GlobalData.client.HeartBeat() )
			{
				// Remove-then-add keeps a single subscription if the button is pressed more than
				// once. The connection outcome arrives in OnClickLevelUpEnsure.
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged( OnClickLevelUpEnsure );
				PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += new ClientProvider.ClientAssistant.OnConnectStatusChanged( OnClickLevelUpEnsure );
				
				CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
				
				PublicHolder.Instance.GlobalData.EnableServer( false );
			}
			else
			{
				OnClickLevelUpEnsure( true );
			}
		}
		else
		{
			OnCloseLevelUpEnsure();
		}
	}
	
	/// <summary>
	/// Handles the connection result. A false result only hides the wait circle and unsubscribes,
	/// leaving the popup open. A true result requests the fame-based title refresh, whose reply
	/// goes to OnRefreshTitleByFame.
	/// </summary>
	private void OnClickLevelUpEnsure( bool isSuccess )
	{
		print(" on click level up ensure "+isSuccess);
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged( OnClickLevelUpEnsure );
		
		if ( isSuccess )
		{
			PublicHolder.Instance.NetworkCallback.Callback_RefreshTitleByFame_Event -= new CSNetWorkCallBack.CallbackDelegate( OnRefreshTitleByFame );
			PublicHolder.Instance.NetworkCallback.Callback_RefreshTitleByFame_Event += new CSNetWorkCallBack.CallbackDelegate( OnRefreshTitleByFame );
			
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.RefreshTitleByFame( PublicHolder.Instance.GlobalData.myId, true );
		}
	}
	
	/// <summary>
	/// Reads row 0 as fame in column 0 and title in column 1, using 0 for unparsable cells. It
	/// closes the popup whether or not the call succeeded.
	/// </summary>
	private void OnRefreshTitleByFame( bool isSuccess, Table tab )
	{
		print(" on refresh title by fame "+( ( tab != null && tab.Value.Count > 0 ) ? tab.Value[0][0] : string.Empty ));
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_RefreshTitleByFame_Event -= new CSNetWorkCallBack.CallbackDelegate( OnRefreshTitleByFame );
		
		if ( isSuccess && ( tab != null ) && ( tab.Value.Count > 0 ) )
		{
			uint _fame = 0;
			if ( ! uint.TryParse( tab.Value[ 0 ][ 0 ], out _fame ) )
			{
				_fame = 0;
			}
			byte _title = 0;
			if ( ! byte.TryParse( tab.Value[ 0 ][ 1 ], out _title ) )
			{
				_title = 0;
			}
			PublicHolder.Instance.GlobalData.Title.Fame = _fame;
			PublicHolder.Instance.GlobalData.TargetTitle = _title;
			print(" inside  on refresh title by fame "+tab.Value[ 0 ][ 0 ]+"  "+tab.Value[ 0 ][ 1 ]);
		}
		
		OnCloseLevelUpEnsure();
	}
	
	/// <summary>
	/// Routes to the next screen in priority order. First it re-enables buttons and refreshes the
	/// menu unless a re-init is pending. A first-play tutorial then takes over and returns. A
	/// requested rank update either starts a title-up and returns, or shows a loading popup.
	/// Finally a higher target title starts a title-up.
	/// </summary>
	private void OnCloseLevelUpEnsure()
	{
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		print(" final on click levl up ");
		if (upEffect != null) {
			Destroy(upEffect);
		}
		
		if ( ! PublicHolder.Instance.GlobalData.IsNeedInitAgain )
		{
			if ( null != CSBtnManager.singleBtnManager.theDailyMission )
			{
				Destroy( CSBtnManager.singleBtnManager.theDailyMission );
			}
			CSBtnManager.singleBtnManager.ShowMenu1( false );
			CSNinja.singleNinja.UpdateRankCompetition();
		}
		
		if ( CSNinja.singleNinja.isFirstPlayGame && ( null != CSNinja.singleNinja.csTutorialHint ) && ( null != CSNinja.singleNinja.csTutorialHint.theFirstPassTutorial ) )
		{
			CSNinja.singleNinja.csTutorialHint.theFirstPassTutorial.GetComponent< CSFirstPassTutorial >().OnHandleClickEvent();
			Destroy( this.gameObject );
			return;
		}
		
		
		if ( PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate )
		{
			// Cleared before branching so the rank update is handled only once.
			PublicHolder.Instance.GlobalData.isLevelUpRequireRankUpdate = false;
			
			if ( PublicHolder.Instance.GlobalData.Title.Title < ( TitleName ) PublicHolder.Instance.GlobalData.TargetTitle )
			{
				PublicHolder.Instance.GlobalData.isLoadingTitleUp = true;
				CSNinja.singleNinja.InitTitleUp( 0f );
				Destroy( this.gameObject );
				return;
			}
			
			
			if ( PublicHolder.Instance.GlobalData.IsNewSystemLoading )
			{
				CSNinja.singleNinja.NewLoadingPopUp();
			}
			else
			{
				CSNinja.singleNinja.ShowLoadingPopUp();
			}
		}
		
		if ( PublicHolder.Instance.GlobalData.Title.Title < ( TitleName ) PublicHolder.Instance.GlobalData.TargetTitle )
		{
			CSNinja.singleNinja.InitTitleUp( 0f );
		}
		Destroy( this.gameObject );
	}
	
	private void OnDestroy()
	{
		// Removing with a new delegate of the same target and method detaches the earlier
		// subscription. It is harmless when none exists, and stops late network callbacks from
		// reaching a destroyed object.
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= new ClientProvider.ClientAssistant.OnConnectStatusChanged( OnClickLevelUpEnsure );
		PublicHolder.Instance.NetworkCallback.Callback_RefreshTitleByFame_Event -= new CSNetWorkCallBack.CallbackDelegate( OnRefreshTitleByFame );
	}
}
