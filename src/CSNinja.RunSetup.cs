/*
 * Sets up each run. InitialGameData resets the score and coin counters and global data, then picks
 * a scene index from the game mode. It builds that scene and puts the camera, player and chase
 * lines back at their start. It then collects the ninjas available for continues and, outside
 * Tutorial, spends the pre-game shop treasures through TriggerOpenItems. ActiveGameUI runs 0.3
 * seconds later by Invoke and shows the in-game UI. OpenSkillTrigger fires one of the skill
 * buttons that TriggerOpenItems turned on. The orbsChecked flag lets TriggerOpenItems run once per
 * run until OrbCheck clears it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class CSNinja : MonoBehaviour
{
    #region 道具的处理

    /// <summary>
    /// For each pre-game shop slot, spends one owned treasure and applies that slot's effect. Slots
    /// 2–5 turn on a skill button and collect it into _activeSkillObjects, and those buttons are
    /// then laid out in a centered row.
    /// </summary>
    void TriggerOpenItems()
    {
        if (orbsChecked)
            return;

        // Emptied first so buttons from the previous run do not count in the layout below.
        _activeSkillObjects.Clear();

        #region 看看是否够开局，如果不够buy一个
        // preIdx also indexes ListTreasureName, so that list needs at least as many entries as
        // preGameShopIsUsingImages.
        for (int preIdx = 0; preIdx < preGameShopIsUsingImages.Length; preIdx++)
        {
            // For AJMD, slot 1 grants a scroll even with no treasure. If one is owned it is spent
            // and counted as a buy, otherwise the scroll is counted as a get. The continue skips
            // the generic handling below so no second treasure is spent. Below SecondSkill neither
            // branch matches, and the slot falls through to the generic path.
            if (preIdx == 1 && PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.AJMD)
            {
                NinjaSkillType _skillType = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex);

                if (_skillType >= NinjaSkillType.BaifaGodSkill)
                {
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ListTreasureName[preIdx]) > 0)
                    {
                        AddBuyAmount(DictionarySkillTime.Scroll);

                        PublicHolder.Instance.GlobalData.Treasure.UseTreasure(ListTreasureName[preIdx], 1);
                    }
                    else
                        AddGetAmount(DictionarySkillTime.Scroll);

                    GenerateScroll(true);
                    continue;
                }
                else if (_skillType == NinjaSkillType.SecondSkill)
                {
                    if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ListTreasureName[preIdx]) > 0)
                    {
                        AddBuyAmount(DictionarySkillTime.Scroll);

                        PublicHolder.Instance.GlobalData.Treasure.UseTreasure(ListTreasureName[preIdx], 1);
                    }
                    else
                        AddGetAmount(DictionarySkillTime.Scroll);

                    GenerateScroll(false);
                    continue;
                }
            }

            // Generic path: nothing happens unless at least one treasure of this slot is owned,
            // and exactly one is spent before the effect.
            if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ListTreasureName[preIdx]) > 0)
            {
                PublicHolder.Instance.GlobalData.Treasure.UseTreasure(ListTreasureName[preIdx], 1);


                // The slot-to-button mapping (2→skillObjects[2] Thunder, 3→[1] Fire, 4→[0] Boost,
                // 5→[3] Water) matches the case numbers in OpenSkillTrigger. This lets a pressed
                // button hide the same object it fires.
                switch (preIdx)
                {
                    case 0:
                        AddSkillAmount(DictionarySkillTime.OpenRush);
                        AddBuyAmount(DictionarySkillTime.OpenRush);
                        // While isOpenRush is true, OpenSkillTrigger returns without doing
                        // anything.
                        isOpenRush = true;
                        break;
                    case 1:
                        AddBuyAmount(DictionarySkillTime.Scroll);
                        GenerateScroll(false);
                        PSToiletPaper.transform.localScale = Vector3.one;
                        break;
                    case 2:
                        AddBuyAmount(DictionarySkillTime.Thunder);
                        skillObjects[2].gameObject.SetActive(true);
                        _activeSkillObjects.Add(skillObjects[2]);
                        break;
                    case 3:
                        AddBuyAmount(DictionarySkillTime.Fire);
                        skillObjects[1].gameObject.SetActive(true);
                        _activeSkillObjects.Add(skillObjects[1]);
                        break;
                    case 4:
                        AddBuyAmount(DictionarySkillTime.Boost);
                        skillObjects[0].gameObject.SetActive(true);
                        _activeSkillObjects.Add(skillObjects[0]);
                        break;
                    case 5:
                        AddBuyAmount(DictionarySkillTime.Water);
                        skillObjects[3].gameObject.SetActive(true);
                        _activeSkillObjects.Add(skillObjects[3]);
                        break;
                }
            }
        }

        if (_activeSkillObjects.Count > 0)
        {
            skillButtonContainer.gameObject.SetActive(true);
            skillButtonContainer.Show();
            for (int i = 0; i < _activeSkillObjects.Count; i++)
            {
                // Centers the row on x = 0 with 100 units between buttons, keeping each button's
                // own y. With 3 buttons, i = 0,1,2 gives x = -100, 0, 100; a single button sits at
                // 0.
                _activeSkillObjects[i].anchoredPosition = new Vector3(i * 100 - (_activeSkillObjects.Count - 1) * 50, _activeSkillObjects[i].anchoredPosition.y);
            }
        }
        #endregion

        // Set only after the full pass, so later calls return at once until OrbCheck resets the
        // flag.
        orbsChecked = true;
    }

    public void OrbCheck()
    {
        orbsChecked = false;
    }

    /// <summary>
    /// Fires skill iSkill, records it as gotten and used, then hides its button and drops it from
    /// _activeSkillObjects. The buttons left over are not moved back into a centered row here.
    /// </summary>
    public void OpenSkillTrigger(int iSkill)
    {
        //如果在对话或者是RUSH状态，就不触发技能
        if (isDying || isChangingBG || isOpenRush)
            return;

        //如果当前是白发剑神则不触发
        if (isBaifaGodSkill)
            return;

        // Any out-of-range index falls back to Boost. For example, 7 fires Boost and hides
        // skillObjects[0].
        if (iSkill > 3 || iSkill < 0)
            iSkill = 0;

        switch (iSkill)
        {
            case 0:
                AddGetAmount(DictionarySkillTime.Boost);

                AddSkillAmount(DictionarySkillTime.Boost);

                // Boost with a god skill: at BaifaGodSkill tier or above, the god skill is reset
                // and started again for BaifaGodSkillTime. Lower tiers call CheckBoostLevel with
                // 4.0f. Without a god skill, CheckBoostLevel gets 0f and true.
                if (HasGodSkill())
                {
                    if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.BaifaGodSkill)
                    {
                        ResetBaifaGodSkill();
                        initBaifaGodSkill(BaifaGodSkillTime);
                    }
                    else
                        CheckBoostLevel(false, 4.0f, false);
                }
                else
                {
                    CheckBoostLevel(false, 0f, true);
                }

                break;
            case 1:
                AddGetAmount(DictionarySkillTime.Fire);

                AddSkillAmount(DictionarySkillTime.Fire);

                CheckFire(false);
                break;
            case 2:
                AddGetAmount(DictionarySkillTime.Thunder);

                AddSkillAmount(DictionarySkillTime.Thunder);

                // Thunder goes through the shield check, using the current ninja's Thunder skill
                // time.
                CheckProtectShieldLv(DictionarySkillTime.Thunder, PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Thunder));
                break;
            case 3:
                // XiaoShimei at BaifaGodSkill tier turns the water button into ShuiJian with
                // CheckWaterBlade. This branch only adds a skill amount and records no get. Every
                // other ninja records Water as both gotten and used and runs CheckIceSword.
                if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei && PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.BaifaGodSkill)
                {
                    AddSkillAmount(DictionarySkillTime.ShuiJian);

                    CheckWaterBlade(false, PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Water));
                }
                else
                {
                    AddGetAmount(DictionarySkillTime.Water);

                    AddSkillAmount(DictionarySkillTime.Water);

                    CheckIceSword(false);
                }
                break;
        }
        // The button is hidden even when the skill call above did nothing visible.
        skillObjects[iSkill].gameObject.SetActive(false);
        if(_activeSkillObjects.Contains(skillObjects[iSkill]))
        {
            _activeSkillObjects.Remove(skillObjects[iSkill]);
        }
    }
    #endregion


    /// <summary>
    /// A lifetime of 1 second lets the selected trail show; DisableTrailRender sets it to 0 so no
    /// trail is drawn.
    /// </summary>
    public void EnableTrailRender()
    {
        theSelectedTrailRender.GetComponent<TrailRenderer>().time = 1.0f;
    }

    public void DisableTrailRender()
    {
        theSelectedTrailRender.GetComponent<TrailRenderer>().time = 0.0f;
    }

    #region 场景切换
    /// <summary>
    /// Replaces the main background. It destroys the previous copy, unloads the previous source
    /// asset, loads "bg" plus the index from Resources, and works on an instantiated copy. The
    /// loaded source is unloaded right after copying, since the material only uses theGameBG. The
    /// texture offset is reset so scrolling starts again from zero.
    /// </summary>
    public void InitGameBG(int _idx, bool isJiazi = false)
    {
        if (theGameBG != null)
            Destroy(theGameBG);
        if (picGameBG != null)
            Resources.UnloadAsset(picGameBG);

        picGameBG = Resources.Load("bg" + _idx.ToString(), typeof(Texture2D));
        theGameBG = (Texture2D)Instantiate(picGameBG);

        Resources.UnloadAsset(picGameBG);

        GameBG.GetComponent<Renderer>().material.mainTexture = theGameBG;
        GameBG.GetComponent<Renderer>().material.mainTextureOffset = Vector2.zero;
        // The TheJiaZi object is created only when isJiazi is true. It is parented to GameBG at a
        // fixed local position, and any earlier instance is destroyed in both branches.
        if (isJiazi)
        {
            if (TheJiaZi != null)
                Destroy(TheJiaZi);
            TheJiaZi = Instantiate(ObjJiaZi) as GameObject;
            TheJiaZi.transform.parent = GameBG.transform;
            TheJiaZi.transform.localPosition = new Vector3(47f, 10f, 31.6f);
        }
        else
        {
            if (TheJiaZi != null)
                Destroy(TheJiaZi);
        }
    }

    /// <summary>
    /// Same load-and-copy pattern as InitGameBG, except the source picSmallBG stays loaded until
    /// the next call or DestroyScene. matSmallBG must have an entry at _idx.
    /// </summary>
    void InitSamllBG(int _idx)
    {
        if (theSmallBG != null)
            Destroy(theSmallBG);
        if (picSmallBG != null)
            Resources.UnloadAsset(picSmallBG);

        picSmallBG = Resources.Load("m_BG_S" + _idx.ToString(), typeof(Texture2D));
        theSmallBG = (Texture2D)Instantiate(picSmallBG);
        matSmallBG[_idx].mainTexture = theSmallBG;
    }


    /// <summary>
    /// Releases everything one scene owns. The null checks let it run safely on the first setup,
    /// when nothing exists yet.
    /// </summary>
    void DestroyScene()
    {
        if (ObjCurInnerScene != null)
            Destroy(ObjCurInnerScene);
        if (ObjCurOuterScene != null)
            Destroy(ObjCurOuterScene);
        if (theSmallBG != null)
            Destroy(theSmallBG);
        if (picSmallBG != null)
            Resources.UnloadAsset(picSmallBG);
        if (theGameBG != null)
            Destroy(theGameBG);
        if (picGameBG != null)
            Resources.UnloadAsset(picGameBG);
    }

    /// <summary>
    /// Rebuilds the scene for _idx. The inner prefab follows theBG, while the outer prefab is
    /// parented to the main camera so it moves with the view. _idx must be valid for InnerScene,
    /// OuterScene, matSmallBG and a "bg"/"m_BG_S" resource.
    /// </summary>
    void InitScene(int _idx)
    {
        DestroyScene();

        ObjCurInnerScene = Instantiate(InnerScene[_idx]) as GameObject;
        ObjCurOuterScene = Instantiate(OuterScene[_idx]) as GameObject;
        ObjCurInnerScene.transform.parent = theBG.transform;
        ObjCurInnerScene.transform.localPosition = Vector3.zero;
        ObjCurOuterScene.transform.parent = Camera.main.transform;
        ObjCurOuterScene.transform.localPosition = Vector3.zero;

        InitGameBG(_idx);
        InitSamllBG(_idx);
    }

    public bool isSyncTimeGift
    {
        get
        {
            return mIsSyncTimeGift;
        }
        set
        {
            mIsSyncTimeGift = value;
            // Setting true opens the time-limited gift at once, but only while the bottom menu
            // root is active in the hierarchy. Setting false only stores the value.
            if (value && CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.menuContainerBottomRoot.gameObject.activeInHierarchy)
            {
                //同步过来之后数据包里面就应该有CD时间了
                ClickTimeLimitGift();
            }
        }
    }

    #endregion

    #region 初始化基础游戏数据


    /// <summary>
    /// Order matters here. Counters and global data are reset before the scene index is chosen, and
    /// the scene is built before the player and lines are placed. Treasures are spent only after
    /// continues and skill amounts are set up.
    /// </summary>
    void InitialGameData()
    {
        //每次初始化游戏，数据的时候，看看数据是否需要读取刷新，包括time-limited gift
        PublicHolder.Instance.GlobalData.isNeedReadSystemActivity = true;

        PublicHolder.Instance.GlobalData.isTimeLimitGift = true;
        InitScoreAndCoin();
        if(qSmokeFoot == null)
            qSmokeFoot = new Queue<GameObject>();
        

        PublicHolder.Instance.GlobalData.SetGlobalDataToDefault();

        Shader.SetGlobalFloat("_NotColor_GreyFactor", 0);
        //初始化BonusContainer
        bonusContainer.Hide(0f, 0f, true);
        int iSceneList = 0;
        bool _isLessonScene = false;

        iUpgradeToolTag1 = 0;
        iUpgradeToolTag2 = 0;

        // Survival only sets intSceneChoice here; its scene index is taken from iSceneIdx further
        // down.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Survival)
        {
            intSceneChoice = 1;
        }
        else if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            // A tutorial lesson whose name lacks StrWordsInNinja[18], outside a title exam, uses
            // the lesson's scene and forces its ninja and sword. It also forces dragon
            // iDragonIndex + 1 and refreshes the outfit. A lesson whose name contains that entry
            // instead allows free movement.
            if (PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
            {
                if (!PublicHolder.Instance.GlobalData.isTitleExam && !SelectedTP.Name.Contains(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[18]))
                {
                    iSceneList = SelectedTP.UseScene;
                    _isLessonScene = true;
                    PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja(new CSGlobalData.NinjaProperty(SelectedTP.UseNinja, 0, (int)SelectedTP.UseSword, 0, 0), new CSGlobalData.DragonProperty((DragonName)(iDragonIndex + 1), 0));
                    ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName,true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex);
                }
                else if (SelectedTP.Name.Contains(PublicHolder.Instance.WordsInNinja.StrWordsInNinja[18]))
                {
                    isTutorialNotControl = false;
                    isFreeMove = true;
                }
            }

            // First play always uses scene 0. Otherwise a lesson's own scene is kept, and
            // lessons without one use iSceneNum + 1.
            if (isFirstPlayGame)
                iSceneList = 0;
            else if (!_isLessonScene)
                iSceneList = (iSceneNum + 1);
        }
        else
        {
            // Every mode other than Survival and Tutorial starts in scene 0.
            iSceneList = 0;
        }

        //选择对应的关卡背景
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Survival)
        {
            // Takes the first entry of iSceneIdx, with 0 for an empty array, and keeps it within
            // 0..iSceneNum inclusive. For example, iSceneIdx = {5} with iSceneNum = 3 gives 0.
            if(iSceneIdx.Length <= 0)
                iSceneList = 0;
            else
                iSceneList = iSceneIdx[0];

            if (iSceneList < 0 || iSceneList > iSceneNum)
            {
                iSceneList = 0;
            }
        }

        InitScene(iSceneList);

        // Fireflies are enabled only for scene 0.
        if (iSceneList == 0)
        {
            PublicHolder.Instance.GlobalData.isFireFly = true;
        }
        else
            PublicHolder.Instance.GlobalData.isFireFly = false;

        Shader.SetGlobalFloat("_NotColor_Radius", 0);

        //玩家出现
        NinjaAnim.GetComponent<Animation>().Stop();
        // Kinematic with no gravity, so physics does not move the player while it is placed at the
        // start.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().isKinematic = true;

        //主镜头初始化
        Camera.main.transform.position = new Vector3(0f, 0f, Camera.main.transform.position.z);
        flmoveFactor = 2.0f;
        csCamera.offsetX = 400.0f;

        //和背景
        theBG.transform.position = new Vector3(0f, 0f, 0f);
        // The player becomes a sibling of the camera at world (-150, 200, 0) with no rotation.
        // prePosX is seeded with that x.
        myTrans.parent = Camera.main.transform.parent;
        myTrans.position = new Vector3(-150f, 200f, 0f);
        myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
        prePosX = myTrans.position.x;

        //合格线出现！
        Invoke("ActiveGameUI", 0.3f);

        for (int i = 0; i < TrLines.Length; i++)
        {
            TrLines[i].gameObject.SetActive(true);
            TrLines[i].GetComponent<CSLineMove>().ActiveAllLines();
        }
        //初始化追捕线
        if (!TrLineChasePoint.gameObject.activeInHierarchy)
            TrLineChasePoint.gameObject.SetActive(true);
        TrLineChasePoint.position = TrLineNotSeen.position;
        TrLines[0].transform.position = new Vector3(-540f, TrLines[0].transform.position.y, TrLines[0].transform.position.z);
        TrLines[1].transform.position = new Vector3(-60f, TrLines[1].transform.position.y, TrLines[1].transform.position.z);
        TrLinesContainer.position = new Vector3(TrLinesContainer.position.x, 0, TrLinesContainer.position.z);


        //初始化是否可以使用超人续关
        CheckUnlockNinjaNum();

        //刷新技能的数量
        ResetSkillAmount();

        // Tutorial runs skip the pre-game items, so no treasures are spent there.
        if (PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial)
        {
            TriggerOpenItems();
        }

        // iLastRank keeps the rank at the start of the run, and every daily counter is zeroed.
        iLastRank = PublicHolder.Instance.GlobalData.iCurRank;
        for (int i = 0; i < PublicHolder.Instance.GlobalData.SingleDailyAmout.Length; i++)
        {
            PublicHolder.Instance.GlobalData.SingleDailyAmout[i] = 0;
        }
        //对战模式中的合作模式
        isNetFriend = false;
        //确定续关的索引
        iContinueIndex = -1;

        ResetEnemyAmount();
        iChangeBGCount = 0;
        isBestScore = false;
        isMoneyContinueNinja = false;
        isClickMoneyContinue = false;
    }

    /// <summary>
    /// Zeroes every score, coin, timing and action counter for a new run; it is called at the start
    /// of InitialGameData.
    /// </summary>
    void InitScoreAndCoin()
    {
        //分数相关的变量的初始化
        Score_Before = 0f;
        Score_Base = 0f;
        Score_LevelAdd = 0f;
        Score_Character = 0f;
        Score_Weapon = 0f;
        Score_Other = 0f;
        CoinNum = 0f;
        CoinTotal = 0f;
        Add_Level = 0;
        Add_Character = 0;
        Add_Weapon = 0;
        Add_Other = 0;
        Add_Coin = 0;

        gameTime = 0f;
        PauseCount = 0;
        PauseTime = 0f;
        KillEnemy = 0;
        KillEnemyScore = 0;
        Obstacle = 0;
        ObstacleScore = 0;
        CoinScore = 0;
        CoinCount = 0;
        CoinTotalNum = 0;

        TotalFlyTime = 0f;
        TotalJumpCount = 0;
        TotalRollDownCount = 0;

        jumpCount = 0;
        consumablesCollected = 0;
        flHaveAutoCoinTime = 0f;

        flDistance = 0;

        jumpCount = 0;
        flUnattackTime = 0f;
        flHaveBoostTime = 0f;
        flHaveAutoCoinTime = 0f;

        fSpecialKillRate = 0f;

        iDeathKind = 0;
        iInjuredNum = 0;
        iClearScreenNum = 0;
    }

    /// <summary>
    /// Runs 0.3 seconds after InitialGameData.
    /// </summary>
    void ActiveGameUI()
    {
        flDistance = 0.0f;

        scoreText.text = "";

        ShowSkillLogoAndScore(true);
        NinjaDataInGame();

        // On the very first play the pause button stays hidden.
        if(isFirstPlayGame)
        {
            csBtnManager.pauseButton.SetActive(false);
        }
        else
        {
            csBtnManager.pauseButton.SetActive(true);
        }

        // In operation mode 0 the movement buttons are shown and a 10-second fade is scheduled.
        // CancelInvoke first keeps repeated calls from stacking several pending fades.
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            ShowMovtionBtns();
            CancelInvoke("ActiveMovtionBtns");
            Invoke("ActiveMovtionBtns", 10.0f);
        }
        else
        {
            HideMovtionBtns();
        }

        // Runs after NinjaDataInGame, so a non-zero weapon index replaces the sword logo set
        // there.
        CheckWeponAndSkill();
        if (theBroadCast != null)
            theBroadCast.SetActive(false);
    }

    //调出按钮的闪烁
    void ShowMovtionBtns()
    {
        // Defaults to enlarging the buttons. Only an active tutorial lesson whose name lacks the
        // literal substring hides them. The two calls after the branch set both images active in
        // every case, so the hide path leaves them visible with tweens stopped and scale
        // unchanged.
        bool _isTutorialExam = true;
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
        {
            if (PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
            {
                if (!SelectedTP.Name.Contains("考试"))
                    _isTutorialExam = false;
            }
        }

        if (_isTutorialExam)
            EnlargeMovtionBtns();
        else
            HideMovtionBtns();

        pressLeftImage.gameObject.SetActive(true);
        pressRightImage.gameObject.SetActive(true);
    }

    //放大
    public void EnlargeMovtionBtns()
    {
        pressLeftImage.gameObject.SetActive(true);
        pressRightImage.gameObject.SetActive(true);

        pressLeftImage.transform.localScale = Vector3.one;
        pressRightImage.transform.localScale = Vector3.one;
    }

    //隐藏
    public void HideMovtionBtns()
    {
        // Tweens are stopped before deactivating so none keeps running on the hidden images.
        iTween.Stop(pressLeftImage.gameObject);
        iTween.Stop(pressRightImage.gameObject);

        pressLeftImage.gameObject.SetActive(false);
        pressRightImage.gameObject.SetActive(false);
    }

    //激活
    void ActiveMovtionBtns()
    {
        // Stops any running tween, then fades both buttons to alpha 0.5 over 10 seconds. The fade
        // happens outside Tutorial, or in a title exam.
        iTween.Stop(pressLeftImage.gameObject);
        iTween.Stop(pressRightImage.gameObject);

        //正常游戏状态下，可以或者非新手，都可以激活
        if (PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial || PublicHolder.Instance.GlobalData.isTitleExam)
        {
            iTween.ColorTo(pressLeftImage.gameObject, iTween.Hash("a", 0.5f, "time", 10f));
            iTween.ColorTo(pressRightImage.gameObject, iTween.Hash("a", 0.5f, "time", 10f));
        }
    }

    /// <summary>
    /// Press feedback in operation mode 0: shrinks the left button to 0.7 in 0.1 seconds and
    /// restores the right one. Because ignoretimescale is set, this works even when time scale is
    /// 0. The earlier ScaleTo is stopped first so two tweens do not fight.
    /// </summary>
    void ActiveLeftBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(pressLeftImage.gameObject, "ScaleTo");
            iTween.ScaleTo(pressLeftImage.gameObject, iTween.Hash("scale", Vector3.one * 0.7f, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));

            DeactiveRightBtn();
        }
    }

    void DeactiveLeftBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(pressLeftImage.gameObject, "ScaleTo");
            iTween.ScaleTo(pressLeftImage.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
        }
    }

    void ActiveRightBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(pressRightImage.gameObject, "ScaleTo");
            iTween.ScaleTo(pressRightImage.gameObject, iTween.Hash("scale", Vector3.one * 0.7f, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));

            DeactiveLeftBtn();
        }
    }

    void DeactiveRightBtn()
    {
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            iTween.Stop(pressRightImage.gameObject, "ScaleTo");
            iTween.ScaleTo(pressRightImage.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.1f, "ignoretimescale", true, "easetype", iTween.EaseType.spring));
        }
    }

    /// <summary>
    /// Refreshes energy, chase level, logo, base skill and character status for the current ninja.
    /// The logo sprite ID is the sword enum value plus one as a string; for example, value 0 looks
    /// up "1".
    /// </summary>
    void NinjaDataInGame()
    {
        CheckEnergyLv();

        //在游戏中的宠物
        CheckChaseLv(false);
        //设置属性面板的图片
        skillLogoImage.sprite = skillLogoLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName + 1).ToString());
        skillLogoFilterImage.sprite = skillLogoLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.ninjaInUse.SwordName + 1).ToString());

        CheckSkillBaseData();

        //计算角色属性
        ShowCharacterStatus();


        //如果是铁家行者，那个就涨一级技能
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.TieJia && PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.SecondSkill)
        {
            // TieJia at SecondSkill tier or above gets an extra skill upgrade of 30% of
            // intBaseSkill, which CheckSkillBaseData has just set. For example, 10 gives 3.0.
            skillUpgrade.UpgradeSkill(PublicHolder.Instance.GlobalData.intBaseSkill * 0.3f);
        }
    }

    /// <summary>
    /// Index 1, 2 and 3 play FireBall, ThunderBall or WaterBall and set the matching logo. An index
    /// of 0 or any other value leaves the current logo as it is.
    /// </summary>
    public void CheckWeponAndSkill()
    {
        if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
        {
            switch (PublicHolder.Instance.GlobalData.iWeaponIndex)
            {
                case 1:
                    PSWeapon.DoAnim((int)OldindexOfWeapon.FireBall);
                    skillLogoImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.FireBall + 1).ToString());
                    skillLogoFilterImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.FireBall + 1).ToString());
                    break;
                case 2:
                    PSWeapon.DoAnim((int)OldindexOfWeapon.ThunderBall);
                    skillLogoImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.ThunderBall + 1).ToString());
                    skillLogoFilterImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.ThunderBall + 1).ToString());
                    break;
                case 3:
                    PSWeapon.DoAnim((int)OldindexOfWeapon.WaterBall);
                    skillLogoImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.WaterBall + 1).ToString());
                    skillLogoFilterImage.sprite = skillLogoLibrary.GetSpriteByID(((int)OldindexOfWeapon.WaterBall + 1).ToString());
                    break;
            }
        }
    }
    #endregion




    /// <summary>
    /// Fills listOfContinueNinja with indexes into ListAllFriend of friends usable for continues,
    /// not counting the player. It also fills listOfOurCharacter with every unlocked ninja kind
    /// except the one in use.
    /// </summary>
    void CheckUnlockNinjaNum()
    {
        //在线情况下从服务器读取数据，拿到跑来的伴随着续关的忍者 ，离线情况下读取出离线的数据未处理
        iContinueNum = 0;
        listOfContinueNinja.Clear();
        listOfOurCharacter.Clear();

        //遍历好友的  是全部的好友数据而非ininewnumberForNetplayer数组数据
        List<int> _listOfFriend = new List<int>();
        for (int i = 0; i < PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend.Count; i++)
        {
            if (PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].isCanBeUseForContinue && PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[i].id != PublicHolder.Instance.GlobalData.myId)
            {
                _listOfFriend.Add(i);
            }
        }

        //比对
        if (_listOfFriend.Count <= PublicHolder.Instance.GlobalData.iContinueNinjaNum)
        {
            //具体情况是这样的，如果有4个好友，然后有5个续关位置，那么因为第一个位置是好友列表
            //然后下面的续关位置中有随机数产生带不过来的可能，所以我们按照情况讨论，我们服务器只发4个了好友，那么我是用剩下的1个继续往数据库要好友数据
            for (int i = 0; i < _listOfFriend.Count; i++)
            {
                listOfContinueNinja.Add(_listOfFriend[i]);
            }
            if (PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count < PublicHolder.Instance.GlobalData.iContinueNinjaNum - _listOfFriend.Count)
                PublicHolder.Instance.GlobalData.GetContinueNinjaFromServer();
        }
        else
        {
            while (listOfContinueNinja.Count < PublicHolder.Instance.GlobalData.iContinueNinjaNum)
            {
                int _radomNum = Random.Range(0, _listOfFriend.Count);
                listOfContinueNinja.Add(_listOfFriend[_radomNum]);
                _listOfFriend.RemoveAt(_radomNum);
            }
        }

        // Starts a 64×64 icon fetch only for chosen friends found in InGameFriends by SnID whose
        // icon is not yet loaded.
        if(PublishChannelHandler.Singleton.InGameFriends != null)
        {
            for (int i = 0; i < listOfContinueNinja.Count; i++)
            {
                CSGlobalData.FriendProperty _currentFriend = PublicHolder.Instance.GlobalData.AllFriends.ListAllFriend[listOfContinueNinja[i]];
                string _key = _currentFriend.SnID;
                if (PublishChannelHandler.Singleton.InGameFriends != null && PublishChannelHandler.Singleton.InGameFriends.ContainsKey(_key) && PublishChannelHandler.Singleton.InGameFriends[_key].IsGetIcon == false)
                    PublishChannelHandler.Singleton.StartRetriveGuyProfileIcon(PublishChannelHandler.Singleton.InGameFriends[_currentFriend.SnID], 64, 64);
            }
        }

        // ninjaHandler is reused as a cursor, loaded with each kind in turn; after the loop it
        // holds the last kind.
        for (int i = 0; i < PublicHolder.Instance.GlobalData.NinjaKind; i++)
        {
            PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)i);
            if (PublicHolder.Instance.GlobalData.ninjaHandler.IsLocked == false && PublicHolder.Instance.GlobalData.ninjaHandler.NinjaName != PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName)
            {
                listOfOurCharacter.Add(i);
            }
        }
    }

    /// <summary>
    /// Sets intBaseSkill from the weapon and shows the bonus badge. KingTitle or higher shows "x5",
    /// DragTitle or higher shows "x3", and a lower title hides the badge with zero scale.
    /// </summary>
    void CheckSkillBaseData()
    {
        PublicHolder.Instance.GlobalData.intBaseSkill = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeponBaseSkill();
        if (PublicHolder.Instance.GlobalData.Title.Title >= TitleLevelIndex.DragTitle)
        {
            if(PublicHolder.Instance.GlobalData.Title.Title >= TitleLevelIndex.KingTitle)
            {
                bonusMultiplierImage.transform.localScale = Vector3.one;
                bonusMultiplierImage.sprite = bonusMultiplierLibrary.GetSpriteByID("x5");
            }
            else
            {
                bonusMultiplierImage.transform.localScale = Vector3.one;
                bonusMultiplierImage.sprite = bonusMultiplierLibrary.GetSpriteByID("x3");
            }
        }
        else
        {
            bonusMultiplierImage.transform.localScale = Vector3.zero;
        }

        //是否显示，看看是否为铂金爱
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.AJMD)
        {
            TrCoinInGame.localPosition = new Vector3(-12f, TrCoinInGame.localPosition.y, TrCoinInGame.localPosition.z);
            PSCoinHint.transform.localScale = Vector3.one;
        }
        else
        {
            TrCoinInGame.localPosition = new Vector3(0f, TrCoinInGame.localPosition.y, TrCoinInGame.localPosition.z);
            PSCoinHint.transform.localScale = Vector3.zero;
        }
    }


    /// <summary>
    /// Clears every movement and rotation flag, hides the float and resets jumpCount, leaving the
    /// ninja with no action in progress.
    /// </summary>
    void CancelNinjaAction()
    {
        isDown = false;
        isFly = false;
        HideFloat();
        isJump = false;
        is0Degree = false;
        is180Degree = false;
        isSkyToOtherSide = false;
        isSkyToNormal = false;
        isRotate = false;

        jumpCount = 0;

    }
}
