/*
 * Tears down a run and rebuilds the menu around the CSNinja character, reading and writing shared
 * state held in PublicHolder.Instance.GlobalData. DisableNinjaSkill and SetBoolToFalse clear skill
 * objects and state flags. NinjaAtMenu rebuilds the menu scene and, on first play, starts a pop-up
 * chain. ShowLoadingPopUp and NewLoadingPopUp keep a step index, advance it on every call and
 * recurse past steps that show nothing. Coin pickups feed run totals, score and skill energy. Head
 * sprites are instantiated per ninja index and animated through timed Invoke calls, which name
 * methods by string, so renaming those private methods stops them silently.
 */
using System;
using UnityEngine;

public partial class CSNinja : MonoBehaviour
{
	/// <summary>
	/// Clears every boost flag, then destroys each spawned skill object. The null checks skip
	/// objects that were never spawned or are already gone.
	/// </summary>
	public void DisableNinjaSkill()
	{
		this.isSkillTrigger = false;
		this.isOnBoosting = false;
		this.isWaitBoosting = false;
		this.isToBoostPlace = false;
		this.isBoosting = false;
		this.isBoostWillEnd = false;
		// Destroys the whole GameObject behind ParLine, not just the component.
		if (this.ParLine != null)
		{
			UnityEngine.Object.Destroy(this.ParLine.gameObject);
		}
		this.ObjCameraShadow.SetActive(false);
		// Each shadow entry must carry CSNinjaShadowBehaviour, or GetComponent returns null and
		// the call throws.
		for (int i = 0; i < this.theShadow.Length; i++)
		{
			this.theShadow[i].GetComponent<CSNinjaShadowBehaviour>().ShadowNotFollow();
		}
		if (this.FireBuff != null)
		{
			UnityEngine.Object.Destroy(this.FireBuff);
		}
		// Sets the collider radius back to 5, whatever value a skill left in it.
		this.NinjaColider.radius = 5f;
		if (this.theProShield != null)
		{
			UnityEngine.Object.Destroy(this.theProShield);
		}
		if (this.theZhenYuan != null)
		{
			UnityEngine.Object.Destroy(this.theZhenYuan);
		}
		this.isCoinFollowWarning = false;
		// Auto coin collection is a global flag, so it is cleared here along with the local
		// warning flag.
		PublicHolder.Instance.GlobalData.isAutoGetCoin = false;
		if (this.theCoinFollow != null)
		{
			UnityEngine.Object.Destroy(this.theCoinFollow);
		}
		if (this.theFireRain != null)
		{
			UnityEngine.Object.Destroy(this.theFireRain);
		}
		if (this.theMusicRain != null)
		{
			UnityEngine.Object.Destroy(this.theMusicRain);
		}
		this.isHaveRoll = false;
		this.isHaveFireRoll = false;
		// The toilet paper effect is hidden by scaling it to zero rather than deactivating it.
		this.PSToiletPaper.transform.localScale = Vector3.zero;
		if (this.theDragon != null)
		{
			UnityEngine.Object.Destroy(this.theDragon);
		}
		if (this.theDragon2 != null)
		{
			UnityEngine.Object.Destroy(this.theDragon2);
		}
		if (this.theTianLun != null)
		{
			UnityEngine.Object.Destroy(this.theTianLun);
		}
		if (this.theThuShield != null)
		{
			UnityEngine.Object.Destroy(this.theThuShield);
		}
		if (this.TheBaiFaAttack != null)
		{
			// The BaiFa attack object is not destroyed here; its own DestroyAll removes its parts.
			this.TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
		}
		if (this.theIceSword != null)
		{
			UnityEngine.Object.Destroy(this.theIceSword);
		}
		if (this.theWindBlade != null)
		{
			UnityEngine.Object.Destroy(this.theWindBlade);
		}
		if (this.theCakeBlade != null)
		{
			UnityEngine.Object.Destroy(this.theCakeBlade);
		}
		if (this.TheWaterBlade != null)
		{
			UnityEngine.Object.Destroy(this.TheWaterBlade);
		}
		// ResetBaifaGodSkill runs last, after every skill object has been handled.
		this.ResetBaifaGodSkill();
	}

	/// <summary>
	/// Returns movement, rush, scene-transition, dragon, line, death and continue flags to false so
	/// a new run or the menu starts from a neutral state.
	/// </summary>
	public void SetBoolToFalse()
	{
		this.isDisableNinjaAction = false;
		this.isNinjaShowAfterDie = false;
		isOpenRush = false;
		this.isRushPrepare = false;
		this.isRushForward = false;
		this.isRushBackward = false;
		this.isRushing = false;
		this.isRushEnding = false;
		this.isRushInputCtl = false;
		this.isScreenAction = false;
		this.isJump = false;
		this.isDown = false;
		this.isFly = false;
		this.isToLineDown = false;
		this.is0Degree = false;
		this.isSkyToOtherSide = false;
		this.isSkyToNormal = false;
		this.isBambooDie = false;
		this.isBladeDie = false;
		this.is180Degree = false;
		this.isRotate = false;
		this.isShowNinja = false;
		isChangingBG = false;
		this.isDragonNinjaDown = false;
		this.isDragonToNinja = false;
		this.isDragonBGMoveDown = false;
		this.isDragonNinjaToPos1 = false;
		this.isDragonNinjaToPos2 = false;
		this.isShowOnNewScene = false;
		this.isDragonOut = false;
		this.isSceneJump = false;
		this.isSceneDown = false;
		this.isScenePlace = false;
		this.isDying = false;
		// isUnattackable is a wrapper, so the flag is cleared through its Value property.
		this.isUnattackable.Value = false;
		this.isThundering = false;
		this.isiPhone20 = false;
		this.isLineStateChasing = false;
		this.isLineReachNinjaFoot = false;
		this.isLineToNotSeenPos = false;
		this.isLineFallOver = false;
		this.isContinuePause = false;
		this.isContinueForCoin = false;
		this.isHaoJiaoAnim = false;
		this.isMoneyContinueNinja = false;
		this.isClickMoneyContinue = false;
	}

	private void DisableTheBlack()
	{
		this.theBlack.gameObject.SetActive(false);
	}

	/// <summary>
	/// Credits one coin pickup. In the tutorial it adds a flat 1. During a background change each
	/// coin counts 0.08, otherwise 0.25. CoinTotal also gets the Add_Coin percentage. For example,
	/// coinValue 10 with Add_Coin 20 outside a change gives CoinNum +2.5 and CoinTotal +3.0.
	/// </summary>
	public void CoinSupplySkill(int coinValue)
	{
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
		{
			this.CoinNum += 1f;
			this.CoinTotal += 1f;
			this.csTutorialHint.UpdateCurruntCoin();
		}
		else if (isChangingBG)
		{
			this.CoinNum += (float)coinValue * 0.08f;
			this.CoinTotal += (float)coinValue * 0.08f * (1f + this.Add_Coin * 0.01f);
		}
		else
		{
			this.CoinNum += (float)coinValue * 0.25f;
			this.CoinTotal += (float)coinValue * 0.25f * (1f + this.Add_Coin * 0.01f);
		}
		// Score is coinValue times 30 in every mode, so 10 coins give 300. It is credited before
		// the pause check.
		this.AddScoreBase((float)(coinValue * 30));
		this.CoinScore += coinValue * 30;
		// Returning here skips only skill energy and the hint; coins and score are already added.
		if (PublicHolder.Instance.GlobalData.isPauseCollectSkill)
		{
			return;
		}
		// Base energy is 10, scaled by flEnergyAdd; 0.5 gives 15.
		this.skillUpgrade.UpgradeSkill(10f * (1f + this.flEnergyAdd));
		// Starts the hint animation only if it is not already playing, so rapid pickups do not
		// restart it.
		if (PublicHolder.Instance.GlobalData.isSkillReady && !this.PSHintInHand.GetComponent<Animation>().isPlaying)
		{
			this.PSHintInHand.GetComponent<Animation>().Play();
		}
	}

	public void EnlargeTrailRender()
	{
		// Fixed widths make the trail widen from 18 to 100 along its length.
		this.theSelectedTrailRender.GetComponent<TrailRenderer>().startWidth = 18f;
		this.theSelectedTrailRender.GetComponent<TrailRenderer>().endWidth = 100f;
	}

	/// <summary>
	/// Rebuilds the menu after a run. Order matters: ninjaInUse must be restored before the dragon
	/// index and outlook are derived from it.
	/// </summary>
	public void NinjaAtMenu()
	{
		// The old scene is destroyed before InitGameBG builds the menu background: 13 in Battle
		// mode, 12 otherwise.
		this.DestroyScene();
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
		{
			this.InitGameBG(13, false);
		}
		else
		{
			this.InitGameBG(12, false);
		}
		// Full grey factor is the menu state. ClickShareBtn sets it to 0 and OnCloseShareBtn sets
		// it back to 1.
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 1f);
		CSAudioControl.singleAudio.PlayMenuMusic();
		CSAudioControl.singleAudio.StopBGMusic(true);
		this.NinjaAnim.GetComponent<Animation>().Stop();
		this.NinjaAnim.GetComponent<Animation>().Play("stand");
		// The trail is turned back on 0.1 s later through a string-named Invoke.
		base.Invoke("EnableTrailRender", 0.1f);
		PublicHolder.Instance.GlobalData.isUICameraMove = true;
		// Parenting to the main camera pins the ninja at a fixed spot in view. PlayAtMenuAnim
		// reuses the same local position.
		this.myTrans.parent = Camera.main.transform;
		this.myTrans.transform.localPosition = new Vector3(-95f, 40f, 200f);
		this.myTrans.transform.localEulerAngles = Vector3.zero;
		this.myTrans.localScale = Vector3.one * 0.3f;
		this.UpdateOpenItemView();
		this.UpdateCoinNum();
		this.UpdateJadeNum();
		// Restores the ninja chosen before any continue. The next line turns the DragonName enum
		// into a zero-based index that UpdateMenu1View uses as a sprite ID.
		PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)this.iPreContinueNinja);
		this.iDragonIndex = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;
		if (this.csTutorialHint != null)
		{
			UnityEngine.Object.Destroy(this.csTutorialHint.gameObject);
		}
		this.ChangeNinjaOutLook((int)PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName, true, PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex, false);
		this.ChangeNinjaMaterialToNormal();
		this.PlayNinjaHeadAnim(0, 0.5f);
		// Forces operation mode 1 once, if the tutorial flagged it, and clears the flag.
		if (this.isChangeOperationModeWhenTutorial)
		{
			PublicHolder.Instance.GlobalData.iOperationMode = 1;
			this.isChangeOperationModeWhenTutorial = false;
		}
		// The flag is cleared first so the loading pop-up chain and the tutorial checks start only
		// once.
		if (this.isFirstPlayGame)
		{
			this.isFirstPlayGame = false;
			this.ShowLoadingPopUp();
			PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.BaseSkill);
			PublicHolder.Instance.GlobalData.Tutorial.CheckIfNewTeaching(TutorialKind.BatTeaching);
		}
		if (this.theBroadCast != null)
		{
			this.theBroadCast.SetActive(true);
		}
		this.TrMenuBat.gameObject.SetActive(true);
		this.CheckIfNewDayPopUp();
		// The route check waits 1 s so the menu is in place before any routing happens.
		base.Invoke("CheckMenuRoute", 1f);
	}

	/// <summary>
	/// Forwards to SwrveManager only when a routing destination is stored.
	/// </summary>
	public void CheckMenuRoute()
	{
		if (!string.IsNullOrEmpty(SwrveManager.menuRoutingDestination))
		{
			SwrveManager.HandleMenuRouteRequest();
		}
	}

	/// <summary>
	/// Removing the handler before adding it keeps exactly one subscription when this is called
	/// again. isUpdateMessage is cleared before the server read so the same update is not requested
	/// twice.
	/// </summary>
	public void CheckIfNewDayPopUp()
	{
		if (PublicHolder.Instance.GlobalData.isUpdateMessage)
		{
			PublicHolder.Instance.GlobalData.MsgReadyEvent -= this.NewDayPopUp;
			PublicHolder.Instance.GlobalData.MsgReadyEvent += this.NewDayPopUp;
			PublicHolder.Instance.GlobalData.isUpdateMessage = false;
			PublicHolder.Instance.GlobalData.ReadMessageFromServer(false);
		}
	}

	/// <summary>
	/// Unsubscribes first, so it handles a single message event per request. It returns unless
	/// IsNeedInitAgain is set.
	/// </summary>
	private void NewDayPopUp()
	{
		PublicHolder.Instance.GlobalData.MsgReadyEvent -= this.NewDayPopUp;
		if (!PublicHolder.Instance.GlobalData.IsNeedInitAgain)
		{
			return;
		}
		PublicHolder.Instance.GlobalData.IsNeedInitAgain = false;
		// Buttons are disabled for 2 s while daily counters are reset to fixed starting values.
		this.csBtnManager.DisableBtn(2f);
		PublicHolder.Instance.GlobalData.isFirstChangeCoin1 = true;
		PublicHolder.Instance.GlobalData.isFirstChangeCoin2 = true;
		PublicHolder.Instance.GlobalData.isNeedLoadDailyMissionFromServer = true;
		PublicHolder.Instance.GlobalData.isGetDragonFeedInfo = false;
		PublicHolder.Instance.GlobalData.Tutorial.IsTitleMissionInit = false;
		PublicHolder.Instance.GlobalData.BuyOpenItemIndex = 0;
		// Resetting the index makes the next NewLoadingPopUp chain start again at the daily reward
		// step.
		this.LoadingNewPopUp = 0;
		PublicHolder.Instance.GlobalData.TheMonthlyCard.isGetMonthlyCard = false;
		PublicHolder.Instance.GlobalData.TotalHammerAdd = 30;
		PublicHolder.Instance.GlobalData.GetFeatherNum = 5;
		PublicHolder.Instance.GlobalData.MeatAndMilkNum = 4;
		PublicHolder.Instance.GlobalData.WeaponHammerNum = 4;
		PublicHolder.Instance.GlobalData.PvPCount = 0;
		PublicHolder.Instance.GlobalData.IsNewSystemLoading = true;
		PublicHolder.Instance.GlobalData.UpdateNewSystemLoading();
	}

	/// <summary>
	/// Steps through pop-ups by LoadingNewPopUp: 0 daily reward, 1 rank rewards, 2 rank competition
	/// update, then the Loading activity read. The index rises on every call. When a step shows
	/// nothing, it recurses at once, so with no reward pending one call runs 0, 1, 2 and ends in
	/// the default case. Any later call hits the default again.
	/// </summary>
	public void NewLoadingPopUp()
	{
		bool flag = false;
		switch (this.LoadingNewPopUp)
		{
		case 0:
			if (PublicHolder.Instance.GlobalData.DailyRewardSingleton.HasDailyReward)
			{
				flag = true;
				// The pop-up is stretched to fill the main canvas by zeroing its offsets and
				// anchored position.
				GameObject gameObject = UnityEngine.Object.Instantiate(this.dailyRewardPopup) as GameObject;
				gameObject.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				gameObject.transform.localPosition = new Vector2(0f, 0f);
				gameObject.transform.localScale = Vector3.one;
				RectTransform component = gameObject.GetComponent<RectTransform>();
				component.anchoredPosition = Vector3.zero;
				component.offsetMin = Vector2.zero;
				component.offsetMax = Vector2.zero;
			}
			break;
		case 1:
			if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
			{
				flag = true;
				this.ShowRankRewardBoard(true);
			}
			if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
			{
				flag = true;
				this.ShowRankRewardBoard(false);
			}
			break;
		// This step never sets flag, so the chain always continues past it in the same call.
		case 2:
			this.UpdateRankCompetition();
			break;
		default:
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Loading, 1);
			flag = true;
			break;
		}
		this.LoadingNewPopUp++;
		if (!flag)
		{
			this.NewLoadingPopUp();
		}
	}

	/// <summary>
	/// Same chain pattern on bPopUpIdx: 0 nickname prompt, 1 daily reward, 2 online notice, 3 rank
	/// rewards, 4 friend reward refresh, then message count, rank competition and the Loading
	/// activity read. bPopUpIdx is never reset here, so the chain runs once.
	/// </summary>
	public void ShowLoadingPopUp()
	{
		bool flag = false;
		switch (this.bPopUpIdx)
		{
		case 0:
			if (string.IsNullOrEmpty(PublicHolder.Instance.GlobalData.myNickName))
			{
				flag = true;
				// GameObject.Find returns only active objects, so Container_NameNinja must be
				// active in the scene or the next call throws.
				GameObject gameObject = GameObject.Find("Container_NameNinja");
				gameObject.GetComponent<CSNameNinja>().Show();
			}
			break;
		case 1:
			if (PublicHolder.Instance.GlobalData.DailyRewardSingleton.HasDailyReward)
			{
				flag = true;
				GameObject gameObject2 = UnityEngine.Object.Instantiate(this.dailyRewardPopup) as GameObject;
				gameObject2.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
				gameObject2.transform.localPosition = new Vector2(0f, 0f);
				gameObject2.transform.localScale = Vector3.one;
				RectTransform component = gameObject2.GetComponent<RectTransform>();
				component.anchoredPosition = Vector3.zero;
				component.offsetMin = Vector2.zero;
				component.offsetMax = Vector2.zero;
			}
			break;
		case 2:
			// A notice is shown only when one exists and its address at index 0 is non-empty.
			if (PublicHolder.Instance.GlobalData.NoticeSystem.HasOnlineNotice && !string.IsNullOrEmpty(PublicHolder.Instance.GlobalData.NoticeSystem.GetCurrentOnlineNoticeAddress(0)))
			{
				flag = true;
				UnityEngine.Object.Instantiate(this.ObjOnlineNotice);
			}
			break;
		case 3:
			if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
			{
				flag = true;
				this.ShowRankRewardBoard(true);
			}
			if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
			{
				flag = true;
				this.ShowRankRewardBoard(false);
			}
			break;
		case 4:
			// Step 4 sets no flag, so the chain falls through to the default step.
			this.isSyncTimeGift = true;
			PublicHolder.Instance.GlobalData.RefreshAddFriendReward();
			break;
		default:
			this.UpdateMsgNum();
			this.UpdateRankCompetition();
			flag = true;
			PublicHolder.Instance.GlobalData.CheckIfNeedReadSystemActivity(ActivityType.Loading, 1);
			break;
		}
		this.bPopUpIdx++;
		if (!flag)
		{
			this.ShowLoadingPopUp();
		}
	}

	/// <summary>
	/// Loads ninjaHandler with the ninja in use before reading its levels. The dragon head sprite
	/// is looked up by iDragonIndex as a string. The second panel refreshes only while the pre-game
	/// container is active.
	/// </summary>
	public void UpdateMenu1View()
	{
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
		this.menuNinjaLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaHandler.NinjaLevel.ToString());
		this.menuWeaponLevelText.SetText(PublicHolder.Instance.GlobalData.ninjaHandler.Weapon.curLevel.ToString());
		this.menuNinjaHeadImage.SetSprite(PublicHolder.Instance.GlobalData.ninjaHandler.Suffix);
		PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName);
		this.menuDragonHeadImage.sprite = this.dragonHeadLibrary.GetSpriteByID(this.iDragonIndex.ToString());
		this.UpdateCoinNum();
		this.UpdateJadeNum();
		if (this.csBtnManager.menuPreGameContainer.gameObject.activeInHierarchy)
		{
			this.UpdateMenu2View();
		}
	}

	/// <summary>
	/// Bonus texts depend on iFanTuanIndex: 1 adds 5 to score, 2 adds 10 to score, 3 adds 20 to
	/// crit, any other value adds nothing. For example, level score 8, title 2, weapon 5 and index
	/// 2 show "+25%".
	/// </summary>
	public void UpdateMenu2View()
	{
		int num = 0;
		int num2 = 0;
		if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1)
		{
			num = 5;
		}
		else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2)
		{
			num = 10;
		}
		else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3)
		{
			num2 += 20;
		}
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja(PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName);
		this.preGameNinjaScoreBonusText.text = "+" + (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelScoreAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd() + PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.scoreAdd + num).ToString() + "%";
		// The gold bonus has no iFanTuanIndex term.
		this.preGameNinjaGoldBonusText.text = "+" + (PublicHolder.Instance.GlobalData.ninjaHandler.GetLevelCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd()).ToString() + "%";
		// Crit odds are truncated to an integer before the bonus is added.
		this.preGameNinjaCritBonusText.text = "+" + ((int)PublicHolder.Instance.GlobalData.ninjaHandler.Weapon.critOdds + num2).ToString() + "%";
	}

	public void UpdateCoinNum()
	{
		// Deferred 0.1 s by name; each call schedules its own refresh of the bank coin count.
		base.Invoke("RealUpdateCoinNum", 0.1f);
	}

	private void RealUpdateCoinNum()
	{
		this.coinText.text = PublicHolder.Instance.GlobalData.Bank.Coins.ToString();
	}

	public void UpdateJadeNum()
	{
		base.Invoke("RealUpdateJadeNum", 0.1f);
	}

	private void RealUpdateJadeNum()
	{
		this.jadeText.text = PublicHolder.Instance.GlobalData.Bank.Jades.ToString();
	}

	/// <summary>
	/// Skipped during a background change. Title 9 or above multiplies the bonus by 5, title 4 to 8
	/// by 3, and lower titles leave it as is. So 100 at title 5 becomes 300.
	/// </summary>
	private void CoinBonusReward(uint ibonus)
	{
		if (isChangingBG)
		{
			return;
		}
		if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 9)
		{
			ibonus *= 5u;
		}
		else if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 4)
		{
			ibonus *= 3u;
		}
		this.AddScoreBase(ibonus);
		this.CoinScore += (int)ibonus;
		this.bonusText.SetText("+" + ibonus.ToString());
		// A missing container only logs; the bonus sound still plays.
		if (this.bonusContainer == null)
		{
			PublicHolder.Instance.GlobalData.Logger(" trcoin bonus not suppose to be null", true);
		}
		else
		{
			this.bonusContainer.Show(0.3f, 0f, true, true, 1.5f, null);
		}
		CSAudioControl.singleAudio.PlayAu_Bonus();
	}

	/// <summary>
	/// Picks a run clip per ninja and falls back to "run". Clip speed is 1 plus flmoveRate times
	/// 0.2, so a flmoveRate of 2 gives 1.4.
	/// </summary>
	public void PlayRunAnim()
	{
		switch (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName)
		{
		case NinjaName.AJMD:
			this.NinjaAnim.GetComponent<Animation>().Play("run-ji");
			this.NinjaAnim["run-ji"].speed = 1f + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f;
			return;
		case NinjaName.XiaoShimei:
			this.NinjaAnim.GetComponent<Animation>().Play("run-girl");
			this.NinjaAnim["run-girl"].speed = 1f + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f;
			return;
		case NinjaName.Baifa:
			this.NinjaAnim.GetComponent<Animation>().Play("run-white");
			this.NinjaAnim["run-white"].speed = 1f + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f;
			return;
		case NinjaName.Yuxue:
			this.NinjaAnim.GetComponent<Animation>().Play("run-soul");
			this.NinjaAnim["run-soul"].speed = 1f + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f;
			return;
		}
		this.NinjaAnim.GetComponent<Animation>().Play("run");
		this.NinjaAnim["run"].speed = 1f + PublicHolder.Instance.GlobalData.flmoveRate * 0.2f;
	}

	/// <summary>
	/// Returns the ninja to the menu pose at the same scale and position NinjaAtMenu uses, without
	/// rebuilding the scene.
	/// </summary>
	public void PlayAtMenuAnim()
	{
		this.NinjaAnim.GetComponent<Animation>().Stop();
		this.NinjaAnim.GetComponent<Animation>().Play("stand");
		base.gameObject.transform.localScale = Vector3.one * 0.3f;
		this.myTrans.transform.localPosition = new Vector3(-95f, 40f, 200f);
		this.HideAllFloats();
		this.ClickTimeLimitGift();
		base.Invoke("CheckMenuRoute", 1f);
	}

	private void ShowCharacterStatus()
	{
		this.characterDataContainer.ShowCharacterStatus();
	}

	/// <summary>
	/// Order: skirt, head instance, idle head animation, then the head moved in front.
	/// </summary>
	public void ShowNinjaHead(int _idx, byte _skinIndex)
	{
		this.AddSkirtToNinja((NinjaName)_idx, _skinIndex);
		this.InitCurrentHead(_idx, _skinIndex);
		this.PlayNinjaHeadAnim(0, 0.5f);
		this.ChangeHeadZDeath(true);
	}

	/// <summary>
	/// Skin 1 uses the PSAllHeadUpDress prefabs and any other skin uses PSAllHead. The old head is
	/// destroyed before the range check, so an out-of-range index leaves no new head.
	/// </summary>
	private void InitCurrentHead(int _idx, byte _skinIndex)
	{
		if (this.theCurHead != null)
		{
			UnityEngine.Object.Destroy(this.theCurHead.gameObject);
		}
		byte b = _skinIndex;
		if (b != 1)
		{
			if (_idx >= this.PSAllHead.Length)
			{
				return;
			}
			if (this.PSAllHead[_idx] != null)
			{
				this.theCurHead = (UnityEngine.Object.Instantiate(this.PSAllHead[_idx]) as PackedSprite);
			}
		}
		else
		{
			if (_idx >= this.PSAllHeadUpDress.Length)
			{
				return;
			}
			if (this.PSAllHeadUpDress[_idx] != null)
			{
				this.theCurHead = (UnityEngine.Object.Instantiate(this.PSAllHeadUpDress[_idx]) as PackedSprite);
			}
		}
		if (this.theCurHead != null)
		{
			this.theCurHead.transform.parent = this.TrHeadContainer;
			// Heads 3, 1, 4 and 8 have their own offsets (1 and 8 share one); every other head
			// sits at the container origin.
			if (_idx == 3)
			{
				this.theCurHead.transform.localPosition = new Vector3(-0.5f, 1.5f, 0f);
			}
			else if (_idx == 1)
			{
				this.theCurHead.transform.localPosition = new Vector3(-0.6f, 1.4f, 0f);
			}
			else if (_idx == 4)
			{
				this.theCurHead.transform.localPosition = new Vector3(-0.3f, 1.1f, 0f);
			}
			else if (_idx == 8)
			{
				this.theCurHead.transform.localPosition = new Vector3(-0.6f, 1.4f, 0f);
			}
			else
			{
				this.theCurHead.transform.localPosition = new Vector3(0f, 0f, 0f);
			}
			// Every head is tilted 25 degrees about z.
			this.theCurHead.transform.localEulerAngles = new Vector3(0f, 0f, 25f);
			this.theCurHead.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Front puts the head at z -2 and back at z 2. In operation mode 0 it also swaps the
	/// right-press prompt. The jump prompt appears only while jumpCount is below 2.
	/// </summary>
	private void ChangeHeadZDeath(bool isOnFront = true)
	{
		if (isOnFront)
		{
			if (PublicHolder.Instance.GlobalData.iOperationMode == 0 && this.pressRightImage.gameObject.activeInHierarchy && this.jumpCount < 2)
			{
				this.pressRightImage.sprite = this.movementSpriteLibrary.GetSpriteByID("press-jump");
			}
			if (this.theCurHead != null)
			{
				this.theCurHead.transform.localPosition = new Vector3(this.theCurHead.transform.localPosition.x, this.theCurHead.transform.localPosition.y, -2f);
				return;
			}
		}
		else
		{
			if (PublicHolder.Instance.GlobalData.iOperationMode == 0 && this.pressRightImage.gameObject.activeInHierarchy)
			{
				this.pressRightImage.sprite = this.movementSpriteLibrary.GetSpriteByID("press-up");
			}
			if (this.theCurHead != null)
			{
				this.theCurHead.transform.localPosition = new Vector3(this.theCurHead.transform.localPosition.x, this.theCurHead.transform.localPosition.y, 2f);
			}
		}
	}

	/// <summary>
	/// Dying forces animation 2 and cancels any pending HaoJiao head. Index 1 plays now and returns
	/// to 0 after _time. Index 3 sets isHaoJiaoAnim and plays 3 after 1.7 s, then EnableHaoJiaoAnim
	/// clears the flag 1.3 s later. While the flag is set, other animations are suppressed.
	/// </summary>
	public void PlayNinjaHeadAnim(int _idx, float _time = 0.5f)
	{
		if (this.isDying)
		{
			_idx = 2;
			this.isHaoJiaoAnim = false;
			base.CancelInvoke("PlayHaoJiaoHead");
			if (this.theCurHead != null)
			{
				this.theCurHead.DoAnim(_idx);
			}
			return;
		}
		// Cancelling first means only the newest pending return to idle fires.
		base.CancelInvoke("PlayNormalAnim");
		if (_idx == 1)
		{
			base.Invoke("PlayNormalAnim", _time);
		}
		else if (_idx == 3)
		{
			this.isHaoJiaoAnim = true;
			base.Invoke("PlayHaoJiaoHead", 1.7f);
			return;
		}
		if (!this.isHaoJiaoAnim && this.theCurHead != null)
		{
			this.theCurHead.DoAnim(_idx);
		}
	}

	private void PlayHaoJiaoHead()
	{
		if (this.theCurHead != null)
		{
			this.theCurHead.DoAnim(3);
		}
		base.Invoke("EnableHaoJiaoAnim", 1.3f);
	}

	private void EnableHaoJiaoAnim()
	{
		this.isHaoJiaoAnim = false;
		this.PlayNinjaHeadAnim(0, 0.5f);
	}

	/// <summary>
	/// Does nothing while dying, so the death animation is not replaced by idle.
	/// </summary>
	private void PlayNormalAnim()
	{
		if (this.isDying)
		{
			return;
		}
		this.PlayNinjaHeadAnim(0, 0.5f);
	}

	/// <summary>
	/// Ignored while buttons are blocked. It builds the share panel full-screen and hides the
	/// summary parts; OnCloseShareBtn undoes each of these changes.
	/// </summary>
	public void ClickShareBtn()
	{
		if (CSBtnManager.singleBtnManager.isBtnNotWork)
		{
			return;
		}
		PublicHolder.Instance.GlobalData.theYixinShareType = YixinShareWordType.BestRecord;
		PublicHolder.Instance.GlobalData.ninjaHandler.HandleNinja((NinjaName)this.iPreContinueNinja);
		SocialManager.PhotoShareContext = "end_run";
		GameObject gameObject = UnityEngine.Object.Instantiate(this.sharePicturePrefab) as GameObject;
		gameObject.transform.SetParent(this.sharePictureParent);
		gameObject.transform.localScale = Vector3.one;
		RectTransform component = gameObject.GetComponent<RectTransform>();
		component.anchoredPosition = Vector3.zero;
		component.offsetMin = Vector2.zero;
		component.offsetMax = Vector2.zero;
		// The share logic is handed myTrans as the object to notify when it closes.
		gameObject.GetComponent<CSShareLogic>().onCloseMessageTarget = this.myTrans;
		if (this.csBtnManager.theDailyMission != null)
		{
			this.csBtnManager.theDailyMission.SetActive(false);
		}
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 0f);
		this.summaryLeftRoot.GetComponent<RectTransform>().anchoredPosition = new Vector2(174f, -57f);
		this.summaryDetailsRoot.localScale = Vector3.zero;
		this.summaryShareButton.localScale = Vector3.zero;
		this.summaryNextButton.localScale = Vector3.zero;
		if (this.theContineInfo != null)
		{
			this.theContineInfo.transform.localScale = Vector3.zero;
		}
		if (this.summaryCharacterImage != null)
		{
			this.summaryCharacterImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Restores the summary view. iTween.Stop comes first so the spring scale-in of both buttons
	/// does not overlap an earlier tween.
	/// </summary>
	private void OnCloseShareBtn()
	{
		if (this.csBtnManager.theDailyMission != null)
		{
			this.csBtnManager.theDailyMission.SetActive(true);
		}
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 1f);
		this.summaryLeftRoot.Show(0f, 0f, true, false, 0f, null);
		this.summaryDetailsRoot.localScale = Vector3.one;
		iTween.Stop(this.summaryNextButton.gameObject);
		iTween.Stop(this.summaryShareButton.gameObject);
		iTween.ScaleTo(this.summaryNextButton.gameObject, iTween.Hash(new object[]
		{
			"scale",
			Vector3.one,
			"time",
			0.3f,
			"easetype",
			iTween.EaseType.spring
		}));
		iTween.ScaleTo(this.summaryShareButton.gameObject, iTween.Hash(new object[]
		{
			"scale",
			Vector3.one,
			"time",
			0.3f,
			"easetype",
			iTween.EaseType.spring
		}));
		if (this.theContineInfo != null)
		{
			this.theContineInfo.transform.localScale = Vector3.one;
		}
		if (this.summaryCharacterImage != null)
		{
			this.summaryCharacterImage.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Creates the XP panel only while theLevelUp is null, so repeated calls reuse one instance.
	/// </summary>
	public void InitLevelUp()
	{
		if (this.theLevelUp == null)
		{
			this.theLevelUp = (GameObject)UnityEngine.Object.Instantiate(this.xpGainedPrefab);
			this.theLevelUp.transform.SetParent(CSBtnManager.singleBtnManager.mainCanvas);
			this.theLevelUp.transform.localPosition = new Vector3(0f, 0f, 0f);
			this.theLevelUp.transform.localScale = Vector3.one;
			RectTransform component = this.theLevelUp.GetComponent<RectTransform>();
			component.anchoredPosition = Vector3.zero;
			component.offsetMin = Vector2.zero;
			component.offsetMax = Vector2.zero;
		}
	}

	/// <summary>
	/// A zero delay opens the title window at once; any other value defers it through a
	/// string-named Invoke.
	/// </summary>
	public void InitTitleUp(float _timeDelay = 0f)
	{
		if (_timeDelay != 0f)
		{
			base.Invoke("InitNewTitleWindow", _timeDelay);
			return;
		}
		this.InitNewTitleWindow();
	}
}
