/*
 * Handles the ninja's trigger contacts during play and, after a death, decides which revival offer
 * to open. OnTriggerEnter first treats pickups by tag. For most of them it counts the pickup,
 * feeds the endless-mode daily mission, spawns the treasure effect and destroys the item. For tags
 * containing "enemy" it then tries, in order: friend ninja, theZhenYuan, protective states, water
 * blade, roll, then each hazard, which sets isDying and iDeathKind and calls
 * BeforeContinueBtnShow. ContinueBtnShow records that death kind and chooses between
 * CompleteShowContinueBtn and SkipContinueGame from iContinueNum, the character lists and the
 * Title rank.
 */
using System;
using SmoothMoves;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class CSNinja : MonoBehaviour
{
	private void OnTriggerEnter(Collider collider)
	{
		// isTesting forces isUnattackable on every contact, so enemy contacts fall into the
		// absorbing branch below instead of hurting the ninja.
		if (isTesting)
		{
			isUnattackable.Value = true;
		}
		// Outside the Gaming state, every trigger contact is ignored.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			if (collider.CompareTag("tutorialHint"))
			{
				CheckTutorialHint(collider.GetComponent<CSEndObject>().StrTutorialHint);
				// The collider is disabled and the hint object hidden, so a hint is shown at most
				// once per trigger object.
				collider.enabled = false;
				collider.GetComponent<CSEndObject>().TrTutorialHint.gameObject.SetActive(false);
				collider.GetComponent<CSEndObject>().isTutorialHintTrigger = true;
			}

			//collider with skillBall
			if (collider.CompareTag("item_fire") && !isChangingBG)
			{
				consumablesCollected++;
				CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
				if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.SkillBall);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				// Counting, sound and destruction happen before this check, so a ball touched
				// while dying is consumed but grants no effect.
				if (isDying)
				{
					return;
				}
				MeetFireSkillBall();
			}
			else if (collider.CompareTag("item_boost") && !isChangingBG)
			{
				consumablesCollected++;
				if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.SkillBall);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				// Boost is also refused during rush or Baifa god skill; the ball is still used up.
				if (isDying || isOpenRush || isBaifaGodSkill)
				{
					return;
				}
				MeetBoostSkillBall();
			}
			else if (collider.CompareTag("item_thunder") && !isChangingBG)
			{
				consumablesCollected++;
				if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.SkillBall);
				}
				// The sky darkens before the dying and rush check, so it darkens even when the
				// thunder effect itself is refused.
				SkyToBlack();
				BlackFladeOut();
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if (isDying || isOpenRush)
				{
					return;
				}
				MeetThunderSkillBall();
			}
			else if (collider.CompareTag("item_roll"))
			{
				consumablesCollected++;
				Destroy(collider.gameObject);
				var iSkillLevelIndex = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(
					PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex);

				// Only YingZi with a skill level at or above Fire2 gets GenerateScroll(true);
				// every other ninja or level gets false.
				if (iSkillLevelIndex >= NinjaSkillType.Fire2 && PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.YingZi)
				{
					GenerateScroll(true);
				}
				else
				{
					GenerateScroll(false);
				}
				AddGetAmount(DictionarySkillTime.Scroll);
				GenGetTreasureEffect();
			}
			else if (collider.CompareTag("item_water"))
			{
				consumablesCollected++;
				if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.SkillBall);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if (isDying || isOpenRush)
				{
					return;
				}
				MeetWaterSkillBall();
			}
			else if (collider.CompareTag("item_autoCoin"))
			{
				consumablesCollected++;
				if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.SkillBall);
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if (isDying)
				{
					return;
				}
				MeetMagnetSkillBall();
			}
			else if (collider.CompareTag("item_bigCoin"))
			{
				GameObject itemObj = null;
				// Sends 10 coin trails toward coinCollectionTarget, taking pooled ones from
				// CSEnemyInit.qCoinTrail first and instantiating only when the queue is empty. A
				// null entry taken from the queue is skipped and still uses up one of the 10
				// passes.
				for (int i = 0; i < 10; i++)
				{
					if (CSEnemyInit.qCoinTrail.Count > 0)
					{
						itemObj = CSEnemyInit.qCoinTrail.Dequeue();
						if (itemObj == null)
						{
							continue;
						}
						itemObj.SetActive(true);
					}
					else
					{
						itemObj = Instantiate(p_coinTrail, collider.transform.position, Quaternion.identity) as GameObject;
					}
					var test = itemObj.GetComponent<CSCoin_Trail>();
					test.CoinValue = 0;
					test.target = coinCollectionTarget;
					test.ResetCoinTrail();
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if (isDying)
				{
					return;
				}
			}
			else if (collider.CompareTag("item_upgradeTool"))
			{
				CSItem_useful tempTool = collider.GetComponent<CSItem_useful>();
				// Tool tag 0 sets iUpgradeToolTag1 to 1 and passes 0. Any other tag is cast to
				// byte, stored in iUpgradeToolTag2 and passed on.
				switch(tempTool.iToolTag)
				{
				case 0:
					iUpgradeToolTag1 = 1;
					GetTreasureInGame(0);
					break;
				default:
					iUpgradeToolTag2 = (byte)tempTool.iToolTag;
					GetTreasureInGame(iUpgradeToolTag2);
					break;
				}
				GenGetTreasureEffect();
				Destroy(collider.gameObject);
				if (isDying)
				{
					return;
				}
			}

			// This is a separate check after the pickup chain. Tags are matched by substring, so
			// one tag can satisfy several tests, and the order of the branches below decides which
			// one wins.
			if (collider.tag.Contains("enemy"))
			{
				// Hitting a friend ninja is a kill, not damage, and the method returns right after
				// it.
				if (collider.tag.Contains("ninja") && collider.gameObject.activeSelf)
				{
					collider.enabled = false;
					// CustomerExp runs 0.08 s later in scaled time and in turn schedules
					// CustomerTurnToEnergy 0.15 s after that.
					Invoke("CustomerExp", 0.08f);
					CSAudioControl.singleAudio.PlayAu_NinjaKillFriend();
					NinjaAnim.CrossFade("attack3");
					collider.gameObject.SendMessage("DismissOnScreen");
					GameObject tempcoinObj = Instantiate(ObjFriendCoin, collider.transform.position + new Vector3(0, 0, -30), Quaternion.identity) as GameObject;
					tempcoinObj.transform.parent = Camera.main.transform;
					GameObject temp = Instantiate(EnemyToScore, collider.transform.position + new Vector3(-15, 10, 0), Quaternion.identity) as GameObject;
					temp.transform.parent = Camera.main.transform;
					temp.GetComponent<CSEnemyToScore>().iScoreAdd = 10;
					CoinNum += 10;
					// CoinTotal adds the Add_Coin percentage bonus; for example, Add_Coin 20 gives
					// 10 × 1.2 = 12, while CoinNum gets a flat 10.
					CoinTotal += 10 * (1 + Add_Coin * 0.01f);
					if(PublicHolder.Instance.GlobalData.theGameMode == GameMode.Endless)
					{
						PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Friend);
					}
					// The kill banner appears when the day's friend count is a multiple of 5, such
					// as 5 or 10, and it shows that count.
					if (PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)DMType.Friend] % 5 == 0)
					{
						theKillFriendEffect = Instantiate(ObjKillFriend);
						theKillFriendEffect.GetComponent<CSKillFriendAnim>().STKillNum.Text = PublicHolder.Instance.GlobalData.SingleDailyAmout[(int)DMType.Friend].ToString();
					}
					return;
				}
				// While theZhenYuan exists, it takes priority over every other state. Enemies not
				// in AllSmallEnemys get the extra true argument, and each hit calls ZhenYuanExp.
				if (theZhenYuan != null)
				{
					if (collider.gameObject.activeSelf)
					{
						if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
						{
							EnemyTurnToEnergy(collider.transform.position,3);
						}
						else
						{
							EnemyTurnToEnergy(collider.transform.position,3,true);
						}
						collider.gameObject.SendMessage("DestroySelf");
						theZhenYuan.GetComponent<CSBlade_WuMingDao>().ZhenYuanExp();
					}
					return;
				}
				// Any protective state absorbs the enemy. The collider is disabled first, so the
				// enemy cannot trigger again before DestroySelf runs.
				if (theProShield != null || isOnBoosting || isChangingBG || isThundering || isOpenRush || isUnattackable.Value || theDragon != null || theDragon2 != null || theTianLun != null || isBaifaGodSkill)
				{
					if (collider.gameObject.activeSelf)
					{
						collider.enabled = false;
						if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
						{
							EnemyTurnToEnergy(collider.transform.position,3);
						}
						else
						{
							EnemyTurnToEnergy(collider.transform.position,3,true);
						}
						collider.gameObject.SendMessage("DestroySelf");
					}
					return;
				}
				// With the water blade, each absorbed enemy is also reported to the IceRing on
				// TheWaterBlade, if that object exists.
				if (isHaveWaterBlade)
				{
					if (collider.gameObject.activeSelf)
					{
						if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(collider.gameObject))
						{
							EnemyTurnToEnergy(collider.transform.position,3);
						}
						else
						{
							EnemyTurnToEnergy(collider.transform.position,3,true);
						}
						collider.gameObject.SendMessage("DestroySelf");
						if (TheWaterBlade != null)
						{
							TheWaterBlade.GetComponent<IceRing>().ColliderWithEnemy();
						}
					}
					return;
				}
				// The roll absorbs one hit from any enemy except bones, and that mission counter
				// is updated in every game mode. If isHaveFireRoll is also set, it is cleared as
				// well, and ClearScreen(true) runs before the ninja gets NinjaUnattck(2, true).
				if (isHaveRoll && !collider.tag.Contains("bone"))
				{
					PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.UseToiletPaper);
					collider.enabled = false;
					GameObject smoke = Instantiate(ObjSmokeWhite, myTrans.position, Quaternion.identity) as GameObject;
					smoke.transform.parent = myTrans;
					CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
					Instantiate(ObjToiletFall, myTrans.position, Quaternion.identity);
					PSToiletPaper.transform.localScale = Vector3.zero;
					isHaveRoll = false;
					if (isHaveFireRoll)
					{
						isHaveFireRoll = false;
						ClearScreen(true);
						AddGetAmount(DictionarySkillTime.Fire);
						AddSkillAmount(DictionarySkillTime.Fire);
						CheckFire(false);
					}
					NinjaUnattck(2,true);
					AddSkillAmount(DictionarySkillTime.Scroll);
					return;
				}
				// Light enemies cause a hit rather than an instant death. FuncLineChase decides
				// the outcome: the first hit starts the chase, and a hit during an active chase is
				// fatal.
				if (collider.tag.Contains("spider") || collider.tag.Contains("ball") || collider.tag.Contains("bat") || collider.tag.Contains("dart"))
				{
					CSAudioControl.singleAudio.PlayAu_BloodHit();
					NinjaAnim.CrossFade("hitted");
					BloodShow();
					GameObject attack = Instantiate(spiderAttack, myTrans.position, Quaternion.identity) as GameObject;
					attack.transform.parent = myTrans;
					// When already dying, the hit effects still play, but there is no TieJia
					// energy and no chase step.
					if (isDying)
					{
						return;
					}
					// For TieJia, the hit itself produces 30 energy at the ninja's position.
					if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.TieJia) {
						EnemyTurnToEnergy(myTrans.position, 30);
					}
					NinjaUnattck(0.25f);
					FuncLineChase();
					return;
				}
				else if (collider.tag.Contains("bamboo") && !isBambooDie)
				{
					NinjaAnim.GetComponent<Animation>().Stop();
					NinjaAnim.GetComponent<Animation>().Play("die3");
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					BloodShow();
					if (isDying)
					{
						// Already dying from another cause: only the revival prompt is scheduled
						// again.
						BeforeContinueBtnShow(1f);
						return;
					}
					else
					{
						collider.enabled = false;
						isDying = true;
						collider.transform.GetComponent<CSEnemy_flyBamboo>().enabled = false;
						collider.GetComponent<BoxCollider>().enabled = false;
						collider.transform.parent = myTrans;
						collider.transform.localPosition = new Vector3(50, -16, 20);
						TrBambooInsideNinja = collider.transform;
						myTrans.parent = Camera.main.transform;
						flmoveFactor = 0;
						flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
						csCamera.enabled = false;
						myTrans.localPosition = new Vector3(PublicHolder.Instance.GlobalData.iLeftLimit + 14,
							myTrans.localPosition.y, myTrans.localPosition.z);
						CancelNinjaAction();
						isBambooDie = true;
						PlayNinjaHeadAnim(2, 0.5f);
						BeforeContinueBtnShow(1f);
						iDeathKind = 1;
						return;
					}
				}
				else if (collider.tag.Contains("saw"))
				{
					isDying = true;
					NinjaAnim.GetComponent<Animation>().Stop();
					NinjaAnim.GetComponent<Animation>().Play("die2");
					isDisableNinjaAction = true;
					CancelNinjaAction();
					gameObject.GetComponent<Rigidbody>().isKinematic = false;
					gameObject.GetComponent<Rigidbody>().useGravity = true;
					PlayNinjaHeadAnim(2, 0.5f);
					BeforeContinueBtnShow(1f);
				}
				else if (collider.tag.Contains("bomb") || collider.tag.Contains("Fireart") || collider.tag.Contains("firepider"))
				{
					// An explosive that hits while the ninja is already dying only reschedules the
					// prompt. The explosive is destroyed only on the first, fatal contact, which
					// records death kind 2.
					if (isDying)
					{
						BeforeContinueBtnShow(1f);
						return;
					}
					else
					{
						isDying = true;
						NinjaAnim.GetComponent<Animation>().Stop();
						NinjaAnim.GetComponent<Animation>().Play("die2");
						isDisableNinjaAction = true;
						CancelNinjaAction();
						gameObject.GetComponent<Rigidbody>().isKinematic = false;
						gameObject.GetComponent<Rigidbody>().useGravity = true;
						Destroy(collider.gameObject);
						GameObject bombSmoke = Instantiate(ObjBombSmoke, myTrans.position, Quaternion.identity) as GameObject;
						bombSmoke.transform.parent = Camera.main.transform;
						PlayNinjaHeadAnim(2, 0.5f);
						BeforeContinueBtnShow(1f);
						CSAudioControl.singleAudio.PlayAu_BombExp();
						iDeathKind = 2;
						return;
					}
				}
				else if (collider.tag.Contains("bone"))
				{
					// Bones only start falling and never harm the ninja.
					collider.transform.GetComponent<CSEnemy_RoadBone>().isFalling = true;
					CSAudioControl.singleAudio.PlayAu_MeetBone();
				}
				else if (collider.tag.Contains("blade"))
				{
					// During the first game, blades do nothing.
					if (isFirstPlayGame)
					{
						return;
					}
					CSEnemy_Blade tempBlade = collider.transform.GetComponent<CSEnemy_Blade>();
					tempBlade.theBlade.GetComponent<PackedSprite>().DoAnim(1);
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					if (isDying)
					{
						BeforeContinueBtnShow(1f);
						return;
					}
					else
					{
						collider.enabled = false;
						isDisableNinjaAction = true;
						CancelNinjaAction();
						flmoveFactor = 0;
						isBladeDie = true;
						PlayNinjaHeadAnim(2, 0.5f);
						// How the ninja dies depends on its height. Below y -32 it drops under
						// gravity. At exactly -32 it plays die1. Above -32 it is pinned to the
						// blade at an offset for Height 1 to 3; other heights keep the current
						// local position.
						if (myTrans.position.y < -32)
						{
							if (!isDying)
							{
								BeforeContinueBtnShow(1f);
							}
							NinjaAnim.GetComponent<Animation>().Play("hitted");
							gameObject.GetComponent<Rigidbody>().isKinematic = false;
							gameObject.GetComponent<Rigidbody>().useGravity = true;
						}
						else if (myTrans.position.y == -32)
						{
							NinjaAnim.GetComponent<Animation>().Play("die1");
							if (!isDying)
							{
								BeforeContinueBtnShow(1f);
							}
						}
						else
						{
							myTrans.parent = collider.transform;
							switch (tempBlade.Height)
							{
							case 1:
								myTrans.localPosition = new Vector3(-4, 70, 0);
								break;
							case 2:
								myTrans.localPosition = new Vector3(0, 40, 0);
								break;
							case 3:
								myTrans.localPosition = new Vector3(-2, 20, 0);
								break;
							}
							// Time slows to 0.1, and the prompt delay passed here drops to 0.1 to
							// match.
							Time.timeScale = 0.1f;
							if (!isDying)
							{
								BeforeContinueBtnShow(0.1f);
							}
							NinjaAnim.GetComponent<Animation>().Play("die4");
							// A speed of 20 under timeScale 0.1 plays die4 at an effective 20 ×
							// 0.1 = 2 times normal speed.
							NinjaAnim["die4"].speed = 20;
						}
						isDying = true;
						iDeathKind = 3;
					}
				}
				else if (collider.tag.Contains("grandBam"))
				{
					// grandBam mirrors the blade branch but records death kind 4. It returns
					// silently when the ninja is already dying, instead of rescheduling the
					// prompt.
					if (isFirstPlayGame)
					{
						return;
					}
					CSAudioControl.singleAudio.PlayAu_BloodStab();
					CSBamboo tempBamboo = collider.transform.GetComponent<CSBamboo>();
					if (collider.gameObject.activeSelf)
					{
						collider.gameObject.SendMessage("PlayBloodAnim");
					}
					if (isDying)
					{
						return;
					}
					else
					{
						collider.enabled = false;
						isDisableNinjaAction = true;
						CancelNinjaAction();
						flmoveFactor = 0;
						isBladeDie = true;
						PlayNinjaHeadAnim(2, 0.5f);
						if (myTrans.position.y < -32)
						{
							if (!isDying)
							{
								BeforeContinueBtnShow(1f);
							}
							NinjaAnim.GetComponent<Animation>().Play("hitted");
							gameObject.GetComponent<Rigidbody>().isKinematic = false;
							gameObject.GetComponent<Rigidbody>().useGravity = true;
						}
						else if (myTrans.position.y == -32)
						{
							NinjaAnim.GetComponent<Animation>().Play("die1");
							if (!isDying)
							{
								BeforeContinueBtnShow(1f);
							}
						}
						else
						{
							Time.timeScale = 0.1f;
							myTrans.parent = collider.transform;
							// The pin height follows the bamboo: Height 5 gives a local y of 5 × 6
							// − 48 = −18.
							myTrans.localPosition = new Vector3(4.74f, tempBamboo.Height * 6 - 48, 0);
							if (!isDying)
							{
								BeforeContinueBtnShow(0.1f);
							}
							NinjaAnim.GetComponent<Animation>().Play("die4");
							NinjaAnim["die4"].speed = 20;
						}
						isDying = true;
						iDeathKind = 4;
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawns the attack effect as a child of TrFriendNinja at local (0, 0, −30), replacing the
	/// world position it was created at, then schedules the energy conversion at the friend's
	/// position.
	/// </summary>
	private void CustomerExp() {

		CSAudioControl.singleAudio.PlayAu_BloodStab();
		GameObject DragonAttack = Instantiate(customerAttack, myTrans.position, Quaternion.identity) as GameObject;
		DragonAttack.transform.parent = TrFriendNinja.transform;
		DragonAttack.transform.localPosition = new Vector3(0, 0, -30);
		Invoke("CustomerTurnToEnergy", 0.15f);
	}

	private void CustomerTurnToEnergy()
	{
		EnemyTurnToEnergy(TrFriendNinja.transform.position,5);
	}

	private void BloodShow()
	{
		GameObject tempObj = Instantiate(ObjBlood, myTrans.position + new Vector3(-50, 0, 0), Quaternion.identity) as GameObject;
		tempObj.transform.parent = Camera.main.transform;
	}

	private void HidePressHint()
	{
		TrPressSkillHint.gameObject.SetActive(false);
	}

	/// <summary>
	/// On the first hit, this starts the line chase, shows the skill hint for 6 seconds if a skill
	/// is ready and the hint is hidden, and counts the injury. A second hit while isLineChasing is
	/// true kills the ninja with death kind 5, dropping it under gravity.
	/// </summary>
	private void FuncLineChase()
	{
		if (!PublicHolder.Instance.GlobalData.isLineChasing)
		{
			if (PublicHolder.Instance.GlobalData.isSkillReady)
			{
				if (!TrPressSkillHint.gameObject.activeInHierarchy)
				{
					TrPressSkillHint.gameObject.SetActive(true);
					// HidePressHint is scheduled only when the hint was just shown, so an already
					// visible hint keeps its existing timer.
					Invoke("HidePressHint", 6);
				}
			}
			CheckChaseLv(false);
			PublicHolder.Instance.GlobalData.isLineChasing = true;
			isLineStateChasing = true;
			isNinjaRetreat = true;
			isNinjaGoForward = false;
			isLineReachNinjaFoot = false;
			isLineToNotSeenPos = false;
			iInjuredNum++;
		}
		else
		{
			isDying = true;
			gameObject.GetComponent<Rigidbody>().isKinematic = false;
			gameObject.GetComponent<Rigidbody>().useGravity = true;
			isLineReachNinjaFoot = false;
			isLineToNotSeenPos = false;
			isLineStateChasing = false;
			isDown = false;
			isFly = false;
			isJump = false;
			PlayNinjaHeadAnim(2, 0.5f);
			isLineFallOver = true;
			HideFloat();
			iDeathKind = 5;
		}
	}

	/// <summary>
	/// Keeps x and z and moves the ninja to y 200, flagging isLineToNotSeenPos.
	/// </summary>
	private void NinjaDisappear()
	{
		isLineToNotSeenPos = true;
		myTrans.position = new Vector3(myTrans.position.x, 200, myTrans.position.z);
	}

	/// <summary>
	/// Revival slots are numbered by iContinueNum. Slot 0 is a friend revival, slots 1 to 3 revive
	/// an own character depending on rank, and a paid revival can follow.
	/// </summary>
	private void ContinueBtnShow()
	{
		// DeathKind needs at least iContinueNum + 1 entries. iDeathKind is reset so the next death
		// starts from 0.
		DeathKind[iContinueNum] = iDeathKind;
		iDeathKind = 0;
		CSAudioControl.singleAudio.StopBGMusic(false);
		isSkillTrigger = true;
		Shader.SetGlobalFloat("_NotColor_GreyFactor", 1);
		HidePressHint();
		HideSkillLogoLeft();
		flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
		// Drops any pending scheduled call so the board cannot open twice.
		CancelInvoke("ContinueBtnShow");
		// In the guided tutorial, outside the title exam, there is no revival: the game ends at
		// once and the result is shown.
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !PublicHolder.Instance.GlobalData.isTitleExam
		    && PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial())
		{
			myTrans.parent = Camera.main.transform;
			isContinueForCoin = false;
			isContinuePause = false;
			PublicHolder.Instance.GlobalData.theGameState = GameState.GameOver;
			Time.timeScale = 1;
			csTutorialHint.ShowResult(true);
			return;
		}
		// Other tutorial runs skip the friend slot and start at slot 1.
		if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial)
		{
			if (!PublicHolder.Instance.GlobalData.Tutorial.CheckIfTutorial() || PublicHolder.Instance.GlobalData.isTitleExam) {
				if (iContinueNum == 0) {
					iContinueNum = 1;//新手教程，只能复活一只已有角色
				}
			}
		}
		DisableTrailRender();

		bool tflag = false;
		// Slot 0 is offered only if either friend list has entries; otherwise the count moves on
		// to slot 1 in the same call.
		if (iContinueNum == 0)
		{
			if (listOfContinueNinja.Count > 0 || PublicHolder.Instance.GlobalData.ListOfContinueNinja.Count > 0)
			{
				tflag = true;
			}
			else
			{
				iContinueNum += 1;
			}
		}

		if (tflag) {
			CompleteShowContinueBtn();
		}
		else if (listOfOurCharacter.Count > 0)
		{
			bool iflag = false;
			if (iContinueNum == 1)
			{
				if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 1)
				{
					iflag = true;
				}
			}
			else if (iContinueNum == 2)
			{
				if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 3)
				{
					iflag = true;
				}
			}
			else if (iContinueNum == 3)
			{
				if ((int)PublicHolder.Instance.GlobalData.Title.Title >= 4)
				{
					iflag = true;
				}
			}
			if (iflag)
			{
				CompleteShowContinueBtn();
			}
			else
			{
				// isMoneyContinueNinja allows at most one paid revival per run.
				if (!isMoneyContinueNinja)
				{
					if(isConditionForMoneyContinue())
					{
						CompleteShowContinueBtn(true);
					}
					else
					{
						SkipContinueGame();
					}
				}
				else
				{
					SkipContinueGame();
				}
			}
		}
		else
		{
			if (!isMoneyContinueNinja)
			{
				// Any Title of 3 or 4 is also at least 1, so this test comes down to Title >= 1
				// and iContinueNum > 1.
				if (((int)PublicHolder.Instance.GlobalData.Title.Title >= 4 && iContinueNum > 3) ||
				    ((int)PublicHolder.Instance.GlobalData.Title.Title >= 3 && iContinueNum > 2) ||
				    ((int)PublicHolder.Instance.GlobalData.Title.Title >= 1 && iContinueNum > 1))
				{
					if(isConditionForMoneyContinue())
					{
						CompleteShowContinueBtn(true);
					}
					else
					{
						SkipContinueGame();
					}
				}
				else
				{
					SkipContinueGame();
				}
			}
			else
			{
				SkipContinueGame();
			}
		}

		// Baifa attack objects are cleared whichever branch was taken.
		if (TheBaiFaAttack != null)
		{
			TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
		}
	}

	private bool isConditionForMoneyContinue()
	{
		return (int)PublicHolder.Instance.GlobalData.Title.Title >= 1;
	}

	/// <summary>
	/// Freezes time with timeScale 0, builds the revival menu under revivalRootParent, and
	/// stretches it to fill the parent. The dimming tween must ignore time scale, or it would never
	/// advance while time is frozen.
	/// </summary>
	private void CompleteShowContinueBtn(bool isMoneyContinue = false)
	{
		AndroidBackButtonHandler.enableBackButton = false;
		CancelNinjaAction();
		DisableNinjaSkill();
		TrailRender.localPosition = new Vector3(0, 0, 2);
		Time.timeScale = 0;
		theContinueBoard = Instantiate(revivalMenuPrefab);
		theContinueBoard.transform.SetParent(revivalRootParent);
		theContinueBoard.transform.localScale = Vector3.one;
		var rect = theContinueBoard.GetComponent<RectTransform>();
		rect.anchoredPosition = Vector3.zero;
		rect.offsetMin = Vector2.zero;
		rect.offsetMax = Vector2.zero;
		CSContinueNinjaLogic myTest = theContinueBoard.GetComponent<CSContinueNinjaLogic>();
		theBlack.active = true;
		if (!isMoneyContinue)
		{
			// Without payment, slot 0 shows the friend list and every later slot shows own
			// characters.
			if (iContinueNum == 0)
			{
				myTest.ShowContinueFriend();
			}
			else
			{
				myTest.ShowOurCharacter();
			}
		}
		else
		{
			isMoneyContinueNinja = true;
			// A paid revival switches back to iPreContinueNinja and sets isMoneyContinueNinja so
			// it cannot be offered again.
			PublicHolder.Instance.GlobalData.ninjaInUse.HandleNinja((NinjaName)iPreContinueNinja);
			myTest.ShowLastContinueCharacter();
		}
		iTween.ColorTo(theBlack, iTween.Hash("a", 0.6f, "time", 0.1f, "ignoretimescale", true));
		isContinuePause = true;
		isContinueForCoin = false;
	}

	public byte GetContinuePrice()
	{
		// The index is iContinueNum − 1, clamped to the array. With three prices, iContinueNum 0
		// or 1 reads index 0 and iContinueNum 5 reads index 2. ninjaPrice must hold at least one
		// entry.
		return ninjaPrice[Mathf.Clamp(iContinueNum - 1, 0, ninjaPrice.Length - 1)];
	}
}
