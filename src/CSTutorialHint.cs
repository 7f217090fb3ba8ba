/*
 * Drives the in-game tutorial overlay on a uGUI canvas. It pauses gameplay with Time.timeScale 0,
 * cuts a focus hole around a target in a shader image, plays hint clips and fades text panels,
 * then shows the pass condition and the end result and reports that result to the server and to
 * analytics. Because gameplay is often paused, each timer in Update reads
 * Time.realtimeSinceStartup and most iTween calls set ignoretimescale. A typical run is a
 * ...WithFocus call that shrinks the hole over several frames and then hands off to
 * ShowTutorialAnimation or ShowTutorialWords, followed by ShowPassCondition, ShowResult and one of
 * the button handlers. State is shared through flags polled every frame, through CSNinja's
 * singleton and static control flags, and through the Android back-button handler, where
 * recordedBackEvent tracks whether this object added an event that it must later remove.
 */
#region
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
#endregion

public class CSTutorialHint : MonoBehaviour
{
    #region Unity GameObject Variables
    [Header("uGUI Port Variables")]

    public Image holeShaderImage;
    /// <summary>
    /// Transform of the hint clip object; its Animation component is sampled by hand in Update, and
    /// localScale zero is how the code hides it.
    /// </summary>
    public Transform animation;        //动画展示

    /// <summary>
    /// Indexed by word index from the tutorial calls and by iFailWord for the failure text;
    /// ShowTutorialWords and ShowPassCondition clamp bad indices to 0, but ShowTutorialAnimation
    /// indexes it directly for any non-negative _wordIndex.
    /// </summary>
    public Transform[] textContainers = new Transform[] { };             //文字container
    public Transform textContainer;
    /// <summary>
    /// One shared CanvasGroup whose alpha every text fade drives, so only one text panel can be
    /// mid-fade at a time.
    /// </summary>
    public CanvasGroup textContainerCanvasGroup;

    public Transform yourTurnContainer;    //通关条件的container
    public Transform passConditionContainer1;
    public Transform passConditionContainer2;
    public Text coinConditionText;
    
    public Transform successContainer;
    public Transform firstSuccessContainer;
    public Transform subsequentSuccessContainer;
    public DynamicImage successTreasureImage1;
    public DynamicImage successTreasureImage2;
    public Transform failureContainer;
    public Transform failureRetryButton;
    public Transform failureBackButton;

    public Text successJadeCount;
    public Text successTreasureCount;
    public Text failureText;

    public GameObject firstPassTutorialPrefab;
    public GameObject runningProgressPrefab;
    public GameObject titleExamResultPrefab;

    /// <summary>
    /// The text panel currently on screen; each new text hides the previous one first and stops its
    /// tweens so an old fade cannot keep writing alpha.
    /// </summary>
    private Transform _activeTextContainer;

    //处理被layout的部分
    private Transform _tutorialTarget;
    private Transform _tutorialTargetParent;
    private int _tutorialTargetSiblingIndex;
    #endregion

    #region Other Variables
    [Header("Other Variables")]
    public GameObject             ObjFireWork;
    [HideInInspector]
    public GameObject             theFirstPassTutorial;
    private GameObject            theFireWork;
    private GameObject            theRunningProgress;
    //图片闪烁
    public bool                   isTutorialPause = false;
    /// <summary>
    /// Real time at which the current hint pause began; Update adds iPauseTime to it to decide when
    /// to resume.
    /// </summary>
    public float                  fPrePauseTime = 0f;
    /// <summary>
    /// Whole seconds the game stays paused after ShowTutorialWords with pause tag 0.
    /// </summary>
    public int                    iPauseTime = 0;
    //动画
    public bool                   isPlayingAnim = false;
    //结果
    public int                    iPassNum;
    /// <summary>
    /// 0 selects the coin condition panel and live coin text; any other value shows the second
    /// panel and makes the result depend only on the failure flag. -1 means no condition has been
    /// set.
    /// </summary>
    public int                    iPassCondition = -1;
    /// <summary>
    /// Index into textContainers of the failure text shown by ShowResult; clamped to a valid index
    /// in ShowPassCondition.
    /// </summary>
    public int                    iFailWord;
    private string                _coinConditionText = string.Empty;
    //文字显示
    public float                  fPreWordTime = 0f;
    private bool                  isWordCountDown = false;
    //动画播放
    private Animation             Anim;
    private AnimationState        currState;
    /// <summary>
    /// Real time when the current clip pass started; reset at each loop so progress restarts at 0.
    /// </summary>
    private float                 timeAtLastFrame = 0f;
    private float                 progressTime = 0f;
    //re enable the control
    private bool                 isEnableControl = false;
    private float                enableControlTime = 0f;
    //show focus on certain position
    private bool                 isShowFocus = false;
    /// <summary>
    /// Length in seconds of the shrink from the initial 200 radius to
    /// _focus_radius_x/_focus_radius_y.
    /// </summary>
    private float                _focus_time = 0f;               //需要focus的时间，focus->正常状态所需要的时间
    private float                _focus_type = 0f;
    private float                _focus_center_x = 0f;
    private float                _focus_center_y = 0f;
    /// <summary>
    /// Target radii reached at the end of the shrink.
    /// </summary>
    private float                _focus_radius_x = 0f;
    private float                _focus_radius_y = 0f;
    private float                _focus_show_time = 0f;        //开始focus的时间
    /// <summary>
    /// Values actually written to the shader during the shrink; the radii start at 200 and move
    /// toward the targets each frame.
    /// </summary>
    private float                _focus_show_center_x = 0f;
    private float                _focus_show_center_y = 0f;
    private float                _focus_show_radius_x = 0f;
    private float                _focus_show_radius_y = 0f;
    /// <summary>
    /// Animation index and word index passed on after the focus completes; the word index is used
    /// by both the animation and the words branch.
    /// </summary>
    private int                  _animIndex_afterFocus;       //focus 结束后显示的动画
    private int                  _wordIndex_afterFocus;
    private int                  _pauseTime_afterFocus = 0;        //focus后停顿的时间
    /// <summary>
    /// Chooses which call AdjustFocus makes when the shrink ends: ShowTutorialAnimation if true,
    /// ShowTutorialWords otherwise.
    /// </summary>
    private bool                 isFocusForAnimation = false;
    /// <summary>
    /// Set by the ...WithFocus calls so the follow-up call skips CloseFocus once and keeps the hole
    /// that was just drawn; a direct call without a focus clears it instead.
    /// </summary>
    private bool                 isInvokeAfterFocus = false;       
    //是否显示coin
    private bool                 isShowCoin = false;
    /// <summary>
    /// Which tap clip Update plays after control returns: 1 and 2 are the two move buttons, 3 the
    /// skill button, other values play nothing.
    /// </summary>
    private int                  AnimIndex;
    /// <summary>
    /// Set from ShowResult's argument; when true the result is a failure even if the coin target
    /// was met.
    /// </summary>
    private bool                 isTutorialFail = false;           //正常情况下对应成功，但是如果直接用按钮跳过的话要记录上失败
    private GameObject           theTitleExamResult;
    /// <summary>
    /// True while this object has an event pushed on the Android back-button handler, so leaving
    /// removes it once and never removes someone else's.
    /// </summary>
    private bool                 recordedBackEvent;
    #endregion

    #region MonoBehaviour Functions
    // Use this for initialization
    void Start()
    {
        // A title exam always shows the progress bar with the exam name; otherwise it is shown
        // only when the current run is not a tutorial, labelled with the title mission name for
        // the selected index. A plain tutorial shows no bar.
        if (PublicHolder.Instance.GlobalData.isTitleExam)
        {
            InitRunningProgress();
            if(theRunningProgress != null)
            theRunningProgress.GetComponent<CSRunningProgress>().ShowRunningProgress(PublicHolder.Instance.GlobalData.Title.GetTitleExamName(true), CSNinja.singleNinja.SelectedTP.BonusOfFame);
        }
        else if (!PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
        {
            InitRunningProgress();
            if(theRunningProgress != null)
            theRunningProgress.GetComponent<CSRunningProgress>().ShowRunningProgress(PublicHolder.Instance.GlobalData.Tutorial.GetTitleMissionNameByIndex(CSNinja.singleNinja.SelectedTP.Index), CSNinja.singleNinja.SelectedTP.BonusOfFame);
        }
	}

    /// <summary>
    /// Creates the progress bar as a child of this object and stretches it over the parent by
    /// zeroing the anchored position and both offsets.
    /// </summary>
    private void InitRunningProgress()
    {
        theRunningProgress = (GameObject)Instantiate(runningProgressPrefab);
        theRunningProgress.transform.SetParent(transform);
        theRunningProgress.transform.localPosition = new Vector3(0f, 0f, 0f);
        theRunningProgress.transform.localScale = Vector3.one;

        RectTransform runningProgressRectTransform = theRunningProgress.GetComponent<RectTransform>();
        runningProgressRectTransform.anchoredPosition = Vector3.zero;
        runningProgressRectTransform.offsetMin = Vector2.zero;
        runningProgressRectTransform.offsetMax = Vector2.zero;
    }
	
	// Update is called once per frame
	void Update () {
	    // Fades the text out 2.5 real seconds after it was shown; the flag is cleared first so the
	    // fade starts only once.
	    if(isWordCountDown && Time.realtimeSinceStartup - 2.5f > fPreWordTime)
	    {
	        isWordCountDown = false;
            HideWord();
	    }
        // The pause from ShowTutorialWords ends after iPauseTime whole seconds of real time, once
        // the game is not paused. Then the game runs again and the hole overlay is hidden.
        if (isTutorialPause && !CSBtnManager.singleBtnManager.isGamePause && Time.realtimeSinceStartup >= fPrePauseTime + (float)iPauseTime)
        {
            isTutorialPause = false;
            Time.timeScale = 1.0f;
            holeShaderImage.gameObject.SetActive(false);
        }
        // The shrinking hole is redrawn with the current values before AdjustFocus computes the
        // next step, so the last frame snaps to the target inside AdjustFocus.
        if (isShowFocus) {
            ShowFocus();
            AdjustFocus();
        }
        if (isPlayingAnim) {
            // Manual playback: elapsed real time over clip length gives the normalized position,
            // e.g. 0.4 s into a 1.0 s clip sets normalizedTime 0.4, and Sample applies that pose
            // even with timeScale 0.
            progressTime = Time.realtimeSinceStartup - timeAtLastFrame;
            currState.normalizedTime = progressTime / currState.length;
            Anim.Sample();
            // At the end a non-looping clip stops on its last sampled pose, while a looping clip
            // restarts its timer from now.
            if (progressTime >= currState.length) {
                if (currState.wrapMode != WrapMode.Loop) {
                    isPlayingAnim = false;
                } else {
                    timeAtLastFrame = Time.realtimeSinceStartup;
                }
            }
        }
        // One real second after ShowTutorialAnimation, the player gets control and buttons back,
        // and the hole moves onto the relevant button with the tap clip playing; the flag is
        // cleared first so this runs once.
        if (isEnableControl && Time.realtimeSinceStartup - 1.0f >= enableControlTime) {
            isEnableControl = false;
            CSNinja.isTutorialNotControl = false;
            CSNinja.singleNinja.ShowActiveBtns();
            //play the animation
            Vector3 _posOfScreen;
            switch (AnimIndex) {
                case 1:
                    //play the animation of moving left/right
                    _posOfScreen = CSNinja.singleNinja.pressRightImage.transform.position;
                    ShowFocusWithParagram(0, _posOfScreen.x, _posOfScreen.y, 35f, 35f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_TapMove");
                    break;
                case 2:
                    _posOfScreen = CSNinja.singleNinja.pressLeftImage.transform.position;
                    ShowFocusWithParagram(0, _posOfScreen.x, _posOfScreen.y, 35f, 35f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_TapMove");
                    break;
                case 3:
                    _posOfScreen = CSNinja.singleNinja.skillUpgrade.hingeTweener.transform.position;
                    // The skill button hole sits at a fixed offset from the hinge tweener's world
                    // position, with a larger 45 radius than the 35 used for the move buttons.
                    _posOfScreen += new Vector3(25.706f, -75.75f, 0f);
                    ShowFocusWithParagram(0, _posOfScreen.x, _posOfScreen.y, 45f, 45f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_TapSkill");
                    break;
            }
        }
        
	}

    /// <summary>
    /// Restores the clip object's scale, since other code hides it with scale zero, then stores the
    /// Animation and clip state for Update to sample and records the start time. The clip must
    /// exist on that Animation.
    /// </summary>
    private void PlayNonTimeScaleAnim(Animation _animaion, string _clipName) {
        _animaion.transform.localScale = Vector3.one;
        _animaion.Stop();
        Anim = _animaion;
        currState = _animaion[_clipName];
        timeAtLastFrame = Time.realtimeSinceStartup;
        Anim.Play(_clipName);
        isPlayingAnim = true;
    }

    /// <summary>
    /// Closes the current hint: stops clip sampling, locks player control through the static flag,
    /// resumes time, hides the overlay and clip, and fades the text out.
    /// </summary>
    public void ContinueTutorial() {
        isPlayingAnim = false;
        CSNinja.isTutorialNotControl = true;
        Time.timeScale = 1f;
        holeShaderImage.gameObject.SetActive(false);
        animation.localScale = Vector3.zero;
        HideWord();
    }

    /// <summary>
    /// Writes the animated focus values to the shader; used once per frame during a shrink.
    /// </summary>
    private void ShowFocus() {
        if(holeShaderImage != null)
        {
            holeShaderImage.material.SetFloat("_Type", _focus_type);
            holeShaderImage.material.SetFloat("_CenterX", _focus_show_center_x);
            holeShaderImage.material.SetFloat("_CenterY", _focus_show_center_y);
            holeShaderImage.material.SetFloat("_RadiusX", _focus_show_radius_x);
            holeShaderImage.material.SetFloat("_RadiusY", _focus_show_radius_y);
        }
    }

    /// <summary>
    /// Writes an explicit focus shape to the shader without touching the animated fields, so it
    /// does not interfere with a shrink in progress.
    /// </summary>
    private void ShowFocusWithParagram(float _type, float _center_x, float _center_y, float _radis_x, float _radis_y) {
        if (holeShaderImage != null) {
			holeShaderImage.material.SetFloat("_Type", _type);
            holeShaderImage.material.SetFloat("_CenterX", _center_x);
            holeShaderImage.material.SetFloat("_CenterY", _center_y);
            holeShaderImage.material.SetFloat("_RadiusX", _radis_x);
            holeShaderImage.material.SetFloat("_RadiusY", _radis_y);
        }
    }

    /// <summary>
    /// Only the radii are reset to 1; type and center keep their previous values.
    /// </summary>
    private void CloseFocus() {
        if(holeShaderImage != null)
        {
            holeShaderImage.material.SetFloat("_RadiusX", 1f);
            holeShaderImage.material.SetFloat("_RadiusY", 1f); ;
        }
    }

    /// <summary>
    /// Called each frame while isShowFocus is set; each frame removes a fraction exp(-(remaining
    /// seconds)) of the gap to the target.
    /// </summary>
    private void AdjustFocus() {
        //show focus for some time,will change the size of the focus area until it reach the demand range
        float _currTime = Time.realtimeSinceStartup - _focus_show_time;
        // When time is up the radii snap exactly to the target, the last frame is drawn, and the
        // queued animation or words call runs; the words path always pauses (tag 0) for the stored
        // time.
        if (_currTime >= _focus_time) {
            isShowFocus = false;
            _focus_show_radius_x = _focus_radius_x;
            _focus_show_radius_y = _focus_radius_y;
            ShowFocus();
            //continue the following thing
            if (isFocusForAnimation) {
                ShowTutorialAnimation(_animIndex_afterFocus, _wordIndex_afterFocus);
            } else {
                ShowTutorialWords(0, _pauseTime_afterFocus, _wordIndex_afterFocus);
            }
        } else {
            // Example with a 1 s shrink to radius 35: at the first frame about 1 s remains, factor
            // e^-1 ≈ 0.37, so 200 drops by about 61 to about 139; as the remaining time nears 0
            // the factor nears 1 and the radius lands close to 35. The step size depends on frame
            // rate.
            _focus_show_radius_x -= (_focus_show_radius_x - _focus_radius_x) * Mathf.Exp(-(_focus_time - _currTime));
            _focus_show_radius_y -= (_focus_show_radius_y - _focus_radius_y) * Mathf.Exp(-(_focus_time - _currTime));
        }
    }

    /// <summary>
    /// Show the animation interface.
    /// </summary>
    /// <param name="_centerx">x position for the hole.</param>
    /// <param name="_centery">y position for the hole.</param>
    /// <param name="_time2focus">How long it takes to reach the demand size of the hole.</param>
    /// <param name="_animIndex">Index of the animation.1~right;2~left;3~skill</param>
    /// <param name="_wordIndex">index of the word when the animation play</param>
    public void ShowTutorialAnimationWithFocus(float _type, float _centerx, float _centery, float _radiusx, float _radiusy, float _time2focus, int _animIndex, int _wordIndex = -1) {
        // Starts a hole shrink from radius 200 at the given center and pauses the game; Update and
        // AdjustFocus carry it on and call ShowTutorialAnimation at the end.
        isShowFocus = true;
        isFocusForAnimation = true;
        isInvokeAfterFocus = true;
        _focus_type = _type;
        _focus_center_x = _centerx;
        _focus_center_y = _centery;
        _focus_radius_x = _radiusx;
        _focus_radius_y = _radiusy;
        _animIndex_afterFocus = _animIndex;
        _wordIndex_afterFocus = _wordIndex;
        _focus_time = _time2focus;
        _focus_show_time = Time.realtimeSinceStartup;
        _focus_show_radius_x = 200f;
        _focus_show_radius_y = 200f;
        _focus_show_center_x = _centerx;
        _focus_show_center_y = _centery;
        Time.timeScale = 0f;
        holeShaderImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// When reached through a focus, the flag is consumed here so only this one call keeps the
    /// hole; a direct call overwrites the radii through CloseFocus.
    /// </summary>
    public void ShowTutorialAnimation(int _animIndex, int _wordIndex = -1) {
        if (!isInvokeAfterFocus) {
            //close the focus tutorial
            CloseFocus();
        } else {
            isInvokeAfterFocus = false;
        }
        // A negative word index shows no text; any other index must be inside textContainers
        // because it is not clamped here.
        if (_wordIndex >= 0) {
            if (_activeTextContainer != null) {
                iTween.Stop(_activeTextContainer.gameObject);
                _activeTextContainer.gameObject.SetActive(false);
            }
            _activeTextContainer = textContainers[_wordIndex];
            _activeTextContainer.gameObject.SetActive(true);
            ShowWord();
        }
        AnimIndex = _animIndex;
        // Starts the one-second real-time wait after which Update returns control and plays the
        // tap clip for AnimIndex.
        isEnableControl = true;
        enableControlTime = Time.realtimeSinceStartup;
        Time.timeScale = 0f;
        holeShaderImage.gameObject.SetActive(true);
        switch (_animIndex)
        {
            case 1:
                // Operation mode 1 plays a finger clip near this object's origin; other modes
                // place the clip object 250 units above the button. For buttons 1 and 2 this
                // branch starts no clip itself, so the tap clip starts later from Update.
                if (PublicHolder.Instance.GlobalData.iOperationMode == 1) {
                    animation.parent = transform;
                    animation.localPosition = new Vector3(-20f, -10f, 0f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_FingerUp");
                } else {
                    animation.position = CSNinja.singleNinja.pressRightImage.transform.position;
                    animation.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 250f);
                }
                break;
            case 2:
                if (PublicHolder.Instance.GlobalData.iOperationMode == 1) {
                    animation.parent = transform;
                    animation.localPosition = new Vector3(-20f, -10f, 0f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_FingerDown");
                } else {
                    animation.position = CSNinja.singleNinja.pressLeftImage.transform.position;
                    animation.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, 250f);
                }
                break;
            case 3:
                if (PublicHolder.Instance.GlobalData.iOperationMode == 1) {
                    animation.parent = transform;
                    animation.localPosition = new Vector3(-20f, -10f, 0f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_Doubletap");
                } else {
					animation.position = CSNinja.singleNinja.skillUpgrade.hingeTweener.transform.position;
                    // The skill hint offset here differs from the one Update uses for the hole, so
                    // the clip and the hole are placed independently.
                    animation.GetComponent<RectTransform>().anchoredPosition += new Vector2(272.7f, -80f);
                    PlayNonTimeScaleAnim(animation.GetComponent<Animation>(), "UI_GameplayTutorial_TapSkill");
                }
                
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same shrink setup as the animation variant, but the end of the shrink calls
    /// ShowTutorialWords with the stored pause time and word index.
    /// </summary>
    public void ShowTutorialWordsWithFocus(float _type, float _centerx, float _centery, float _radiusx, float _radiusy, float _time2focus, int _ipauseTime, int _iWordIndex) {
        isShowFocus = true;
        isFocusForAnimation = false;
        isInvokeAfterFocus = true;
        _focus_type = _type;
        _focus_center_x = _centerx;
        _focus_center_y = _centery;
        _focus_radius_x = _radiusx;
        _focus_radius_y = _radiusy;
        _pauseTime_afterFocus = _ipauseTime;
        _wordIndex_afterFocus = _iWordIndex;
        _focus_time = _time2focus;
        _focus_show_time = Time.realtimeSinceStartup;
        _focus_show_radius_x = 200f;
        _focus_show_radius_y = 200f;
        _focus_show_center_x = _centerx;
        _focus_show_center_y = _centery;
        Time.timeScale = 0f;
        holeShaderImage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Pause tag 0 pauses the game for _ipauseTime whole seconds with the overlay shown; any other
    /// tag shows the text while play continues. Either way the text fades out 2.5 seconds later
    /// through Update.
    /// </summary>
    public void ShowTutorialWords(int _ipauseTag, int _ipauseTime, int _iWordIndex) {
        //1.close focus
        if (!isInvokeAfterFocus) {
            //close the focus tutorial
            CloseFocus();
        } else {
            isInvokeAfterFocus = false;
        }
        //2.show text
        //1.将前面的文字隐藏，2.将动画隐藏，3.暂停游戏，将对应文字显示
        if (_activeTextContainer != null) {
            iTween.Stop(_activeTextContainer.gameObject);
            _activeTextContainer.gameObject.SetActive(false);
        }
        // The hint clip is hidden by scale zero so text and clip are not shown together.
        animation.localScale = Vector3.zero;
        // Out-of-range indices fall back to 0, e.g. index 5 with 3 panels shows panel 0.
        if (_iWordIndex < 0 || _iWordIndex > textContainers.Length - 1) {
            _iWordIndex = 0;
        }
        _activeTextContainer = textContainers[_iWordIndex];
        _activeTextContainer.gameObject.SetActive(true);
        iPauseTime = _ipauseTime;
        ShowWord();
        //pause game
        if (_ipauseTag == 0) {
            isTutorialPause = true;
            fPrePauseTime = Time.realtimeSinceStartup;
            Time.timeScale = 0f;
            holeShaderImage.gameObject.SetActive(true);
        }
        fPreWordTime = Time.realtimeSinceStartup;
        isWordCountDown = true;
    }

    /// <summary>
    /// Fades the shared CanvasGroup from 0 to 1 over 0.1 s. The tween is attached to the active
    /// panel so stopping that panel's tweens cancels it, and it ignores time scale so it runs while
    /// paused.
    /// </summary>
    private void ShowWord() {
        Hashtable _hashTable = new Hashtable();
        _hashTable.Add("from", 0.0f);
        _hashTable.Add("to", 1.0f);
        _hashTable.Add("time", 0.1f);
        _hashTable.Add("ignoretimescale", true);
        _hashTable.Add("onupdatetarget", gameObject);
        _hashTable.Add("onupdate", "_Tween_Text_OnUpdate");
        iTween.ValueTo(_activeTextContainer.gameObject, _hashTable);
    }

    /// <summary>
    /// Same as ShowWord but from 1 to 0 over 0.3 s; it needs _activeTextContainer to be set.
    /// </summary>
    private void HideWord() {
        Hashtable _hashTable = new Hashtable();
        _hashTable.Add("from", 1.0f);
        _hashTable.Add("to", 0.0f);
        _hashTable.Add("time", 0.3f);
        _hashTable.Add("ignoretimescale", true);
        _hashTable.Add("onupdatetarget", gameObject);
        _hashTable.Add("onupdate", "_Tween_Text_OnUpdate");
        iTween.ValueTo(_activeTextContainer.gameObject, _hashTable);
    }

    /// <summary>
    /// iTween's onupdate target: receives each tweened value and writes it as the shared text
    /// alpha.
    /// </summary>
    void _Tween_Text_OnUpdate(float alpha) {
        textContainerCanvasGroup.alpha = alpha;
    }

    /// <summary>
    /// Entry point for the pass condition: pauses, dims the black layer to half alpha, clamps the
    /// failure text index, stores the condition, then starts the countdown, which resumes time.
    /// </summary>
    public void ShowPassCondition( int _passNum, int _passCondition, int _failWord) {
        Time.timeScale = 0;
        CSNinja.singleNinja.theBlack.SetActive(true);
        CSNinja.singleNinja.theBlack.GetComponent<Renderer>().material.color=new Color(0, 0, 0, .5f);
        if (_failWord < 0 || _failWord > textContainers.Length - 1) {
            _failWord = 0;
        }
        iPassCondition = _passCondition;
        iPassNum = _passNum;
        iFailWord = _failWord;
        print("pass num is " + _passNum.ToString() + " pass condition is " + _passCondition.ToString() + "fail word is " + iFailWord.ToString());
        StartCountDown();
    }

    /// <summary>
    /// Shows the prompt container and resumes time so the Invoke can fire; Invoke counts scaled
    /// time, which is why timeScale is set back to 1 first.
    /// </summary>
    private void StartCountDown() {
        yourTurnContainer.localScale = Vector3.one;
        Time.timeScale = 1f;
        Invoke("ShowConditinView", 1.5f);
    }

    /// <summary>
    /// Allows free movement and swaps the prompt for the condition panel 1.5 s after the countdown
    /// began.
    /// </summary>
    private void ShowConditinView() {
        CSNinja.isFreeMove = true;
        yourTurnContainer.localScale = Vector3.zero;
        ShowConditionView();
    }

    /// <summary>
    /// Resets the condition panel's parent to y 0 and stops its earlier tweens so a repeated call
    /// starts from the same place. With the coin condition, the text starts as a red 0 against the
    /// target, e.g. "0" of 20.
    /// </summary>
    public void ShowConditionView() {
        yourTurnContainer.localScale = Vector3.zero;
        //判断是否需要显示coin
        iTween.Stop(passConditionContainer1.parent.gameObject);
        passConditionContainer1.parent.localPosition = new Vector3(passConditionContainer1.parent.localPosition.x, 0f, passConditionContainer1.parent.localPosition.z);
        passConditionContainer1.parent.localScale = Vector3.one;
        if (iPassCondition == 0) {
            passConditionContainer1.localScale = Vector3.one;
            passConditionContainer2.localScale = Vector3.zero;
            coinConditionText.text = Language.Get("TUTORIAL_TEXT_PASS_CONDITIONS_000", "Gameplay Tutorial").Replace("{0}", "<color=red>0</color>").Replace("{1}", iPassNum.ToString());
            isShowCoin = true;
        } else {
            passConditionContainer1.localScale = Vector3.zero;
            passConditionContainer2.localScale = Vector3.one;
        }
        // After 2 s the panel slides up out of the centre and the dim layer is removed.
        Invoke("MoveUPConditionView", 2f);
    }

    /// <summary>
    /// Green once the coins reach the target, red before: with target 20, 15 coins gives a red 15
    /// and 20 gives a green 20. Only active after the coin condition was shown.
    /// </summary>
    public void UpdateCurruntCoin() {
        if (isShowCoin) {
            int _currCoin = (int)CSNinja.singleNinja.CoinNum;
            string _coinColorStr = string.Empty;
            if (_currCoin >= iPassNum) {
                _coinColorStr = "green";
            } else {
                _coinColorStr = "red";
            }
            coinConditionText.text = Language.Get("TUTORIAL_TEXT_PASS_CONDITIONS_000", "Gameplay Tutorial").Replace("{0}", "<color=" + _coinColorStr + ">" + _currCoin.ToString() + "</color>").Replace("{1}", iPassNum.ToString());
        }
    }

    /// <summary>
    /// Moves the panel's parent to local y 150 over 1 s, ignoring time scale, then hides the dim
    /// layer immediately, not at the end of the move.
    /// </summary>
    private void MoveUPConditionView() {
        iTween.MoveTo(passConditionContainer1.parent.gameObject, iTween.Hash(
            "y", 150,
            "time", 1,
            "islocal", true,
            "ignoretimescale", true
            ));
        CSNinja.singleNinja.theBlack.SetActive(false);
    }

    /// <summary>
    /// Ends the run. It stops tweens on this object, records whether the player is forced to fail,
    /// and makes the failure text the active panel without showing it yet. It then fades the black
    /// layer to opaque and, when that completes, runs ShowTutorialResult.
    /// </summary>
    public void ShowResult(bool isForceFail) {
        iTween.Stop(gameObject);
        isTutorialFail = isForceFail;
        if (_activeTextContainer != null) {
            iTween.Stop(_activeTextContainer.gameObject);
            _activeTextContainer.gameObject.SetActive(false);
        }
        // iFailWord keeps its last value, 0 by default, if ShowPassCondition was not called.
        _activeTextContainer = textContainers[iFailWord];
        CSNinja.singleNinja.theBlack.SetActive(true);
        iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash(
            "a", 1,
            "time", 0.5f,
            "ignoretimescale", true,
            "oncomplete", "ShowTutorialResult",
            "oncompletetarget", gameObject
            ));
        passConditionContainer1.parent.localScale = Vector3.zero;
        CSNinja.singleNinja.ClearWhenOver(false);
        CSNinja.singleNinja.DisableNinjaSkill();
        CSNinja.singleNinja.csEnemy.isInitPredefine = false;

        // The progress bar exists only for title exams and title missions; it is destroyed here so
        // it does not cover the result.
        if (theRunningProgress != null) {
            Destroy(theRunningProgress);
        }
    }
    
    /// <summary>
    /// Runs when the black fade completes. For a title exam or a non-coin condition the coin count
    /// is replaced by the target, so only isTutorialFail decides the outcome; otherwise fewer coins
    /// than the target also means failure.
    /// </summary>
    private void ShowTutorialResult() {
        CSAudioControl.singleAudio.StopBGMusic(true);
        CSNinja.singleNinja.hudRoot.gameObject.SetActive(false);
        CSNinja.singleNinja.isLineToNotSeenPos = true;
        int _coin = (int)CSNinja.singleNinja.CoinNum;
        if (PublicHolder.Instance.GlobalData.isTitleExam || iPassCondition != 0) {
            _coin = iPassNum;
        }
        print(" show tutorial result with coin " + _coin.ToString() + " pass num is " + iPassNum.ToString() + " pass condition is " + iPassCondition.ToString());
        // Title exams show their own result prefab stretched over this object and send a finish
        // event; the other mission results and analytics are not used on this path.
        if (PublicHolder.Instance.GlobalData.isTitleExam) {
            //show the exam result
            theTitleExamResult = (GameObject)Instantiate(titleExamResultPrefab);
            theTitleExamResult.transform.SetParent(transform);
            theTitleExamResult.transform.localPosition = new Vector3(0f, 0f, 0f);
            theTitleExamResult.transform.localScale = Vector3.one;
            
            RectTransform titleExamResultRectTransform = theTitleExamResult.GetComponent<RectTransform>();
            titleExamResultRectTransform.anchoredPosition = Vector3.zero;
            titleExamResultRectTransform.offsetMin = Vector2.zero;
            titleExamResultRectTransform.offsetMax = Vector2.zero;

            theTitleExamResult.GetComponent<CSTitleExamResult>().ShowWithResult(!isTutorialFail);
            //log
            {
                string _title_type = PublicHolder.Instance.GlobalData.Title.NextTitle.ToString();
                // The event subtype is read from IDToEnglishDatabase.titles using the next title's
                // integer id.
                IDToEnglishDatabase.titles.TryGetValue((int)PublicHolder.Instance.GlobalData.Title.NextTitle, out _title_type);

                Dictionary<string, string> _event = new Dictionary<string, string>()
                    {
                        {"event", "gameplay"},
                        {"event_type", "title_test_finish"},
                        {"event_subtype", _title_type},
                        {"player_rank", AnalyticsEventVariables.player_level + string.Empty},
                        {"finish_type", isTutorialFail ? "failed" : "completed" },
                        {"distance", Mathf.RoundToInt(CSNinja.singleNinja.flDistance) + string.Empty},
                        {"distance_total", CSNinja.singleNinja.SelectedTP.BonusOfFame + string.Empty}
                    };

                // An extra attribution event is sent only when the exam passes and the next title
                // is XiaRen.
                if (!isTutorialFail && PublicHolder.Instance.GlobalData.Title.NextTitle == TitleName.XiaRen) {
                    com.adjust.sdk.AdjustEvent adjustEvent = new com.adjust.sdk.AdjustEvent("31198l");
                    com.adjust.sdk.Adjust.trackEvent(adjustEvent);
                }

                SwrveComponent.Instance.SDK.NamedEvent("gameplay.title_test_finish." + _title_type + "." + _event["finish_type"], _event);
            }
        } else {
            if (isTutorialFail || _coin < iPassNum) {
                // Missions whose name contains the literal shown, and all non-tutorial runs, get
                // no retry: the retry button is hidden, the back button is centred, and the
                // failure text is shown.
                if (CSNinja.singleNinja.SelectedTP.Name.Contains("考试") || !PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial()) {
                    failureRetryButton.localScale = Vector3.zero;
                    failureBackButton.localPosition = new Vector3(0f, failureBackButton.localPosition.y, failureBackButton.localPosition.z);
                    failureText.gameObject.SetActive(true);
                } else {
                    failureText.gameObject.SetActive(false);
                }
                successContainer.gameObject.SetActive(false);
                if (_activeTextContainer != null) {
                    isWordCountDown = false;
                    iTween.Stop(_activeTextContainer.gameObject);
                }
                // Back on the device goes to the tutorial scene, and recordedBackEvent ensures the
                // handler is popped when leaving.
                AndroidBackButtonHandler.Instance.AddEvent(BackToTutorialScene);
                recordedBackEvent = true;
                failureContainer.gameObject.SetActive(true);
                // The failure panel was chosen in ShowResult; it is shown here and faded in over
                // 0.2 s through the shared alpha.
                _activeTextContainer.gameObject.SetActive(true);

                Hashtable _hashTable = new Hashtable();
                _hashTable.Add("from", 0.0f);
                _hashTable.Add("to", 1.0f);
                _hashTable.Add("time", 0.2f);
                _hashTable.Add("ignoretimescale", true);
                _hashTable.Add("onupdatetarget", gameObject);
                _hashTable.Add("onupdate", "_Tween_Text_OnUpdate");
                iTween.ValueTo(_activeTextContainer.gameObject, _hashTable);
                CSAudioControl.singleAudio.PlayBGOver();
            } else {
                CSAudioControl.singleAudio.PlayAu_Applause();
                // Fireworks are placed at z -5 under this object; ClickRetryTutorial destroys
                // them.
                theFireWork = (GameObject)Instantiate(ObjFireWork);
                theFireWork.transform.parent = transform;
                theFireWork.transform.localPosition = new Vector3(0f, 0f, -5f);
                // The very first game shows the first-pass prefab, stretched over this object,
                // instead of the reward panels.
                if (CSNinja.singleNinja.isFirstPlayGame) {
                    theFirstPassTutorial = (GameObject)Instantiate(firstPassTutorialPrefab);
                    theFirstPassTutorial.transform.SetParent(transform);
                    theFirstPassTutorial.transform.localPosition = new Vector3(0f, 0f, 0f);
                    theFirstPassTutorial.transform.localScale = Vector3.one;

                    RectTransform failureContainerRectTransform = theFirstPassTutorial.GetComponent<RectTransform>();
                    failureContainerRectTransform.anchoredPosition = Vector3.zero;
                    failureContainerRectTransform.offsetMin = Vector2.zero;
                    failureContainerRectTransform.offsetMax = Vector2.zero;
                } else {
                    successContainer.gameObject.SetActive(true);
                    failureContainer.gameObject.SetActive(false);
                    if (PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial()) {
                        // A tutorial that was already passed, or index 0, shows the panel without
                        // rewards and returns with back; index 0 also sends PassTutorial with
                        // false straight away.
                        if (CSNinja.singleNinja.SelectedTP.State == TutorialState.Passed || CSNinja.singleNinja.SelectedTP.Index == 0) {
                            AndroidBackButtonHandler.Instance.AddEvent(BackToTutorialScene);
                            recordedBackEvent = true;
                            if (CSNinja.singleNinja.SelectedTP.Index == 0) {
                                print(" very strange here ~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~~" );
                                PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId, 0, false);
                                
                            }
                            subsequentSuccessContainer.gameObject.SetActive(true);
                            firstSuccessContainer.gameObject.SetActive(false);
                        } else {
                            // A first tutorial pass shows fame and jade from the selected mission,
                            // and back accepts the bonus instead of leaving.
                            AndroidBackButtonHandler.Instance.AddEvent(ClickAcceptBonus);
                            recordedBackEvent = true;
                            firstSuccessContainer.gameObject.SetActive(true);
                            subsequentSuccessContainer.gameObject.SetActive(false);
                            successTreasureImage1.SetSprite("1");
                            successTreasureCount.text = "x" + CSNinja.singleNinja.SelectedTP.BonusOfFame.ToString();
                            successJadeCount.text = "x" + CSNinja.singleNinja.SelectedTP.BonusOfJade.ToString();
                            successTreasureImage2.SetSprite("3");
                        }
                    } else {
                        AndroidBackButtonHandler.Instance.AddEvent(ClickAcceptBonus);
                        recordedBackEvent = true;
                        firstSuccessContainer.gameObject.SetActive(true);
                        subsequentSuccessContainer.gameObject.SetActive(false);
                        // Title missions show a fixed count of 10 and a jade count of index plus
                        // 2, e.g. index 3 shows "x5".
                        successTreasureImage2.SetSprite("4");
                        successTreasureImage1.SetSprite("201");
                        successTreasureCount.text = "x 10";
                        successJadeCount.text = "x" + (CSNinja.singleNinja.SelectedTP.Index + 2).ToString();
                    }
                }
            }
            {
                // Mission finish event for tutorials and title missions. The total is iPassNum, or
                // the fame bonus when that is 0.
                string _mission_type = string.Empty;
                string _mission_name = string.Empty;
                string _play_type = string.Empty;
                _mission_type = AnalyticsEventVariables.isMissionDaily ? "daily" : "novice";
                if (CSNinja.singleNinja.SelectedTP != null ) {
                    _mission_name = CSNinja.singleNinja.SelectedTP.Name;
                    _play_type = CSNinja.singleNinja.SelectedTP.State != TutorialState.NotPassed ? "replay" : "new";
                }
                string _distance_total_str = CSNinja.singleNinja.csTutorialHint.iPassNum + string.Empty;
                string _distance_str = CSNinja.singleNinja.CoinNum + string.Empty;
                if (_distance_total_str == "0") {
                    _distance_total_str = CSNinja.singleNinja.SelectedTP.BonusOfFame + string.Empty;
                }
                // Novice missions report 0 of 1 on failure and 1 of 1 on success; daily missions
                // report the rounded distance run.
                if (_mission_type == "novice") {
                    if (isTutorialFail) {
                        _distance_str = 0 + string.Empty;
                        _distance_total_str = 1 + string.Empty;
                    } else {
                        _distance_str = 1 + string.Empty;
                        _distance_total_str = 1 + string.Empty;
                    }
                } else {
                    _distance_str = Mathf.RoundToInt(CSNinja.singleNinja.flDistance) + string.Empty;
                }
                Dictionary<string, string> _event = new Dictionary<string, string>()
                {
                    {"event", "gameplay"},
                    {"event_type", "finish_mission"},
                    {"event_subtype", _mission_type},
                    {"mission_name", _mission_name + string.Empty},
                    {"play_type", _play_type},
                    {"player_rank", AnalyticsEventVariables.player_level + string.Empty},
                    {"finish_type", isTutorialFail ? "failed" : "completed" },
                    {"distance", _distance_str},
                    {"distance_total", _distance_total_str}
                };
                // Reward changes are added only on success and only for bonuses above zero.
                if (CSNinja.singleNinja.SelectedTP != null && !isTutorialFail) {
                    if (CSNinja.singleNinja.SelectedTP.BonusOfFame > 0) {
                        _event.Add("xp_change", CSNinja.singleNinja.SelectedTP.BonusOfFame + string.Empty);
                    }
                    if (CSNinja.singleNinja.SelectedTP.BonusOfJade > 0) {
                        _event.Add("hc1_change", CSNinja.singleNinja.SelectedTP.BonusOfJade + string.Empty);
                    }
                }
                SwrveComponent.Instance.SDK.NamedEvent("gameplay.mission_finish." + _mission_type, _event);
            }
        }
        // Every path, exam or mission, pass or fail, ends with the game state set to GameOver.
        PublicHolder.Instance.GlobalData.theGameState = GameState.GameOver;
    }

    /// <summary>
    /// Retry after a failure: the try counter goes up, the failure panel is hidden, the game is
    /// reset, and a 0.5 s fade to black leads to GameContinue.
    /// </summary>
    public void ClickFailContinue() {
        _activeTextContainer.gameObject.SetActive(false);
        CSNinja.iTryTutorialNum++;
        print("try num is " + CSNinja.iTryTutorialNum.ToString());
        failureContainer.gameObject.SetActive(false);
        CSNinja.singleNinja.theBlack.SetActive(true);
        CSNinja.singleNinja.GameOverInitial();
        iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash(
            "a", 1,
            "time", 0.5f,
            "oncomplete", "GameContinue",
            "oncompletetarget", gameObject
            ));
    }

    /// <summary>
    /// Restarts play after the fade: clears the level, fades the black layer back out over 0.3 s,
    /// restores the HUD, and zeroes the coins so the condition text is not rewritten until shown
    /// again.
    /// </summary>
    private void GameContinue() {
        CSNinja.singleNinja.ClearWhenOver(false);
        CSNinja.singleNinja.ContinueGame();
        iTween.ColorTo(CSNinja.singleNinja.theBlack, iTween.Hash(
            "a", 0,
            "time", 0.3f,
            "oncomplete", "BlackTo0",
            "oncompletetarget", gameObject
            ));
        CSNinja.singleNinja.hudRoot.gameObject.SetActive(true);
        //coin置0，隐藏coinconditioncontainer
        isShowCoin = false;
        CSNinja.singleNinja.CoinNum = 0;
        // On the third consecutive retry the counter resets to 0 and the restart flag is cleared,
        // with the finger tag set to -1; before that the restart flag stays set. Example: counter
        // 2 becomes 3 here and takes the reset branch.
        if (CSNinja.iTryTutorialNum >= 3) {
            CSNinja.singleNinja.iFingerTag = -1;
            CSNinja.isTutorialNotControl = true;
            CSNinja.isFreeMove = false;
            CSNinja.singleNinja.isTutorialRestart = false;
            CSNinja.iTryTutorialNum = 0;
        } else {
            CSNinja.isTutorialNotControl = true;
            CSNinja.isFreeMove = false;
            CSNinja.singleNinja.isTutorialRestart = true;
        }
        CSBtnManager.singleBtnManager.GamePlay();
        string _event_subtype = string.Empty;
        string _mission_name = string.Empty;
        string _play_type = string.Empty;
        // The event subtype comes from the school screen when it exists, and the daily/novice flag
        // read by the finish event is updated from it here.
        if (CSBtnManager.singleBtnManager.theSchool != null) {
            CSNinjaSchool _schoolComp = CSBtnManager.singleBtnManager.theSchool.GetComponent<CSNinjaSchool>();
            if (_schoolComp != null) {
                _event_subtype = _schoolComp.isShowTitleMission ? "daily" : "novice";
                AnalyticsEventVariables.isMissionDaily = _schoolComp.isShowTitleMission ? true : false;
            }
        }
        CSGlobalData.TutorialProperty _selectedTP = CSNinja.singleNinja.SelectedTP;
        if (_selectedTP != null) {
            _mission_name = _selectedTP.Name;
            _play_type = _selectedTP.State != TutorialState.NotPassed ? "replay" : "new";
        }
        Dictionary<string, string> _event = new Dictionary<string, string>()
        {
            {"event", "gameplay"},
            {"event_type", "start_mission"},
            {"event_subtype", _event_subtype},
            {"mission_name", _mission_name + string.Empty},
            {"play_type", _play_type},
            {"player_rank", AnalyticsEventVariables.player_level + string.Empty}
        };
        SwrveComponent.Instance.SDK.NamedEvent("gameplay.mission_start." + _event_subtype, _event);
    }

    public void ClickSuccessBack() {
        BackToTutorialScene();
    }

    /// <summary>
    /// Pops this object's back-button event if one is pending, resumes time, and removes the
    /// first-pass prefab. It then goes to the end scene on the first game, or to the tutorial menu
    /// with the ninja reset otherwise.
    /// </summary>
    public void BackToTutorialScene() {
        if (recordedBackEvent) {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
            recordedBackEvent = false;
        }
        CSBtnManager.singleBtnManager.isBtnNotWork = false;
        Time.timeScale = 1f;
        if (theFirstPassTutorial != null) {
            Destroy(theFirstPassTutorial);
        }
        successContainer.gameObject.SetActive(false);
        if (CSNinja.singleNinja.isFirstPlayGame) {
            CSBtnManager.singleBtnManager.ClickEndSceneToMenu();
        } else {
            CSBtnManager.singleBtnManager.ClickTutorial();
            CSNinja.singleNinja.GameOverInitial();
            CSNinja.singleNinja.NinjaAtMenu();
        }
    }

    /// <summary>
    /// Clears the result objects and restarts the same run in Tutorial mode with the retry counter
    /// at 0 and player control locked.
    /// </summary>
    public void ClickRetryTutorial() {
        if (theFirstPassTutorial != null) {
            Destroy(theFirstPassTutorial);
        }
        if (theFireWork != null) {
            Destroy(theFireWork);
        }
        successContainer.gameObject.SetActive(false);
        CSNinja.singleNinja.GameOverInitial();
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Tutorial;
        CSNinja.isTutorialNotControl = true;
        CSNinja.isFreeMove = false;
        CSNinja.iTryTutorialNum = 0;
        CSBtnManager.singleBtnManager.GamePlay();
    }

    /// <summary>
    /// iTween completion target of the fade-out in GameContinue; hides the black layer once it is
    /// transparent.
    /// </summary>
    private void BlackTo0() {
        print(" set black to 0");
        CSNinja.singleNinja.theBlack.SetActive(false);
    }

    /// <summary>
    /// Hides all result and condition panels at once and hides this object one second later; any
    /// pending hide is cancelled first so repeated calls keep one timer. Invoke counts scaled time,
    /// so while timeScale is 0 the hide waits.
    /// </summary>
    public void SetToDefault() {
        CancelInvoke("HideGameObject");
        print("set to default");
        animation.localScale = Vector3.zero;
        failureContainer.gameObject.SetActive(false);
        passConditionContainer1.parent.localScale = Vector3.zero;
        successContainer.gameObject.SetActive(false);
        firstSuccessContainer.gameObject.SetActive(false);
        subsequentSuccessContainer.gameObject.SetActive(false);
        yourTurnContainer.localScale = Vector3.zero;
        isShowCoin = false;
        Invoke("HideGameObject", 1f);
    }

    /// <summary>
    /// Hides this object through its CSOnEnable component only when it is still active.
    /// </summary>
    private void HideGameObject() {
        if (gameObject.activeSelf) {
            gameObject.GetComponent<CSOnEnable>().Hide();
        }
    }
    #endregion

    #region Button Functions
    /// <summary>
    /// Accept bonus button and back-button target. The back event is popped first, then repeated
    /// presses are ignored while buttons are disabled; a valid press disables them for 5 s.
    /// </summary>
    public void ClickAcceptBonus() {
        if (recordedBackEvent) {
            AndroidBackButtonHandler.Instance.RemoveLastEvent();
            recordedBackEvent = false;
        }
        if (CSBtnManager.singleBtnManager.isBtnNotWork) {
            return;
        } else {
            //refresh the button status
            CSBtnManager.singleBtnManager.DisableBtn(5f);
        }
        // With no heartbeat, the upload waits for the network status event. The handler is removed
        // before it is added so it is attached only once, and the server connection is started
        // with false.
        if (!PublicHolder.Instance.GlobalData.client.HeartBeat()) {
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptBonus;
            PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickAcceptBonus;
            CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            PublicHolder.Instance.GlobalData.EnableServer(false);
        } else {
            OnClickAcceptBonus(true);
        }
    }
    /// <summary>
    /// Uploads the passed tutorial or title mission once the network is available, otherwise goes back to the tutorial scene.
    /// </summary>
    private void OnClickAcceptBonus(bool isSuccess) {
        // Always detaches from the network event so a later status change does not upload again.
        // On failure it returns to the tutorial scene without uploading.
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptBonus;
        if (isSuccess) {
            if (PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial()) {
                PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
                PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event += OnPassTutorial;
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
                // Tutorials upload the selected index as is; title missions upload index plus 1,
                // e.g. index 0 becomes 1. Both values are cast to byte.
                PublicHolder.Instance.GlobalData.client.PassTutorial(PublicHolder.Instance.GlobalData.myId,(byte)CSNinja.singleNinja.SelectedTP.Index,true);
            } else {
                PublicHolder.Instance.NetworkCallback.Callback_PassTitleMission_Event -= OnPassTitleMission;
                PublicHolder.Instance.NetworkCallback.Callback_PassTitleMission_Event += OnPassTitleMission;
                PublicHolder.Instance.GlobalData.client.PassTitleMission(PublicHolder.Instance.GlobalData.myId, (byte)(CSNinja.singleNinja.SelectedTP.Index + 1),true);
                print(" click accept bonus on pass title missio upload index is " + CSNinja.singleNinja.SelectedTP.Index);
                CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
            }
        } else {
            BackToTutorialScene();
            print(" On Click Accept Bonus fail .......");
        }
    }

    /// <summary>
    /// Reply to the tutorial pass upload. The first cell is a status: -2 also covers a cell that
    /// does not parse, -1 a wrong index, and any other number is success, where cells 1 and 2 reset
    /// title and fame and cells 4 and 3 reset the bank.
    /// </summary>
    private void OnPassTutorial(bool isSuccess, DataFormat.Table tab) {
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
        if (isSuccess && tab != null && tab.Value.Count > 0) {
            int _riseTag = 0;   //-1 index is not correct, -2 unreadable result, others success
            if (!int.TryParse(tab.Value[0][0],out _riseTag)) {
                _riseTag = -2;
            }
            switch (_riseTag) {
                case -2:
                    CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInTutorialHint[0], 2f);
                    break;
                case -1:
                    print(" tutorial index is not correct");
                    break;
                default:
                    {
                        //take bonus
						if (PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1], tab.Value[0][2])) {
                            CSNinja.singleNinja.InitLevelUp();
                        }
                        PublicHolder.Instance.GlobalData.Bank.Reset(tab.Value[0][4], tab.Value[0][3], true);
                    }
                    break;
            }
        }
        // The selected tutorial is marked passed whatever the reply was, then the scene returns to
        // the tutorial menu.
        CSGlobalData.TutorialProperty _tp = CSNinja.singleNinja.SelectedTP;
        _tp.State = TutorialState.Passed;
        BackToTutorialScene();
    }

    /// <summary>
    /// Reply to the title mission upload. The first cell is a state; a value that does not parse
    /// counts as 0 and takes the reward path. Each branch, and a failed or empty reply, ends in
    /// BackToTutorialScene.
    /// </summary>
    private void OnPassTitleMission(bool isSuccess, DataFormat.Table tab) {
        print("out side on pass title mission");
        CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
        PublicHolder.Instance.NetworkCallback.Callback_PassTitleMission_Event -= OnPassTitleMission;
        if (isSuccess) {
            if (tab != null && tab.Value.Count > 0) {
                print(" on pass title mission " + tab.Value[0][0]);
                int _state = 0;
                if (!int.TryParse(tab.Value[0][0],out _state)) {
                    _state = 0;
                }
                print(" state is " + _state.ToString() + Time.realtimeSinceStartup );
                CSGlobalData.TutorialProperty _theProperty = CSNinja.singleNinja.SelectedTP;
                switch (_state) {
                    // State 0 marks the mission passed, resets title and fame from cells 1 and 2,
                    // and sets two treasures from cells 3 and 4.
                    case 0:
                        _theProperty.State = TutorialState.Passed;
                        //title + fame
						if (PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(tab.Value[0][1], tab.Value[0][2])) {
                            CSNinja.singleNinja.InitLevelUp();
                        }
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Hammer_Iron, tab.Value[0][3]);
                        PublicHolder.Instance.GlobalData.Treasure.Reset(TreasureName.Fish, tab.Value[0][4]);
						break;
                    case -1:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInTutorialHint[1], 2f);
                        break;
                    // State -2 shows its message for 3 s and asks the server for the title mission
                    // list again.
                    case -2:
                        CSReceiveRewardDialog.Instance.ShowReceivedWord(PublicHolder.Instance.WordsInNinja.StrWordsInTutorialHint[2], 3f);
                        PublicHolder.Instance.GlobalData.Tutorial.GetTitleMissionFromServer(true);
                        break;
                }
            } else {
                print(" fail ..............");
            }
        } else {
            print("fail ....");
        }
        BackToTutorialScene();
    }
    #endregion

    /// <summary>
    /// Detaches all three network handlers so a late reply cannot call into a destroyed object.
    /// </summary>
    void OnDestroy() {
        PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickAcceptBonus;
        PublicHolder.Instance.NetworkCallback.Callback_PassTutorial_Event -= OnPassTutorial;
        PublicHolder.Instance.NetworkCallback.Callback_PassTitleMission_Event -= OnPassTitleMission;
    }
}
