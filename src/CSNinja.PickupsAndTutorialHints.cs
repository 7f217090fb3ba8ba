/*
 * Turns kills and pickups into score, popups and coin particles, and runs the tutorial hint steps
 * and the on-screen left and right press buttons. EnemyTurnToEnergy picks a score, adds it, spawns
 * a camera-parented popup and sends num coin trails, taken from the CSEnemyInit.qCoinTrail pool
 * when it has any. CheckTutorialHint parses a four-field hint into the iFingerTag, iPauseTag,
 * iPauseTime, iWordTag and focus fields, then drives csTutorialHint. Button visibility always goes
 * through iMovtionHint: callers set it first, then ShowActiveBtns applies it. The skill ball
 * handlers raise the pickup counters before rechecking the matching skill state.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmoothMoves;
//人物控制脚本
public partial class CSNinja : MonoBehaviour
{
	/// <summary>
	/// 杀死敌人以后产出金币粒子
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="num">产出情况</param>
	/// <param name="isEnemy">是否是击败敌人.</param>
	/// <param name="isSiguiFire">是否是霹雳掌技能</param>
	public void EnemyTurnToEnergy(Vector3 pos, int num, bool isEnemy = false, bool isSiguiFire = false)
	{
		// Only num 3 rolls a score; num 5 is fixed at 100 and any other num adds 0.
		int iAddScore = 100;
		int iIfBaifaAddScore = 0;
		if (num == 3)
		{
			// The integer Range excludes its upper bound, so iRandom is 0 to 99; with
			// fSpecialKillRate 0.2 the values 0 to 20 pass, a 21 percent chance.
			int iRandom = UnityEngine.Random.Range(0, 100);
			// The daily mission enemy count is not raised during rush or while the background
			// changes.
			if (!isOpenRush && !isChangingBG)
			{
				PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.Enemy, 1);
			}
			if (iRandom <= fSpecialKillRate * 100)
			{
				//200 300 500
				if (PublicHolder.Instance.GlobalData.Title.Title >= TitleRank.ShenTou)
				{
					// Ranks compare by enum order, and ShenTou is tested first so the highest tier
					// gets 500 before the Disan test.
					iAddScore = 500;
				}
				else if (PublicHolder.Instance.GlobalData.Title.Title >= TitleRank.Disan)
				{
					iAddScore = 300;
				}
				else
				{
					iAddScore = 200;
				}
			}
			else
			{
				iAddScore = 100;
			}

			// Sigui takes precedence and simply doubles; Baifa applies only without it, and the
			// 1.5x cast truncates, e.g. base 300 gives 450 shown.
			if (isSiguiFire)
			{
				iAddScore = 2 * iAddScore;
			}
			else if (CheckIfBaifaInSkill())
			{
				iIfBaifaAddScore = 2 * iAddScore;
				iAddScore = (int)(1.5f * iAddScore);
			}

			if (num == 3)
			{
				// A true isEnemy counts toward KillEnemy and a false one toward Obstacle.
				if (isEnemy)
				{
					KillEnemy++;
					// The tallied score is iAddScore, so under Baifa the 1.5x shown value is
					// recorded here, not the 2x value added.
					KillEnemyScore += iAddScore;
				}
				else
				{
					Obstacle++;
					ObstacleScore += iAddScore;
				}
			}
		}
		else if (num == 5)
			iAddScore = 100;
		else
			iAddScore = 0;

		// In Baifa mode the score added is iIfBaifaAddScore (2x base), while the popup shows
		// iAddScore (1.5x base); e.g. base 200 gives 400 added and 300 shown. When
		// iIfBaifaAddScore stays 0 (num other than 3, or a Sigui kill), iAddScore is added.
		if (!CheckIfBaifaInSkill() || iIfBaifaAddScore == 0)
			AddScoreBase(iAddScore);
		else
			AddScoreBase(iIfBaifaAddScore);

		// The popup sits 15 units left of the hit and, parented to the main camera, moves with the
		// view; it always shows iAddScore.
		GameObject g = (GameObject)GameObject.Instantiate(EnemyToScore, pos + new Vector3(-15, 0, 0), Quaternion.identity);
		g.transform.parent = Camera.main.transform;
		g.GetComponent<CSEnemyToScore>().iScoreAdd = iAddScore;
		if (isSiguiFire)
		{
			g.GetComponent<CSEnemyToScore>().isSiguiFire = true;
		}

		GameObject ObjEthg = null;
		// A null entry taken from the pool is skipped without a replacement, so fewer than num
		// trails can appear.
		for (int i = 0; i < num; i++)
		{
			//從隊列找
			if (CSEnemyInit.qCoinTrail.Count <= 0)
			{
				ObjEthg = (GameObject)GameObject.Instantiate(p_coinTrail, pos, Quaternion.identity);
			}
			else
			{
				ObjEthg = CSEnemyInit.qCoinTrail.Dequeue();
				if (ObjEthg == null)
				{
					continue;
				}
				else
				{
					ObjEthg.transform.position = pos;
					ObjEthg.SetActive(true);
				}
			}
			CSCoin_Trail csCoinScript = ObjEthg.GetComponent<CSCoin_Trail>();
			// CoinValue 0 makes these trails visual only; the target is set before ResetCoinTrail
			// so the reset uses it.
			csCoinScript.CoinValue = 0;
			csCoinScript.target = coinCollectionTarget;
			csCoinScript.ResetCoinTrail();
		}
	}
	/// <summary>
	/// 检测指引显示情况。
	/// </summary>
	/// <param name="_strHint">_str hint.</param>
	public void CheckTutorialHint(string[] _strHint)
	{
		// A short array or a null entry throws and lands in the catch below, leaving the fields
		// already parsed changed.
		try
		{
			if (csTutorialHint == null)
			{
				return;
			}
			iFingerTag = -1;

			string[] strHintsOfTutorial = _strHint;

			//指引类型
			if (!int.TryParse(strHintsOfTutorial[0], out iFingerTag))
			{
				iFingerTag = 0;
			}

			if (!int.TryParse(strHintsOfTutorial[1], out iPauseTag))
			{
				iPauseTag = 0;
			}

			// Field 2 is a plain pause time unless the pause tag is 4, where it is a
			// dollar-separated focus spec: part 1 type, parts 2 and 3 radii, optional part 4 time,
			// default 3. For example "a$1$50$30$5" gives type 1, radii 50 and 30, time 5.
			if (iPauseTag != 4)
			{
				//每句话显示时间
				if (!int.TryParse(strHintsOfTutorial[2], out iPauseTime))
				{
					iPauseTime = 0;
				}

			}
			else
			{
				iPauseTime = 3;
				string[] _strs = strHintsOfTutorial[2].Split('$');
				// With fewer than four parts the focus fields keep their values from the previous
				// hint.
				if (_strs != null && _strs.Length >= 4)
				{
					if (!float.TryParse(_strs[1], out flFocusType))
					{
						flFocusType = 0f;
					}
					if (!float.TryParse(_strs[2], out flFocusRadiusX))
					{
						flFocusRadiusX = 0f;
					}
					if (!float.TryParse(_strs[3], out flFocusRadiusY))
					{
						flFocusRadiusY = 0f;
					}

					if (_strs.Length >= 5)
					{
						if (!int.TryParse(_strs[4], out iPauseTime))
						{
							iPauseTime = 3;
						}
					}
				}
			}

			//词句标志
			if (!int.TryParse(strHintsOfTutorial[3], out iWordTag))
			{
				iWordTag = 0;
			}
			// Only the last two digits are kept, e.g. 1203 becomes 3.
			iWordTag %= 100;

			//是否显示左右按钮控制,,完全屏蔽控制，,导致瞬间死亡

			switch (iFingerTag)
			{
				// Case 0 is the only place that fetches TrTutorialFocus; cases 1 to 3 reuse
				// whatever an earlier case-0 hint stored, and show nothing focused if it is null.
				case 0:
					iMovtionHint = 2;
					ShowActiveBtns();
					if (iPauseTag == 4)
					{
						TrTutorialFocus = csEnemy.GetTutorialFocus();
						if (TrTutorialFocus != null && csTutorialHint != null)
						{
							csTutorialHint.ShowTutorialWordsWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, flFocusRadiusX, flFocusRadiusY, 1f, iPauseTime, iWordTag);
						}
					}
					else
					{
						csTutorialHint.ShowTutorialWords(iPauseTag, iPauseTime, iWordTag);
					}
					break;
				case 1:
					//右点击
					if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
					{
						pressRightImage.transform.localScale = Vector3.one;
					}
					iFingerTag = 1;
					if (iPauseTag == 4)
					{
						if (TrTutorialFocus != null && csTutorialHint != null)
						{
							csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, flFocusRadiusX, flFocusRadiusY, 1f, 1, iWordTag);
						}
					}
					else
					{
						// ShowActiveBtns is not called here, so this value reaches the buttons
						// only when ShowActiveBtns next runs.
						iMovtionHint = 1;
						csTutorialHint.ShowTutorialAnimation(1, iWordTag);
					}
					break;
				case 2:
					//左点击
					if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
					{
						pressLeftImage.transform.localScale = Vector3.one;
					}
					iFingerTag = 2;
					if (iPauseTag == 4)
					{
						if (TrTutorialFocus != null && csTutorialHint != null)
						{
							csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, flFocusRadiusX, flFocusRadiusY, 1f, 2, iWordTag);
						}
					}
					else
					{
						// Value 0 shows only the left press image.
						iMovtionHint = 0;
						csTutorialHint.ShowTutorialAnimation(2, iWordTag);
					}
					break;
				case 3:
					//双击示例
					iFingerTag = 3;
					if (iPauseTag == 4)
					{
						if (TrTutorialFocus != null && csTutorialHint != null)
						{
							csTutorialHint.ShowTutorialAnimationWithFocus(flFocusType, TrTutorialFocus.position.x, TrTutorialFocus.position.y, flFocusRadiusX, flFocusRadiusY, 1f, 3, iWordTag);
						}
					}
					else
					{
						iMovtionHint = 0;
						csTutorialHint.ShowTutorialAnimation(3, iWordTag);
					}
					break;
				case 4:
					//提示上班线
					iMovtionHint = 2;
					ShowActiveBtns();
					// Control stays locked, and after one second the ninja is checked against the
					// flUpYvalue line and flipped if on the wrong side.
					isTutorialNotControl = true;
					isFreeMove = false;
					Invoke("CheckIfNinjaAboveLine", 1);
					break;
				case 5:
					//提示下班线
					iMovtionHint = 2;
					ShowActiveBtns();
					isTutorialNotControl = true;
					isFreeMove = false;
					Invoke("CheckIfNinjaDownLine", 1);
					break;
				case 6:
					//解放操控
					iMovtionHint = 3;
					ShowActiveBtns();
					isTutorialNotControl = false;
					isFreeMove = true;
					break;
				case 7:
					//控制操作失败
					iMovtionHint = 2;
					ShowActiveBtns();
					isTutorialNotControl = true;
					isFreeMove = false;
					break;
				case 8:
					//通过条件（记录金币隐藏）
					iMovtionHint = 3;
					ShowActiveBtns();
					// The coin counters are cleared before the pass condition is shown, so they
					// count from the start of this step.
					CoinNum = 0;
					CoinTotal = 0;
					csTutorialHint.ShowPassCondition(iPauseTime, iPauseTag, iWordTag);
					isTutorialNotControl = false;
					break;
				case 9:
					//显示控制按钮（终极指引）
					iMovtionHint = 2;
					ShowActiveBtns();
					csTutorialHint.ShowResult(false);
					break;
				default:
					break;
			}

		}
		catch (Exception)
		{
			PublicHolder.Instance.GlobalData.Logger(" check tutrorial hint fail ..", false);
		}
	}

	/// <summary>
	/// 继续显示教程，由UnityMessageMnager调用。
	/// </summary>
	void ContinueTutorial()
	{
		// After the tutorial resumes, buttons stay hidden (2) while the tutorial holds control,
		// otherwise both show (3).
		if ((csTutorialHint == null))
		{
			return;
		}
		csTutorialHint.ContinueTutorial();
		if (isTutorialNotControl)
		{
			iMovtionHint = 2;
			ShowActiveBtns();
		}
		else
		{
			iMovtionHint = 3;
			ShowActiveBtns();
		}
	}

	/// <summary>
	/// 根据指引部分，显示UI界面的按钮供玩家操作
	/// </summary>
	public void ShowActiveBtns()
	{
		// 0 shows left only, 1 right only, 2 neither, and any other value both. iTween.Stop halts
		// a running tween before the scale reset, so a pulse cannot leave an image part-scaled.
		switch (iMovtionHint)
		{
			case 0:
				pressLeftImage.gameObject.SetActive(true);
				iTween.Stop(pressLeftImage.gameObject);
				pressLeftImage.transform.localScale = Vector3.one;
				pressRightImage.gameObject.SetActive(false);
				break;
			case 1:
				pressLeftImage.gameObject.SetActive(false);
				pressRightImage.gameObject.SetActive(true);
				iTween.Stop(pressRightImage.gameObject);
				pressRightImage.transform.localScale = Vector3.one;
				break;
			case 2:
				pressLeftImage.gameObject.SetActive(false);
				pressRightImage.gameObject.SetActive(false);
				break;
			default:
				pressLeftImage.gameObject.SetActive(true);
				pressRightImage.gameObject.SetActive(true);
				iTween.Stop(pressRightImage.gameObject);
				pressRightImage.transform.localScale = Vector3.one;
				iTween.Stop(pressLeftImage.gameObject);
				pressLeftImage.transform.localScale = Vector3.one;
				break;
		}
	}

	/// <summary>
	/// 点击上线下
	/// 判断《英雄》是否超过该上线
	/// </summary>
	void CheckIfNinjaAboveLine()
	{
		// Both checks use flUpYvalue; a y exactly on it counts as above, so here it triggers no
		// jump.
		if (myTrans.localPosition.y < flUpYvalue)
		{
			isRotate = true;
			NinjaAnim.GetComponent<Animation>().Play("jump2");
			is0Degree = true;
		}
	}

	/// <summary>
	/// 点击下线下
	/// 判断《英雄》是否超过该下线
	/// </summary>
	void CheckIfNinjaDownLine()
	{
		// The opposite test: at or above the line flips the ninja down with is180Degree.
		if (myTrans.localPosition.y >= flUpYvalue)
		{
			isRotate = true;
			NinjaAnim.GetComponent<Animation>().Play("jump2");
			is180Degree = true;
		}
	}

	/// <summary>
	/// 获得宝箱以后，前端行为
	/// 特效
	/// </summary>
	void GenGetTreasureEffect()
	{
		PlayNinjaHeadAnim(1, 0.5f);
		CSAudioControl.singleAudio.PlayAu_NinjaGetSkillball();
		// The effect spawns offset (10, 8) from the ninja and follows the camera.
		GameObject g = (GameObject)GameObject.Instantiate(ObjUpToolExp, myTrans.position + new Vector3(10f, 8f, 0), Quaternion.identity);
		g.transform.parent = Camera.main.transform;
	}

	/// <summary>
	/// 获得宝箱以后，前端行为
	/// 操作封装
	/// </summary>
	void GetTreasureInGame(int _idx)
	{
		switch (_idx)
		{
			// Each index sets a sprite by its numeric name and the text at StrWordsInNinja index 8
			// plus _idx; any other index returns before the container is shown.
			case 0:
				//回复体力
				treasureImage.SetSprite(201.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[8];
				break;
			case 1:
				//未来视
				treasureImage.SetSprite(106.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[9];
				break;
			case 2:
				//独立人格
				treasureImage.SetSprite(1001.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[10];
				break;
			case 3:
				//保护蚩尤
				treasureImage.SetSprite(1002.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[11];
				break;
			case 4:
				//技能货币补正
				treasureImage.SetSprite(202.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[12];
				break;
			case 5:
				//技能用时补正
				treasureImage.SetSprite(203.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[13];
				break;
			case 6:
				//技能威力补正
				treasureImage.SetSprite(204.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[14];
				break;
			case 7:
				//技能连杀补正
				treasureImage.SetSprite(205.ToString());
				treasureText.text = PublicHolder.Instance.WordsInNinja.StrWordsInNinja[15];
				break;
			default:
				return;
		}
		treasureContainer.Show(.3f, 0f, true, true);
	}

	/// <summary>
	/// 在继续按钮出现前。
	/// </summary>
	/// <param name="_time">Time.</param>
	void BeforeContinueBtnShow(float _time = 1)
	{
		// CancelInvoke before Invoke makes repeated calls restart the delay instead of queuing
		// several ContinueBtnShow calls.
		AndroidBackButtonHandler.enableBackButton = false;
		CancelInvoke("ContinueBtnShow");
		Invoke("ContinueBtnShow", _time);
	}

	/// <summary>
	/// 碰到加速技能球，作出反应
	/// 确保技能有BUFF在拥有期间升级了，技能符合升级以后状态
	/// </summary>
	void MeetBoostSkillBall()
	{
		// Pickup and use counters rise first. With the god skill and a skill level of at least
		// level 4, Baifa restarts with its full time in place of CheckBoostLevel. A float skill in
		// flight is switched to falling.
		AddGetAmount(DictionarySkillTime.Boost);
		AddSkillAmount(DictionarySkillTime.Boost);
		//判断是否有【白发真神】技能
		if (HasGodSkill() && (int)PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= (int)SkillLevel.SkillLevel4)
		{
			ResetBaifaGodSkill();
			initBaifaGodSkill(BaifaGodSkillTime, false);
		}
		else
		{
			CheckBoostLevel();
		}
		//判断是否是【漂浮】技能，如果是，清楚技能状态，下降
		if (HasFloatSkill() && isFly)
		{
			isFly = false;
			isDown = true;
		}
	}

	/// <summary>
	/// 碰到泪光
	/// </summary>
	void MeetFireSkillBall()
	{
		AddGetAmount(DictionarySkillTime.Fire);
		AddSkillAmount(DictionarySkillTime.Fire);
		CheckFire();
	}

	/// <summary>
	/// 碰到金牛弥天
	/// </summary>
	void MeetThunderSkillBall()
	{
		AddGetAmount(DictionarySkillTime.Thunder);
		AddSkillAmount(DictionarySkillTime.Thunder);
		CheckProtectShieldLv(DictionarySkillTime.Thunder, PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Thunder));
	}

	/// <summary>
	/// 碰到水间
	/// </summary>
	void MeetWaterSkillBall()
	{
		// For XiaoShimei at skill level 4 or more without isFiveYuanJian, the ball counts as
		// ShuiJian and raises only the use counter, not the pickup counter.
		if (!isFiveYuanJian && PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei &&
			(int)PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= (int)SkillLevel.SkillLevel4)
		{
			//小师妹 四级技能就是水间。五元件技能开启以后，不在需要单独判定
			AddSkillAmount(DictionarySkillTime.ShuiJian);
			CheckWaterBlade(false, PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Water));
		}
		else
		{
			AddGetAmount(DictionarySkillTime.Water);
			AddSkillAmount(DictionarySkillTime.Water);
			CheckIceSword();
		}
	}


	void MeetMagnetSkillBall()
	{
		// The flag is set before the level check, and the count is a separate public method so the
		// magnet can be counted elsewhere.
		isGetMagnet = true;
		AddGetMagnetCount();
		CheckAutoCoinLv();
	}

	/// <summary>
	/// 增加技能磁铁拥有次数
	/// </summary>
	public void AddGetMagnetCount()
	{
		AddGetAmount(DictionarySkillTime.Magnet);
		AddSkillAmount(DictionarySkillTime.Magnet);
	}
}
