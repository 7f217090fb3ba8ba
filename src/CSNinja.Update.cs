/*
 * Runs the player ninja's whole per-frame behaviour in a side-scrolling runner with an upper line
 * at flUpYvalue and a lower line at flDownYvalue. It caps the frame time, plays the intro drop or
 * dragon arrival while the game is about to start, and during play advances boolean-flag state
 * machines for boosts, the timed flight skill, the dragon rush, the chasing line, scene changes,
 * jumps, falls and line flips. Each phase is a flag that one block sets and a later block reads,
 * on the same frame or the next, so the order of the blocks matters. Speed is shared through
 * flmoveFactor, which moves the transform, and the global flmoveRate, which feeds the distance
 * formula. Camera zoom and offset are eased alongside them. Touch or mouse input only sets flags
 * and counters; the movement blocks at the end turn those flags into motion and snap the ninja
 * back onto a line height.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class CSNinja : MonoBehaviour
{
    /// <summary>
    /// Called by Unity once per frame. Blocks run top to bottom, so a phase flag set by an earlier
    /// block is already acted on by a later block in the same frame.
    /// </summary>
    private void Update()
    {
        // Nothing runs until the shared global data exists. This early return also skips the
        // shader fades and all input handling for that frame.
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }
        
        // Every motion below scales by adjustDeltaTime instead of Time.deltaTime, so a long frame
        // slows things down instead of making them jump. Example: a 0.1 s hitch at flmoveFactor 2
        // moves the ninja 50 * 0.035 * 2 = 3.5 units instead of 10.
        adjustDeltaTime = Mathf.Min(Time.deltaTime, 0.035f);	// 修正因為卡頓以及光線踢踏舞導致的物體離鏡現象
        
        // One-shot request. Both reward board variants are shown in the same frame if both global
        // flags are set, and clearing the request stops them from showing again next frame.
        if (isReadCompetitionReward)
        {
            if (PublicHolder.Instance.GlobalData.isShowRankRewardWithBoard)
            {
                ShowRankRewardBoard(true);
            }
            if (PublicHolder.Instance.GlobalData.isShowRankRewardWithoutBoard)
            {
                ShowRankRewardBoard(false);
            }
            isReadCompetitionReward = false;
        }
        // Intro phase. The inner block runs once, guarded by isGameWillStart. After that the ninja
        // drifts and drops each frame until it lands on the upper line or the dragon reaches its
        // seat.
        if (PublicHolder.Instance.GlobalData.theGameState == GameState.GameWillStart)
        {
            if (!PublicHolder.Instance.GlobalData.isGameWillStart)
            {
                // Only level 0 has setup here; any other level goes straight to the shared lines
                // after the switch.
                switch (PublicHolder.Instance.GlobalData.curLevel)
                {
                    case 0:
                        // flPreMoveRate keeps the normal move rate. Every boost, flight skill and
                        // rush later eases flmoveRate back to this value and uses exact equality
                        // with it to decide that it has ended.
                        flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
                        isShowNinja = true;
                        fDragonFlyDistance = 0;
                        // HandleDragon must run before the score bonus and fly distance are read,
                        // because those two values come from the handler just configured for the
                        // equipped ninja's dragon.
                        PublicHolder.Instance.GlobalData.dragonHandler.HandleDragon(PublicHolder.Instance.GlobalData.ninjaInUse.DragonName);
                        fDragonScoreAdd = PublicHolder.Instance.GlobalData.dragonHandler.DragonScoreAdd(true);
                        fDragonFlyDistance = PublicHolder.Instance.GlobalData.dragonHandler.FlyDistance;
                        // For a dragon rush the starting setup is: the fire trigger, a capped fly
                        // distance, the particle line, the rush phase flags reset so only input
                        // control is on, player actions disabled, the dragon placed, and the
                        // dragon's score bonus added to Add_Other. The scene-down landing later
                        // removes that bonus.
                        if (isOpenRush)
                        {
                            PhenixFireTrigger();
                            // The rush ends once flDistance passes fDragonFlyDistance, so this cap
                            // limits how long the rush can run.
                            if (fDragonFlyDistance > 500)
                            {
                                fDragonFlyDistance = 500;
                            }
                            // The particle line is created only if none exists. The boost,
                            // flight-skill and rush endings destroy it, so each later start needs
                            // a fresh instance.
                            if (ParLine == null)
                            {
                                var tempObject = GameObject.Instantiate(ObjParLine);
                                ParLine = tempObject.GetComponent<ParticleSystem>();
                            }
                            isOpenRush = true;
                            isRushPrepare = false;
                            isRushForward = false;
                            isRushBackward = false;
                            isRushing = false;
                            isRushEnding = false;
                            isRushInputCtl = true;
                            // Player actions stay off through the whole rush intro; the
                            // dragon-seat branch below takes over control.
                            isDisableNinjaAction = true;
                            AdjustDragon();
                            Add_Other += fDragonScoreAdd;
                        }

                        // Sigui at SecondSkill or higher starts the run with the fire skill
                        // already counted and started.
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Sigui)
                        {
                            if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.SecondSkill)		// Second Skill
                            {
                                AddGetAmount(DictionarySkillTime.Fire);
                                AddSkillAmount(DictionarySkillTime.Fire);
                                CheckFire(false, false);
                            }
                        }

                        break;
                }
                // These lines run for every level. Setting isGameWillStart stops the one-time
                // setup from repeating on the following frames.
                isDisableNinjaAction = true;
                PublicHolder.Instance.GlobalData.isGameWillStart = true;
            }
            
            // During the intro the ninja drifts right at 10 * flmoveFactor units per second, a
            // fifth of the 50 used during play.
            myTrans.position += new Vector3(10f * adjustDeltaTime * flmoveFactor, 0, 0);
            // isShowNinja is set in the level 0 setup. While it stays false, the intro only drifts
            // and this block never switches the game to Gaming.
            if (isShowNinja)
            {
                // The camera offset slides toward its on-screen value at 600 per second and is
                // then clamped. The landing check further down needs exact equality, and the clamp
                // makes that reachable.
                if (csCamera.offsetX > flXoffsetOnScreen)
                {
                    csCamera.offsetX -= 600 * adjustDeltaTime;
                }
                else
                {
                    csCamera.offsetX = flXoffsetOnScreen;
                }

                // The ninja drops at a constant 300 units per second along its local up axis until
                // it lands or is held for the dragon.
                myTrans.Translate(Vector3.up * -300f * adjustDeltaTime);
                if (isOpenRush)
                {
                    // During a rush intro the ninja is held at y 80 while the dragon flies toward
                    // v3DragonPos at 2000 units per second.
                    if (myTrans.position.y < 80)
                    {
                        myTrans.position = new Vector3(myTrans.position.x, 80, myTrans.position.z);
                    }
                    // When the dragon is within 50 units of its seat, it snaps there and the rush
                    // begins. The wings speed up, the prepare and forward phases turn on, the
                    // current height is stored as the centre of the bobbing motion, and the game
                    // switches to Gaming.
                    if ((TrDragon.localPosition - v3DragonPos).magnitude > 50)
                    {
                        TrDragon.localPosition += (v3DragonPos - TrDragon.localPosition).normalized * 2000 * adjustDeltaTime;
                    }
                    else
                    {
                        DragonAnim.GetComponent<Animation>()["fly"].speed = 12;
                        isRushPrepare = true;
                        isRushForward = true;
                        NinjaAnim.GetComponent<Animation>().Play("drive");
                        TrDragon.localPosition = v3DragonPos;
                        fRushNinjaPos = (int)myTrans.position.y;
                        isShowNinja = false;
                        PublicHolder.Instance.GlobalData.isGameWillStart = false;
                        PublicHolder.Instance.GlobalData.theGameState = GameState.Gaming;
                        // iFriendIndex starts at the last entry of the character list.
                        // ShowFriendNinja is called half a second later.
                        iFriendIndex = PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1;
                        Invoke("ShowFriendNinja", 0.5f);
                        CSAudioControl.singleAudio.PlayBGMusic();
                    }
                }
                else
                {
                    // Landing is detected 0.5 units below the upper line, and the position is then
                    // snapped to flUpYvalue exactly so the equality tests elsewhere can succeed.
                    if (myTrans.position.y < flUpYvalue - 0.5f)
                    {
                        PlayRunAnim();
                        myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                        SmokeShow(p_smokedown, Quaternion.Euler(0, 0, 0), -40);
                        isDisableNinjaAction = false;

                        // On landing, Baifa at exactly SecondSkill gets a boost through
                        // CheckBoostLevel, while ThirdSkill or higher starts the timed flight
                        // skill. SteveAoki gets the flight skill only from FourthSkill up.
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                        {
                            if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) == NinjaSkillType.SecondSkill)	// Second Skill
                            {
                                AddGetAmount(DictionarySkillTime.Boost);
                                AddSkillAmount(DictionarySkillTime.Boost);
                                CheckBoostLevel(false, 100, false);
                            }
                            else if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.ThirdSkill)	// Third and up Skill
                            {
                                AddGetAmount(DictionarySkillTime.Boost);
                                AddSkillAmount(DictionarySkillTime.Boost);
                                ResetBaifaGodSkill();
                                initBaifaGodSkill(BaifaGodSkillTime, false);
                            }
                        }
                        else if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki)
                        {
                            if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.FourthSkill)		// Fourth and up Skill
                            {
                                AddGetAmount(DictionarySkillTime.Boost);
                                AddSkillAmount(DictionarySkillTime.Boost);
                                ResetBaifaGodSkill();
                                initBaifaGodSkill(BaifaGodSkillTime, false);
                            }
                        }
                    }
                    // The game switches to Gaming only when the camera offset and the height both
                    // equal their targets. The clamps above make both exact once the slide and the
                    // landing are done.
                    if (csCamera.offsetX == flXoffsetOnScreen)
                    {
                        if (myTrans.position.y == flUpYvalue)
                        {
                            isShowNinja = false;
                            PublicHolder.Instance.GlobalData.isGameWillStart = false;
                            PublicHolder.Instance.GlobalData.theGameState = GameState.Gaming;
                            iFriendIndex = PublicHolder.Instance.GlobalData.ListAllCharacter.Count - 1;
                            Invoke("ShowFriendNinja", 0.5f);
                            CSAudioControl.singleAudio.PlayBGMusic();
                        }
                    }
                }
            }
        }

        // Colour reveal. The radius of the colour circle grows by 780 per second. Once it passes
        // 1000 it jumps to 10000 and the grey factor is zeroed, so the whole screen shows colour.
        // Starting from 0 this takes about 1.3 s.
        if (isCircleChangeToColor)
        {
            if (fRadius < 1000f)
            {
                fRadius += adjustDeltaTime * 780f;
            }
            else
            {
                fRadius = 10000f;
                isCircleChangeToColor = false;
                Shader.SetGlobalFloat("_NotColor_GreyFactor", 0);
            }
            // Radius and centre are pushed to global shader properties every frame, so the circle
            // follows TrCirclePos as the world scrolls.
            Shader.SetGlobalFloat("_NotColor_Radius", fRadius);
            Shader.SetGlobalFloat("_NotColor_Center_x", TrCirclePos.position.x);
            Shader.SetGlobalFloat("_NotColor_Center_y", TrCirclePos.position.y);
        }
        // Grey-out is the reverse of the reveal and much faster: the radius shrinks at 5000 per
        // second and is clamped to 0, which ends the transition.
        if (isCircleChangeToGrey)
        {
            if (fRadius > 0)
            {
                fRadius -= adjustDeltaTime * 5000f;
            }
            else
            {
                fRadius = 0;
                isCircleChangeToGrey = false;
            }
            Shader.SetGlobalFloat("_NotColor_Radius", fRadius);
            Shader.SetGlobalFloat("_NotColor_Center_x", TrCirclePos.position.x);
            Shader.SetGlobalFloat("_NotColor_Center_y", TrCirclePos.position.y);
        }
        // The plain fade lowers the grey factor by 2 per second and clamps it at 0. From a factor
        // of 1 this takes half a second.
        if (isNormalChangeToColor)
        {
            fGreyFactor -= adjustDeltaTime * 2;
            if (fGreyFactor <= 0)
            {
                fGreyFactor = 0;
                isNormalChangeToColor = false;
            }
            Shader.SetGlobalFloat("_NotColor_GreyFactor", fGreyFactor);
        }

		// Everything below runs only while the game state is Gaming.
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
		{
			// 遊戲時間增加
			gameTime += adjustDeltaTime;
			// isUnattackable is read and written through its Value. When flUnattackTime runs out
			// the flag clears and the current head's scale returns to one.
			if (isUnattackable.Value) {
				flUnattackTime -= adjustDeltaTime;
				if (flUnattackTime <= 0) {
					isUnattackable.Value = false;
					if (theCurHead != null) {
						theCurHead.transform.localScale = Vector3.one;
					}
				}
			}
				
            // At most one coin per frame is handed over. The first listed coin within 30 units is
            // told to fly to the ninja, moved under the main camera's parent and removed from the
            // list. The break stops the loop right after RemoveAt, so no index shift is seen.
            if (PublicHolder.Instance.GlobalData.AllCoins.Count > 0)
            {
                for (int i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
                {
                    if ((myTrans.position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < 30)
                    {
                        PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = myTrans;
                        PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;		
						PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = Camera.main.transform.parent;		
						PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
                        break;
                    }
                }
            }
            // Coins are pulled in automatically during magnet, a boost, thunder, a rush or the
            // flight skill. A float-skill ninja at SecondSkill or higher also pulls them in while
            // floating, which is when jumpCount is 3 or more.
            if (PublicHolder.Instance.GlobalData.isAutoGetCoin || isOnBoosting || isThundering || isOpenRush || (isBaifaGodSkill) || (HasFloatSkill() && PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.SecondSkill && jumpCount >= 3))
            {
                // Magnet time is credited only when the magnet was actually picked up, not when
                // auto-collect is on for one of the other causes.
                if (PublicHolder.Instance.GlobalData.isAutoGetCoin && isGetMagnet)
                {
                    AddSkillTime(DictionarySkillTime.Magnet, adjustDeltaTime);
                }
                AbsortCoin();
                if (PublicHolder.Instance.GlobalData.isAutoGetCoin)
                {
                    // flHaveAutoCoinTime counts down. Below 2 s a one-time warning fires, guarded
                    // by isCoinFollowWarning. At 0 the follower object is destroyed and
                    // auto-collect turns off.
                    flHaveAutoCoinTime -= adjustDeltaTime;
                    if (flHaveAutoCoinTime < 2 && !isCoinFollowWarning)
                    {
                        isCoinFollowWarning = true;
                        if (theCoinFollow != null)
                        {
                            CoinFollowWarning();
                        }
                    }
                    if (flHaveAutoCoinTime <= 0)
                    {
                        isGetMagnet = false;
                        isCoinFollowWarning = false;
                        if(theCoinFollow != null)
                        {
                            Destroy(theCoinFollow);
                        }
                        PublicHolder.Instance.GlobalData.isAutoGetCoin = false;
                    }
                }
            }

			//Old Skill Boost Function
			if (isOnBoosting) {
				// The boost runs in four ordered phases, each started by the one before it: wait
				// until the ninja stands on a line, ramp up, hold for flHaveBoostTime, then wind
				// down.
				if (isWaitBoosting) {
					// This uses exact equality with a line height. Every landing path snaps to
					// these values, so the test passes as soon as the ninja touches down.
					if (myTrans.position.y == flUpYvalue || myTrans.position.y == flDownYvalue) {
						ObjCameraShadow.SetActive (true);
						NinjaAnim.GetComponent<Animation> ().Play ("rush");
						isDisableNinjaAction = false;
						isWaitBoosting = false;
						isToBoostPlace = true;
						if (!isThundering) {
							// Shadows are sent to their places only when thunder is not active.
							for (int i = 0; i < theShadow.Length; i++) {
								theShadow [i].GetComponent<CSNinjaShadowBehaviour> ().ShadowToPlace ();
							}
						}
					}
				}
				if (isToBoostPlace) {
					// Ramp-up: emission rises to 50, flmoveRate to 5 and flmoveFactor to 8 (both
					// at 30 per second), and the orthographic size drops to 90. Only the zoom
					// reaching 90 ends this phase; from 120 that takes 1 s at 30 per second.
					if (ParLine.emissionRate < 50) {
						ParLine.emissionRate += adjustDeltaTime * 50;
					}
					if (PublicHolder.Instance.GlobalData.flmoveRate < 5) {
						PublicHolder.Instance.GlobalData.flmoveRate += adjustDeltaTime * 30;
					} else {
						PublicHolder.Instance.GlobalData.flmoveRate = 5;
					}

					if (flmoveFactor < 8) {
						flmoveFactor += 30f * adjustDeltaTime;
					} else {
						flmoveFactor = 8;
					}
					if (Camera.main.orthographicSize > 90) {
						Camera.main.orthographicSize -= adjustDeltaTime * 30;
					}
					else {
						Camera.main.orthographicSize = 90;
						isToBoostPlace = false;
						isBoosting = true;
					}
				}

				if (isBoosting) {
					// Boost time is logged under the plain boost key, or under HeiFengJian when
					// isBoostWeapon is set.
					if (!isBoostWeapon) {
						AddSkillTime (DictionarySkillTime.Boost, adjustDeltaTime);
					} else {
						AddSkillTime (DictionarySkillTime.HeiFengJian, adjustDeltaTime);
					}
					// When flHaveBoostTime runs out, the shadows are told to hide and the
					// wind-down begins.
					flHaveBoostTime -= adjustDeltaTime;
					if (flHaveBoostTime <= 0) {
						isBoosting = false;
						isBoostWillEnd = true;
						for (int i = 0; i < theShadow.Length; i++) {
							theShadow [i].GetComponent<CSNinjaShadowBehaviour> ().ShadowReadyToHide ();
						}
					}
				}

				// Wind-down mirrors the ramp-up: emission falls to 0, the factor to 2, flmoveRate
				// back to flPreMoveRate, and the zoom returns to 120. The boost ends only when
				// both the zoom and the move rate sit exactly at their clamped values.
				if (isBoostWillEnd) {
					if (ParLine.emissionRate > 0) {
						ParLine.emissionRate -= adjustDeltaTime * 50;
					}
					if (flmoveFactor > 2) {
						flmoveFactor -= 30f * adjustDeltaTime;
					} else {
						flmoveFactor = 2;
					}
					if (PublicHolder.Instance.GlobalData.flmoveRate > flPreMoveRate) {
						PublicHolder.Instance.GlobalData.flmoveRate -= adjustDeltaTime * 30;
					} else {
						PublicHolder.Instance.GlobalData.flmoveRate = flPreMoveRate;
					}

					if (Camera.main.orthographicSize < 120) {
						Camera.main.orthographicSize += adjustDeltaTime * 30;
					}
					else {
						Camera.main.orthographicSize = 120;
					}

					if (Camera.main.orthographicSize == 120 && PublicHolder.Instance.GlobalData.flmoveRate == flPreMoveRate) {
						isBoostWillEnd = false;
						// On completion the collider radius is reset, the particle line is
						// destroyed, a 1 s unattackable window starts, the screen is cleared and
						// the colour reveal begins.
						NinjaColider.radius = 5f;
						isOnBoosting = false;
						Invoke("DisableShadowCamera", 1);
						if (ParLine != null) {
							Destroy(ParLine.gameObject);
						}
						NinjaUnattck(1, false);
						ClearScreen (false, false);
						CircleChangeToColor ();
						PlayRunAnim ();
						// The height -32 decides the way back. At or above it the ninja falls to
						// the upper line; below it isToLineDown carries it to flDownYvalue.
						if (myTrans.position.y >= -32) {
							isDown = true;
						} else {
							isDown = false;
							isToLineDown = true;
						}
					}
				}
			}

            // New  Skill :   Baifa Skill && Steve Skill
            if (isBaifaGodSkill)
            {
                // The flight skill also starts by waiting for the ninja to stand on a line. It
                // then resets the rotation, disables input, and lets WaitBaifaGodSkillEnd start
                // the next phase.
                if (isWaitBaifaGodSkill)
                {
                    // Run To 2 line. 
                    if (myTrans.position.y == flUpYvalue || myTrans.position.y == flDownYvalue)
                    {
                        // The ninja may be mid-spin when it touches a line, so the rotation is
                        // zeroed before the skill takes over the pose.
                        myTrans.localEulerAngles = Vector3.zero;
                        WaitBaifaGodSkillEnd();
                        isWaitBaifaGodSkill = false;
                        ChangeHeadZDeath(true);
                        isDisableNinjaAction = true;
                    }
                }
                // Skill time is logged every frame of the skill, under HeiFengJian when
                // isBaifaGodWeaponTrigger is set.
                if (!isBaifaGodWeaponTrigger)
                {
                    AddSkillTime(DictionarySkillTime.Boost, adjustDeltaTime);
                }
                else
                {
                    AddSkillTime(DictionarySkillTime.HeiFengJian, adjustDeltaTime);
                }
                // Baifa and Steve boost skill start
                if (isBeforeBaifaGodSkill)
                {
                    // Climb phase. Below flBaifaGodSkillYValue the ninja rises with speed eased
                    // toward 1, the skill timer already runs, and move rate and emission ramp up
                    // as in a boost. Reaching the height switches to the hover phase and resets
                    // speed to 0.
                    if (myTrans.position.y < flBaifaGodSkillYValue)
                    {
                        speed = iTween.FloatUpdate(speed, 1, 1f);
                        myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10f);
                        flBaifaGodSkillTime -= adjustDeltaTime;
                        if (ParLine != null)
                        {
                            if (ParLine.emissionRate < 50)
                            {
                                ParLine.emissionRate += adjustDeltaTime * 50;
                            }
                        }
                        if (PublicHolder.Instance.GlobalData.flmoveRate < 5)
                        {
                            PublicHolder.Instance.GlobalData.flmoveRate += adjustDeltaTime * 30;
                        }
                        else
                        {
                            PublicHolder.Instance.GlobalData.flmoveRate = 5;
                        }

                        // isBaifaGodSkillAcc gates the zoom-in and the speed-up. When the zoom is
                        // at 90 and the factor at 8, it hands over to a slow ease back down to 6.
                        if (isBaifaGodSkillAcc)
                        {
                            if (flmoveFactor < 8)
                            {
                                flmoveFactor += 30f * adjustDeltaTime;
                            }
                            else
                            {
                                flmoveFactor = 8;
                            }
                            if (Camera.main.orthographicSize > 90)
                            {
                                Camera.main.orthographicSize -= adjustDeltaTime * 30;
                            }
                            else
                            {
                                Camera.main.orthographicSize = 90;
                            }
                            if (Camera.main.orthographicSize == 90 && flmoveFactor == 8)
                            {
                                isBaifaGodSkillAcc = false;
                                isBaifaGodSkillAccBack = true;
                            }
                        }

                        // BaifaGodSkillKillEnemy is called every frame of the climb, hover and
                        // fall phases, so enemies are handled throughout the skill.
                        BaifaGodSkillKillEnemy();
                        // Half a second before the timer ends, the speed wind-down starts, so the
                        // ninja is already slowing when the fall begins.
                        if (!isBaifaGodSkillAccEnd && flBaifaGodSkillTime <= 0.5f)
                        {
                            isBaifaGodSkillAccEnd = true;
                        }

                        // If the timer runs out while the ninja is still climbing, the hover phase
                        // is skipped and the fall starts directly.
                        if (flBaifaGodSkillTime <= 0)
                        {
                            isBeforeBaifaGodSkill = false;
                            isEndBaifaGodSkill = true;
                            isAfterBaifaGodSkill = true;
                            NinjaAnim.GetComponent<Animation>().Play("fall");
                            // Baifa folds the wings and spawns a feather burst on itself that is
                            // destroyed after 2 s. Other ninjas hide their float effect instead.
                            if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                            {// Baifa end feather
                                NinjaWing.GetComponent<Animation>().Play("Collect");
                                if (TheFeatherFly != null)
                                {
                                    Destroy(TheFeatherFly);
                                }
                                if (TheFeatherEnd != null)
                                {
                                    Destroy(TheFeatherEnd);
                                }
                                TheFeatherEnd = GameObject.Instantiate(ObjFeatherEnd);
                                TheFeatherEnd.transform.parent = myTrans;
                                TheFeatherEnd.transform.localPosition = new Vector3(-3, 0, 0);

                                Destroy(TheFeatherEnd, 2f);
                            }
                            else
                            {
                                HideFloat();
                            }
                        }
                    }
                    else
                    {
                        // On reaching the height the hover phase starts. Baifa also plays the wing
                        // flight animation and gets a feather trail parented 5 units behind it,
                        // replacing any earlier trail.
                        isBeforeBaifaGodSkill = false;
                        isinBaifaGodSkill = true;
                        speed = 0;
                        // Baifa feather fly begin
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                        {
                            NinjaWing.GetComponent<Animation>().Play("Flight");
                            if (TheFeatherFly != null)
                            {
                                Destroy(TheFeatherFly);
                            }
                            TheFeatherFly = GameObject.Instantiate(ObjFeatherFly);
                            TheFeatherFly.transform.parent = myTrans;
                            TheFeatherFly.transform.localPosition = new Vector3(-5, 0, 0);
                        }
                    }
                }

                if (isinBaifaGodSkill)
                {
                    // Hover phase: the timer keeps counting down while move rate and emission keep
                    // ramping toward their caps.
                    flBaifaGodSkillTime -= adjustDeltaTime;
                    if (PublicHolder.Instance.GlobalData.flmoveRate < 5)
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate += adjustDeltaTime * 30;
                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate = 5;
                    }
                    if (ParLine != null)
                    {
                        if (ParLine.emissionRate < 50)
                        {
                            ParLine.emissionRate += adjustDeltaTime * 50;
                        }
                    }
                    if (isBaifaGodSkillAcc)
                    {
                        if (flmoveFactor < 8)
                        {
                            flmoveFactor += 30f * adjustDeltaTime;
                        }
                        else
                        {
                            flmoveFactor = 8;
                        }
                        if (Camera.main.orthographicSize > 90)
                        {
                            Camera.main.orthographicSize -= adjustDeltaTime * 30;
                        }
                        else
                        {
                            Camera.main.orthographicSize = 90;
                        }
                        if (Camera.main.orthographicSize == 90 && flmoveFactor == 8)
                        {
                            isBaifaGodSkillAcc = false;
                            isBaifaGodSkillAccBack = true;
                        }
                    }

                    // Eases flmoveFactor from 8 down to 6 at 1.5 per second, about 1.3 s of gentle
                    // slowdown after the peak.
                    if (isBaifaGodSkillAccBack)
                    {
                        if (flmoveFactor > 6)
                        {
                            flmoveFactor -= 1.5f * adjustDeltaTime;
                        }
                        else
                        {
                            flmoveFactor = 6;
                        }
                        if (flmoveFactor == 6)
                        {
                            isBaifaGodSkillAccBack = false;
                        }
                    }
                    if (!isBaifaGodSkillAccEnd && flBaifaGodSkillTime <= 0.5f)
                    {
                        isBaifaGodSkillAccEnd = true;
                    }
                    BaifaGodSkillKillEnemy();

                    // Same ending as the timeout during the climb, except that Baifa's bandage is
                    // also removed here.
                    if (flBaifaGodSkillTime <= 0)
                    {
                        isinBaifaGodSkill = false;
                        isEndBaifaGodSkill = true;
                        isAfterBaifaGodSkill = true;
                        NinjaAnim.GetComponent<Animation>().Play("fall");
                        // Baifa feather end
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                        {
                            BandageDisappear();

                            NinjaWing.GetComponent<Animation>().Play("Collect");
                            if (TheFeatherFly != null)
                            {
                                Destroy(TheFeatherFly);
                            }
                            if (TheFeatherEnd != null)
                            {
                                Destroy(TheFeatherEnd);
                            }
                            TheFeatherEnd = GameObject.Instantiate(ObjFeatherEnd);
                            TheFeatherEnd.transform.parent = myTrans;
                            TheFeatherEnd.transform.localPosition = new Vector3(-3, 0, 0);
                            
                            Destroy(TheFeatherEnd, 2f);
                        }
                        else
                        {
                            HideFloat();
                        }
                    }
                }
                // Opacity Baifa And Steve  Mark Move End
                if (isBaifaGodSkillAccEnd)
                {
                    // This wind-down runs regardless of the current phase. Factor goes to 2 and
                    // move rate to flPreMoveRate, and it stops when both are exact.
                    if (flmoveFactor > 2)
                    {
                        flmoveFactor -= 30f * adjustDeltaTime;
                    }
                    else
                    {
                        flmoveFactor = 2;
                    }
                    if (PublicHolder.Instance.GlobalData.flmoveRate > flPreMoveRate)
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate -= adjustDeltaTime * 30;
                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate = flPreMoveRate;
                    }
                    if (flmoveFactor == 2 && PublicHolder.Instance.GlobalData.flmoveRate == flPreMoveRate)
                    {
                        isBaifaGodSkillAccEnd = false;
                    }
                }

                if (isEndBaifaGodSkill)
                {
                    // Fall phase: speed eases toward -15. When the ninja passes 0.5 below the
                    // upper line it lands, gets 0.8 s unattackable, regains input, and the
                    // particle line is destroyed.
                    speed = iTween.FloatUpdate(speed, -15, 8f);
                    myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10f);
                    if (ParLine != null)
                    {
                        if (ParLine.emissionRate > 0)
                        {
                            ParLine.emissionRate -= adjustDeltaTime * 50;
                        }
                    }
                    BaifaGodSkillKillEnemy();

                    if (myTrans.position.y < flUpYvalue - 0.5f)
                    {
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                        {// Feather disable
                            // Baifa's wing object is disabled and moved out of the ninja's
                            // hierarchy to the camera's parent.
                            NinjaWing.gameObject.SetActive(false);
                            NinjaWing.transform.parent = Camera.main.transform.parent;
                        }
                        NinjaUnattck(0.8f, false);
                        PlayRunAnim();
                        isDisableNinjaAction = false;
                        myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                        SmokeShow(p_smokedown, Quaternion.Euler(0, 0, 0), -40);
                        speed = 0;
                        isEndBaifaGodSkill = false;
                        // The screen clear's second argument is true only when the ninja is
                        // SteveAoki.
                        ClearScreen(false, PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki);
                        if (ParLine != null)
                        {
                            Destroy(ParLine.gameObject);
                        }
                    }
                }

                // Zooms back out to 120 at 50 per second, faster than the 30 used elsewhere; from
                // 90 this takes 0.6 s.
                if (isAfterBaifaGodSkill)
                {
                    if (Camera.main.orthographicSize < 120)
                    {
                        Camera.main.orthographicSize += adjustDeltaTime * 50;
                    }
                    else
                    {
                        Camera.main.orthographicSize = 120;
                    }
                    if (Camera.main.orthographicSize == 120)
                    {
                        isAfterBaifaGodSkill = false;
                    }
                }
                // isEnterBaifaGodSkill latches once the factor has risen above 2. Without it, the
                // exit test below could pass on the first frames, before any ramp-up has started.
                if (flmoveFactor > 2)
                {
                    isEnterBaifaGodSkill = true;
                }
                // The skill finishes only when everything is back at rest: factor 2, zoom 120,
                // standing on the upper line and move rate at flPreMoveRate. Exact equality works
                // because each value was clamped to that target.
                if (isEnterBaifaGodSkill && flmoveFactor == 2 && Camera.main.orthographicSize == 120)
                {
                    if (myTrans.position.y == flUpYvalue && PublicHolder.Instance.GlobalData.flmoveRate == flPreMoveRate)
                    {
                        isBaifaGodSkill = false;
                        isDisableNinjaAction = false;
                        ResetBaifaGodSkill();
                        NinjaUnattck(1, false);
                    }
                }

            }
            // New  Skill :   Baifa Skill && Steve Skill

            if (isOpenRush)
            {
                // While rush input control is on, every active enemy whose x is behind the ninja
                // is turned into energy and told to destroy itself. Walking both lists from the
                // end keeps the indices valid if entries are removed.
                AddSkillTime(DictionarySkillTime.OpenRush, adjustDeltaTime);
                if (isRushInputCtl)
                {
                    for (int i = PublicHolder.Instance.GlobalData.AllSmallEnemys.Count - 1; i >= 0; i--)
                    {
                        if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf)
                        {
                            if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position.x < myTrans.position.x)
                            {
                                EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position, 3, false, false);
                                PublicHolder.Instance.GlobalData.AllSmallEnemys[i].SendMessage("DestroySelf");
                            }
                        }
                    }
                    for (int i = PublicHolder.Instance.GlobalData.AllEnemys.Count - 1; i >= 0; i--)
                    {
                        if (PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf)
                        {
                            if (PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position.x < myTrans.position.x)
                            {
                                EnemyTurnToEnergy(PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position, 3, true, false);
                                PublicHolder.Instance.GlobalData.AllEnemys[i].SendMessage("DestroySelf");
                            }
                        }
                    }
                    // A visible friendly ninja that has been passed is dismissed and leaves a coin
                    // object under the camera. CustomerExp follows 0.08 s later.
                    if (TrFriendNinja.GetComponent<CSNinjaCustomer>().isShowOnScreen && TrFriendNinja.position.x < myTrans.position.x && TrFriendNinja.gameObject.activeSelf)
                    {
                        Invoke("CustomerExp", 0.08f);
                        TrFriendNinja.gameObject.SendMessage("DismissOnScreen");
                        var tempGameObject = (GameObject)Instantiate(ObjFriendCoin, TrFriendNinja.transform.position + new Vector3(0, 0, -30), Quaternion.identity);
                        tempGameObject.transform.parent = Camera.main.transform;
                    }
                }

                // Prepare: move rate climbs at 60 per second to 5, twice the boost ramp. The phase
                // ends when flmoveFactor reaches 8.
                if (isRushPrepare)
                {
                    if (PublicHolder.Instance.GlobalData.flmoveRate < 5)
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate += 60 * adjustDeltaTime;
                    }
                    else
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate = 5;
                    }

                    if (flmoveFactor < 8)
                    {
                        flmoveFactor += 30 * adjustDeltaTime;
                    }
                    else
                    {
                        isRushPrepare = false;
                        flmoveFactor = 8;
                    }
                    if (ParLine.emissionRate < 50)
                    {
                        ParLine.emissionRate += adjustDeltaTime * 50;
                    }
                }
                // The offset shrinks by ten times its own value per second, an exponential
                // approach, until it is at most 20. From 100 this takes about 0.16 s. The offset
                // then slides back at 100 per second and isRushing begins.
                if (isRushForward)
                {
                    if (csCamera.offsetX > 20)
                    {
                        csCamera.offsetX -= csCamera.offsetX * 10 * adjustDeltaTime;
                    }
                    else
                    {
                        isRushForward = false;
                        isRushBackward = true;
                    }
                }
                if (isRushBackward)
                {
                    if (csCamera.offsetX < flXoffsetOnScreen)
                    {
                        csCamera.offsetX += adjustDeltaTime * 100;
                    }
                    else
                    {
                        isRushBackward = false;
                        isRushing = true;
                        csCamera.offsetX = flXoffsetOnScreen;
                    }
                }

                if (isRushPrepare || isRushing)
                {
                    // One full sine cycle per second with amplitude 5, so the ninja bobs between
                    // fRushNinjaPos - 5 and fRushNinjaPos + 5 during prepare and rushing.
                    fRushAngle += adjustDeltaTime * (float)Math.PI * 2;
                    myTrans.position = new Vector3(myTrans.position.x, fRushNinjaPos + Mathf.Sin(fRushAngle) * 5, myTrans.position.z);
                }
                // Rush length is measured with flDistance, the same value the scoring below
                // accumulates, against the distance capped at the start.
                if (isRushing && flDistance > fDragonFlyDistance)
                {
                    isRushing = false;
                    isRushEnding = true;
                    isRushInputCtl = false;
                }
                if (isRushEnding)
                {
                    if (ParLine.emissionRate > 0)
                    {
                        ParLine.emissionRate -= adjustDeltaTime * 50;
                    }
                    if (flmoveFactor > 2)
                    {
                        flmoveFactor -= 30 * adjustDeltaTime;
                    }
                    else
                    {
                        flmoveFactor = 2;
                    }
                    // Final cleanup waits only for the move rate, then forces the factor to 2,
                    // sends the dragon off and destroys the particle line. isOpenRush stays set
                    // until the scene-down landing clears it.
                    if (PublicHolder.Instance.GlobalData.flmoveRate > flPreMoveRate)
                    {
                        PublicHolder.Instance.GlobalData.flmoveRate -= 30 * adjustDeltaTime;
                    }
                    else
                    {
                        DragonAnim.GetComponent<Animation>()["fly"].speed = 10;
                        DragonOut();
                        PublicHolder.Instance.GlobalData.flmoveRate = flPreMoveRate;
                        flmoveFactor = 2;
                        if (ParLine != null)
                        {
                            Destroy(ParLine.gameObject);
                        }
                        isRushEnding = false;
                    }
                }
            }

            // When the line chase starts, the camera offset first pulls back to 180 at 400 per
            // second, then returns to its normal value at 40 per second.
            if (isLineStateChasing)
            {
                if (isNinjaRetreat)
                {
                    if (csCamera.offsetX < 180)
                    {
                        csCamera.offsetX += 400 * adjustDeltaTime;
                    }
                    else
                    {
                        isNinjaRetreat = false;
                        isNinjaGoForward = true;
                    }
                }
                if (isNinjaGoForward)
                {
                    if (csCamera.offsetX > flXoffsetOnScreen)
                    {
                        csCamera.offsetX -= 40 * adjustDeltaTime;
                    }
                    else
                    {
                        csCamera.offsetX = flXoffsetOnScreen;
                        isNinjaGoForward = false;
                    }
                }
                if (!isLineReachNinjaFoot)
                {
                    // The chase point moves right at a speed equal to its x gap to the ninja, with
                    // a minimum of 20, until it reaches the foot point. Example: 100 units behind
                    // gives 100 units per second.
                    if (TrLineChasePoint.position.x < TrLineNinjaFoot.position.x)
                    {
                        var tempVector3 = myTrans.position;
                        float chaseSpeed = tempVector3.x - TrLineChasePoint.position.x;
                        if (chaseSpeed < 20)
                        {
                            chaseSpeed = 20;
                        }
                        TrLineChasePoint.position += new Vector3(chaseSpeed * adjustDeltaTime, 0, 0);
                    }
                    else
                    {
                        isLineReachNinjaFoot = true;
                        TrLineChasePoint.position = TrLineNinjaFoot.position;
                    }
                }
                else
                {
                    // After reaching the foot, the point slides back toward TrLineNotSeen over the
                    // remaining chase time, with fFixChaseTime, at least 4, as the full span.
                    // Example: 2 s left of 4 puts it halfway between the hidden point and the
                    // foot.
                    flCurChaseTime -= adjustDeltaTime;
                    if (flCurChaseTime > 0)
                    {
                        if (fFixChaseTime <= 4)
                        {
                            fFixChaseTime = 4;
                        }
                        TrLineChasePoint.position = new Vector3(TrLineNotSeen.position.x + (flCurChaseTime / fFixChaseTime) * (TrLineNinjaFoot.position.x - TrLineNotSeen.position.x), TrLineChasePoint.position.y, TrLineChasePoint.position.z);
                    }
                    else
                    {
                        // When the time is up, the point is parked at the hidden position and the
                        // global chasing flag is cleared.
                        TrLineChasePoint.position = TrLineNotSeen.position;
                        isLineStateChasing = false;
                        isLineReachNinjaFoot = false;
                        PublicHolder.Instance.GlobalData.isLineChasing = false;
                    }
                }
            }
            // Fall-over: the chase point closes on TrLineOverPos at twice its remaining distance
            // per second, never slower than 100 per second. The continue button appears once the
            // ninja has dropped below -400.
            if (isLineFallOver)
            {
                if (TrLineChasePoint.position.x < TrLineOverPos.position.x)
                {
                    var tempVector3 = TrLineOverPos.position - TrLineChasePoint.position;
                    float overDistance = tempVector3.magnitude;
                    if (overDistance < 50)
                    {
                        overDistance = 50;
                    }
                    TrLineChasePoint.position += new Vector3(overDistance * adjustDeltaTime * 2, 0, 0);
                }
                if (myTrans.position.y < -400)
                {
                    isLineFallOver = false;
                    ContinueBtnShow();
                }
            }
            // Moves the line point back to its hidden position at 150 per second and then snaps it
            // there.
            if (isLineToNotSeenPos)
            {
                if (TrLineChasePoint.position.x > TrLineNotSeen.position.x)
                {
                    TrLineChasePoint.position -= new Vector3(150 * adjustDeltaTime, 0, 0);
                }
                else
                {
                    isLineToNotSeenPos = false;
                    TrLineChasePoint.position = TrLineNotSeen.position;
                }
            }
			
			// Foot smoke is shown on whichever line the ninja stands on, flipped and offset for
			// the lower line.
			if (myTrans.position.y == flUpYvalue) {
				SmokeShow (p_smokefoot, Quaternion.Euler (0, 180, 0), -47);
			} else if (myTrans.position.y == flDownYvalue) {
				SmokeShow (p_smokefoot, Quaternion.Euler (0, 0, 180), -62);
			}
			
            // Player Forward
			myTrans.position += new Vector3(50f * adjustDeltaTime * flmoveFactor, 0, 0); 
			// Distance added per frame is (50 * flmoveFactor - (100 - flmoveRate *
			// flBaseMoveRate)) * dt * 0.05. Example: factor 2, rate 1, base 50, dt 0.02 gives (100
			// - 50) * 0.001 = 0.05, and the base score then grows by 40 times that, 2.
			fDisAdd = (flmoveFactor * 50f - (100 - PublicHolder.Instance.GlobalData.flmoveRate * PublicHolder.Instance.GlobalData.flBaseMoveRate)) *adjustDeltaTime * 0.05f;
			flDistance += fDisAdd;

			AddScoreBase (fDisAdd * 40);

			// Every fifth frame outside tutorial mode, the label is refreshed (halved in speed
			// mode). The score gained since Score_Before is split into the per-source totals by
			// their percentages. Example: a gain of 200 with Add_Weapon 10 adds 20 to
			// Score_Weapon.
			if ((Time.frameCount % 5) == 0  && PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial) {
				if (!PublicHolder.Instance.GlobalData.isSpeedMode) {
					scoreText.text = ((int)Score_Total).ToString ();
				} else {
					scoreText.text = ((int)(Score_Total * 0.5f)).ToString ();
				}
				float scoreDelta = Score_Total - Score_Before;
				Score_LevelAdd += scoreDelta * Add_Level * 0.01f;
				Score_Character += scoreDelta * Add_Character * 0.01f;
				Score_Weapon += scoreDelta * Add_Weapon * 0.01f;
				Score_Other += scoreDelta * Add_Other * 0.01f;
				// Moving Score_Before up to the current total makes sure each gain is split only
				// once.
				Score_Before = Score_Total;
			}

            // Touch control, operation mode 0: the right half of the screen jumps and the left
            // half flips lines. Each touch is first ray-cast against the UI, and a hit on an
            // object tagged InGameGUI blocks that touch.
            if (Input.touchCount > 0 && !isDisableNinjaAction && !PublicHolder.Instance.GlobalData.isBtnClick && !isDying && PublicHolder.Instance.GlobalData.iOperationMode == 0 && !isTutorialNotControl && !monkeyDisableNinjaAction)
            {
                for (int i = 0; i < Input.touchCount; i++)
                {
                    var canControl = true;
                    PointerEventData eventData = new PointerEventData(EventSystem.current);
                    eventData.position = Input.GetTouch(i).position;
                    List<RaycastResult> list = new List<RaycastResult>();
                    EventSystem.current.RaycastAll(eventData, list);
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].gameObject.tag == "InGameGUI")
                        {
                            canControl = false;
                            // Setting j to the count ends the scan at the first GUI hit.
                            j = list.Count;
                        }
                    }
                    // The first Began touch that passes the GUI check acts, and the break at the
                    // end of its block stops the touch loop for this frame.
                    if (Input.GetTouch(i).phase == TouchPhase.Began)
                    {
                        if (canControl)
                        {
                            prePos = (Vector3)(Input.GetTouch(i).position);
                            // A tap while floating ends the float and starts a fall before the tap
                            // itself is interpreted.
                            if (HasFloatSkill() && jumpCount >= 3)
                            {
                                HideFloat();
                                NinjaAnim.GetComponent<Animation>().Play("fall");
                                isFly = false;
                                isDown = true;
                            }
                            // 玩家觸碰螢幕的判斷
                            var buttonR = false;
                            var buttonL = false;
                            var ray = Camera.main.ScreenPointToRay(prePos);
                            var hit = default(RaycastHit);
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity, (int)~LayerMask.NameToLayer("screenArea"))) //screenArea
                            {
                                // The tap counts only if the hit collider is tagged screenArea.
                                // The side is chosen by comparing the tap x with half the screen
                                // width.
                                if (hit.collider.tag == "screenArea")
                                {
                                    if (prePos.x > Screen.width / 2)
                                    {
                                        // In a guided tutorial only the side the tutorial expects
                                        // is accepted. A wrong side returns from Update, ending
                                        // the frame's processing right here.
                                        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
                                        {
                                            if (iFingerTag != 1)
                                            {
                                                return;
                                            }
                                            else
                                            {
                                                ContinueTutorial();
                                            }
                                        }
                                        // For float-skill ninjas, disableFlight records which side
                                        // was tapped most recently.
                                        if (HasFloatSkill())
                                        {
                                            disableFlight = false;
                                        }
                                        ActiveRightBtn();
                                        buttonR = true;
                                    }
                                    else
                                    {
                                        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
                                        {
                                            if (iFingerTag != 2)
                                            {
                                                return;
                                            }
                                            else
                                            {
                                                ContinueTutorial();
                                            }
                                        }
                                        if (HasFloatSkill())
                                        {
                                            disableFlight = true;
                                        }
                                        buttonL = true;
                                        ActiveLeftBtn();
                                    }
                                }
                            }

                            // 人物動作
                            if (buttonR && !isBaifaGodSkill)
                            {
                                // 浮空技能
                                jumpCount++;
                                // jumpCount has already been incremented, so 1 means the first
                                // press. That press shows the jump icon; later presses show the
                                // cloud icon.
                                if (HasFloatSkill())
                                {
                                    if (jumpCount <= 1)
                                    {
                                        pressRightImage.sprite = movementSpriteLibrary.GetSpriteByID("press-jump");
                                    }
                                    else
                                    {
                                        pressRightImage.sprite = movementSpriteLibrary.GetSpriteByID("press-cloud");
                                    }
                                }

                                // At or above the upper line, taps 1 and 2 are the single and
                                // double jump, rising at most 70 and 50 above the take-off height.
                                // Tap 3 gives XiaoShimei and Baifa another double jump and
                                // float-skill ninjas the float. During a boost or thunder no jump
                                // starts, but jumpCount still rises.
                                if (myTrans.position.y >= flUpYvalue)
                                {
                                    if (!isOnBoosting && !isThundering)
                                    {
                                        if (jumpCount <= 2)
                                        {
                                            TotalJumpCount += 1;
                                            preYValue = myTrans.position.y;
                                            if (jumpCount == 1)
                                            {
                                                // intYLimit is the maximum rise above preYValue,
                                                // which the rising code further down tests each
                                                // frame.
                                                intYLimit = 70;
                                                NinjaAnim.GetComponent<Animation>().Play("jump");
                                                CSAudioControl.singleAudio.PlayAu_1jump();
                                                SmokeShow(p_smokejump, Quaternion.Euler(0, 0, 0), -27);
                                            }
                                            else
                                            {
                                                intYLimit = 50;
                                                NinjaAnim.GetComponent<Animation>().Play("jump2");
                                                CSAudioControl.singleAudio.PlayAu_2jump();
                                                isRotate = true;
                                                SmokeShow(p_smokejump2, Quaternion.Euler(0, 180, 0), myTrans.position.y - 5);
                                            }
                                            isJump = true;
                                            isDown = false;
                                        }
                                        if (jumpCount == 3)
                                        {
                                            if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei ||
                                                PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                                            {
                                                TotalJumpCount += 1;
                                                preYValue = myTrans.position.y;
                                                intYLimit = 50;
                                                NinjaAnim.GetComponent<Animation>().Play("jump2");
                                                CSAudioControl.singleAudio.PlayAu_2jump();
                                                isRotate = true;
                                                SmokeShow(p_smokejump2, Quaternion.Euler(0, 180, 0), myTrans.position.y - 5);
                                                isJump = true;
                                                isDown = false;
                                            }
                                        }
                                        // Starting the float clears the jump, fall and spin flags,
                                        // so only the isFly block moves the ninja from now on.
                                        if (HasFloatSkill() && jumpCount == 3)
                                        {
                                            NinjaAnim.GetComponent<Animation>().Play("wukong");
                                            isRotate = false;
                                            isJump = false;
                                            isDown = false;
                                            ShowFloat();
                                            isFly = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // Below the upper line height a right tap flips the ninja back
                                    // up; is0Degree drives the climb to flUpYvalue.
                                    TotalJumpCount += 1;
                                    CSAudioControl.singleAudio.PlayAu_Rotate0();
                                    NinjaAnim.GetComponent<Animation>().Play("jump2");
                                    isSkyToOtherSide = false;
                                    isRotate = true;
                                    is0Degree = true;
                                    is180Degree = false;
                                }
                            }
                            // A left tap at or below the upper line flips down toward
                            // flDownYvalue. In the air it drops to the other side unless a boost
                            // is running, ending any float and resetting jumpCount.
                            if (buttonL && !isBaifaGodSkill)
                            {
                                // 轉換軌道
                                if (myTrans.position.y <= flUpYvalue)
                                {
                                    isJump = false;
                                    isDown = false;
                                    is180Degree = true;
                                    TotalRollDownCount += 1;
                                    is0Degree = false;
                                    isRotate = true;
                                    NinjaAnim.GetComponent<Animation>().Play("jump2");
                                    CSAudioControl.singleAudio.PlayAu_Rotate180();
                                }
                                else if (!isOnBoosting)
                                {
                                    isJump = false;
                                    isDown = false;
                                    is180Degree = false;
                                    is0Degree = false;
                                    isSkyToOtherSide = true;
                                    TotalRollDownCount += 1;
                                    isRotate = true;
                                    NinjaAnim.GetComponent<Animation>().Play("jump2");
                                    if (HasFloatSkill() && jumpCount >= 3)
                                    {
                                        HideFloat();
                                        jumpCount = 0;
                                    }
                                    CSAudioControl.singleAudio.PlayAu_RotateSky();
                                }
                            }
                            break;
                        }
                    }
                    // Release picks the button from prePos, the last accepted tap position, not
                    // from the releasing touch's own position.
                    if (Input.GetTouch(i).phase == TouchPhase.Ended)
                    {
                        if (prePos.x > Screen.width / 2)
                        {
                            DeactiveRightBtn();
                        }
                        else
                        {
                            DeactiveLeftBtn();
                        }
                    }
                }
            }

            // 滑鼠操作
            if (PublicHolder.Instance.GlobalData.iOperationMode == 1)
            {
                // IOS＆Andriod可取消的地方
                if (Input.GetMouseButtonDown(0) && !isDisableNinjaAction && !PublicHolder.Instance.GlobalData.isBtnClick && !isDying && !isTutorialNotControl && !monkeyDisableNinjaAction)
                {
                    // Mouse mode: a press stores the swipe start point. Two presses within 0.3 s
                    // trigger CheckIfTiggerSkill; the first press opens the window and the check
                    // below closes it.
                    prePos = Input.mousePosition;
                    if (!isTouchForBlade)
                    {
                        isTouchForBlade = true;
                        flTouchBladeTime = Time.realtimeSinceStartup;
                    }
                    else
                    {
                        CheckIfTiggerSkill();
                    }
                    if (HasFloatSkill() && jumpCount >= 3)
                    {
                        HideFloat();
                        NinjaAnim.GetComponent<Animation>().Play("fall");
                        isFly = false;
                        isDown = true;
                    }
                }

                // Example: a press at 10.0 opens the window. A second press at 10.2 triggers the
                // skill, while one at 10.35 finds the window already closed and opens a new one.
                if (isTouchForBlade && Time.realtimeSinceStartup - 0.3f >= flTouchBladeTime)
                {
                    isTouchForBlade = false;
                }
                // IOS＆Andriod可取消的地方
                if (Input.GetMouseButton(0) && !isDisableNinjaAction && !isThundering && !PublicHolder.Instance.GlobalData.isBtnClick && !isDying && !isTutorialNotControl && !monkeyDisableNinjaAction)
                {
                    upPos = Input.mousePosition;
                    // While the button is held, the drag from prePos counts as a swipe once it
                    // reaches 10 pixels up or down. isScreenAction allows one swipe per press.
                    movePos = upPos - prePos;
                    if (movePos.y >= 10 && !isScreenAction)
                    {
                        //上滑
                        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
                        {
                            if (iFingerTag != 1)
                            {
                                return;
                            }
                            else
                            {
                                ContinueTutorial();
                            }
                        }

                        // An upward swipe follows the same jump rules as a right tap, but without
                        // the button icon change.
                        jumpCount++;
                        if (myTrans.position.y >= flUpYvalue)
                        {
                            if (!isOnBoosting && !isThundering)
                            {
                                if (jumpCount <= 2)
                                {
                                    TotalJumpCount += 1;
                                    preYValue = myTrans.position.y;
                                    if (jumpCount == 1)
                                    {
                                        intYLimit = 70;
                                        NinjaAnim.GetComponent<Animation>().Play("jump");
                                        CSAudioControl.singleAudio.PlayAu_1jump();
                                        SmokeShow(p_smokejump, Quaternion.Euler(0, 0, 0), -27);
                                    }
                                    else
                                    {
                                        intYLimit = 50;
                                        NinjaAnim.GetComponent<Animation>().Play("jump2");
                                        CSAudioControl.singleAudio.PlayAu_2jump();
                                        isRotate = true;
                                        SmokeShow(p_smokejump2, Quaternion.Euler(0, 180, 0), myTrans.position.y - 5);
                                    }
                                    isJump = true;
                                    isDown = false;
                                }
                                if (jumpCount == 3)
                                {
                                    if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.XiaoShimei ||
                                        PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
                                    {
                                        TotalJumpCount += 1;
                                        preYValue = myTrans.position.y;
                                        intYLimit = 50;
                                        NinjaAnim.GetComponent<Animation>().Play("jump2");
                                        CSAudioControl.singleAudio.PlayAu_2jump();
                                        isRotate = true;
                                        SmokeShow(p_smokejump2, Quaternion.Euler(0, 180, 0), myTrans.position.y - 5);
                                        isJump = true;
                                        isDown = false;
                                    }
                                }
                                if (HasFloatSkill() && jumpCount == 3)
                                {
                                    NinjaAnim.GetComponent<Animation>().Play("wukong");
                                    isRotate = false;
                                    isJump = false;
                                    isDown = false;
                                    ShowFloat();
                                    isFly = true;
                                }
                            }
                        }
                        else
                        {
                            TotalJumpCount += 1;
                            CSAudioControl.singleAudio.PlayAu_Rotate0();
                            NinjaAnim.GetComponent<Animation>().Play("jump2");
                            isSkyToOtherSide = false;
                            isRotate = true;
                            is0Degree = true;
                            is180Degree = false;
                        }
                        isScreenAction = true;
                    }
                    else if (movePos.y <= -10 && !isScreenAction)
                    {
                        //下滑
                        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
                        {
                            if (iFingerTag != 2)
                            {
                                return;
                            }
                            else
                            {
                                ContinueTutorial();
                            }
                        }
                        // A downward swipe follows the same flip rules as a left tap.
                        if (myTrans.position.y <= flUpYvalue)
                        {
                            isJump = false;
                            isDown = false;
                            is180Degree = true;
                            TotalRollDownCount += 1;
                            is0Degree = false;
                            isRotate = true;
                            NinjaAnim.GetComponent<Animation>().Play("jump2");
                            CSAudioControl.singleAudio.PlayAu_Rotate180();
                        }
                        else if (!isOnBoosting)
                        {
                            isJump = false;
                            isDown = false;
                            is180Degree = false;
                            is0Degree = false;
                            isSkyToOtherSide = true;
                            TotalRollDownCount += 1;
                            isRotate = true;
                            NinjaAnim.GetComponent<Animation>().Play("jump2");
                            if (HasFloatSkill() && jumpCount >= 3)
                            {
                                HideFloat();
                                jumpCount = 0;
                            }
                            CSAudioControl.singleAudio.PlayAu_RotateSky();
                        }
                        isScreenAction = true;
                    }
                }
                // IOS＆Andriod可取消的地方
                if (Input.GetMouseButtonUp(0) && !isDisableNinjaAction && !isThundering && !PublicHolder.Instance.GlobalData.isBtnClick && !isDying && !monkeyDisableNinjaAction)
                {
                    // On release, the swipe flag and the double-press window are reset only when a
                    // swipe happened. A plain click leaves the window open for the double-press
                    // test.
                    if (!isScreenAction)
                    {
                        // 不是螢幕動作(上下滑)   
                        upPos = Input.mousePosition;
                        movePos = upPos - prePos;
                    }
                    else
                    {
                        // 一定是螢幕動作
                        isTouchForBlade = false;
                        isScreenAction = false;
                    }
                }
            }

            //********    龍的下降等動作  *******************************
            if (isDragonNinjaDown)
            {
                // Dragon pickup: the ninja sinks with speed eased toward -30 at a fifth of the
                // normal fall scale, while the dragon flies toward its seat at 1500 per second.
                speed = iTween.FloatUpdate(speed, -30, 8f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 2);
            }
            if (isDragonToNinja)
            {
                if ((TrDragon.localPosition - v3DragonPos).magnitude > 50)
                {
                    myTrans.localEulerAngles = Vector3.zero;
                    NinjaAnim.GetComponent<Animation>().Play("fall");
                    TrDragon.localPosition += (v3DragonPos - TrDragon.localPosition).normalized * 1500 * adjustDeltaTime;
                }
                else
                {
                    myTrans.localEulerAngles = Vector3.zero;
                    NinjaAnim.GetComponent<Animation>().Play("drive");
                    // flDragonNinjaPos is the gap up to height 70. The climb below moves by that
                    // gap per second, so it takes about one second.
                    flDragonNinjaPos = 70 - myTrans.position.y;
                    isDragonNinjaDown = false;
                    isDragonNinjaToPos1 = true;
                    TrDragon.localPosition = v3DragonPos;
                    isDragonToNinja = false;
                    // Once the ninja is seated on the dragon, enemy spawning is ended, the screen
                    // is cleared and the fire trigger runs. A second screen clear is queued one
                    // second later.
                    csEnemy.EndInitEnemy();
                    ClearScreen(false, false);
                    PhenixFireTrigger();
                    Invoke("ClearScreenWhenFlyToSky", 1f);
                    // The explosion prefab is loaded from Resources on first use and cached in
                    // thuExplosure.
                    if (thuExplosure == null)
                    {
                        thuExplosure = (GameObject)Resources.Load("10ThuExpPar", typeof(GameObject));
                    }
                    Instantiate(thuExplosure, myTrans.position, Quaternion.identity);
                    PlayCloudMoveAnim();
                    isDragonBGMoveDown = true;
                }
            }
            if (isDragonBGMoveDown)
            {
                // The lines container sinks at 150 per second until -150, and the chase point's y
                // follows it so the line stays attached.
                if (TrLinesContainer.position.y > -150)
                {
                    TrLinesContainer.position += new Vector3(0, adjustDeltaTime * -150f, 0);
                    TrLineChasePoint.position = new Vector3(TrLineChasePoint.position.x, TrLinesContainer.position.y, TrLineChasePoint.position.z);
                }
                else
                {
                    isDragonBGMoveDown = false;
                }
            }
            // Two-step camera move. First the offset drops to -60 at 200 per second while the
            // ninja climbs to 70. Then it returns to normal at 100 per second while the ninja
            // settles toward 30 at 20 per second.
            if (isDragonNinjaToPos1)
            {
                if (csCamera.offsetX > -60)
                {
                    csCamera.offsetX -= adjustDeltaTime * 200;
                }
                else
                {
                    isDragonNinjaToPos1 = false;
                    isDragonNinjaToPos2 = true;
                }
                if (myTrans.position.y < 70)
                {
                    myTrans.position += new Vector3(0, adjustDeltaTime * flDragonNinjaPos, 0);
                }
            }
            if (isDragonNinjaToPos2)
            {
                if (csCamera.offsetX < flXoffsetOnScreen)
                {
                    csCamera.offsetX += adjustDeltaTime * 100;
                }
                else
                {
                    isDragonNinjaToPos2 = false;
                    csCamera.offsetX = flXoffsetOnScreen;
                }
                if (myTrans.position.y > 30)
                {
                    myTrans.position -= new Vector3(0, adjustDeltaTime * 20, 0);
                }
            }
            //*********************************

            if (isShowOnNewScene)
            {
                // Arrival in a new scene: the ninja sinks to 80 and the camera offset slides to
                // 120. The dragon then leaves 1.5 s later.
                if (myTrans.position.y > 80)
                {
                    myTrans.position -= new Vector3(0, 80f * adjustDeltaTime, 0);
                }
                if (csCamera.offsetX > 120)
                {
                    csCamera.offsetX -= 200 * adjustDeltaTime;
                }
                else
                {
                    isShowOnNewScene = false;
                    Invoke("DragonOut", 1.5f);
                }
            }
            // 跳入新場景
            if (isSceneJump)
            {
                // Scene jump: the ninja climbs with speed eased toward 35 until y 100, then
                // jumpCount is reset and the fall into the new scene begins.
                if (myTrans.position.y < 100)
                {
                    speed = iTween.FloatUpdate(speed, 35, 20f);
                    myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10f);
                }
                else
                {
                    isSceneJump = false;
                    isSceneDown = true;
                    jumpCount = 0;
                    NinjaAnim.GetComponent<Animation>().Play("fall");
                }
            }
            // 新場景落下
            if (isSceneDown)
            {
                speed = iTween.FloatUpdate(speed, -30, 8f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10f);
                // On landing in the new scene, initialisation starts for scene choice 2 or higher,
                // or in battle mode, unless a rush was active. A rush ends here, and its score
                // bonus comes off Add_Other, matching the addition at the rush start.
                if (myTrans.position.y < flUpYvalue - 0.5f)
                {
                    if (!isOpenRush)
                    {
                        if (intSceneChoice >= 2 || PublicHolder.Instance.GlobalData.theGameMode == GameMode.Battle)
                        {
                            StartIniting();
                        }
                    }
                    if (isOpenRush)
                    {
                        ClearScreen(false, false);
                        isOpenRush = false;
                        Add_Other -= fDragonScoreAdd;
                    }
                    NinjaUnattck(1.8f, false);
                    PlayRunAnim();
                    isDisableNinjaAction = false;
                    jumpCount = 0;
                    myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                    SmokeShow(p_smokedown, Quaternion.Euler(0, 0, 0), -40);
                    isSceneDown = false;
                    isScenePlace = true;
                    speed = 0;
                }
            }
            //回到場景
            if (isScenePlace)
            {
                // The camera returns at 80 per second. At the end, the line point is sent back to
                // hidden, prePosX stores the x, and in scene choice 1 Baifa and SteveAoki get the
                // same skill starts as on the first landing.
                if (csCamera.offsetX < flXoffsetOnScreen)
                {
                    csCamera.offsetX += 80 * adjustDeltaTime;
                }
                else
                {
                    isScenePlace = false;
                    csCamera.offsetX = flXoffsetOnScreen;
                    isDisableNinjaAction = false;
                    isChangingBG = false;
                    isLineToNotSeenPos = true;
                    prePosX = myTrans.position.x;
                    if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa && intSceneChoice == 1)		// 場景二
                    {
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) == NinjaSkillType.SecondSkill)		// Second Skill
                        {
                            AddGetAmount(DictionarySkillTime.Boost);
                            AddSkillAmount(DictionarySkillTime.Boost);
                            CheckBoostLevel(false, 100, false);
                        }
                        else if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.ThirdSkill)		// Third and up Skill
                        {
                            AddGetAmount(DictionarySkillTime.Boost);
                            AddSkillAmount(DictionarySkillTime.Boost);
                            ResetBaifaGodSkill();
                            initBaifaGodSkill(BaifaGodSkillTime, false);
                        }
                    }
                    else if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki && intSceneChoice == 1)		// 場景二
                    {
                        if (PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= NinjaSkillType.FourthSkill)		// Fourth and up Skill
                        {
                            AddGetAmount(DictionarySkillTime.Boost);
                            AddSkillAmount(DictionarySkillTime.Boost);
                            ResetBaifaGodSkill();
                            initBaifaGodSkill(BaifaGodSkillTime, false);
                        }
                    }
                }
            }

            if (isDragonOut)
            {
                // Dragon exit: it flies up and to the right until local y 200, then is parked
                // under the camera's parent at (0, -300, 0) and disabled.
                if (TrDragon.localPosition.y < 200)
                {
                    TrDragon.localPosition += new Vector3(300 * adjustDeltaTime, 200 * adjustDeltaTime, 0);
                }
                else
                {
                    isDragonOut = false;
                    TrDragon.parent = Camera.main.transform.parent;
                    TrDragon.localPosition = new Vector3(0, -300, 0);
                    TrDragon.gameObject.SetActive(false);
                }
            }

			// 旋轉
			if (isRotate) 
			{
				// A spin turns at 3600 degrees per second, ten turns a second. The collider is
				// shortened to 5 while spinning and restored to 60 otherwise.
				TrailRender.localPosition = new Vector3(20,0,2);
				myTrans.Rotate(Vector3.back * 3600f * adjustDeltaTime);
				NinjaColider.height = 5;
			}
			else 
			{
				NinjaColider.height = 60;
			}
		
			// 上升
			if (isJump) 
			{
				// Jump rise: speed eases toward 35 until the ninja reaches preYValue + intYLimit.
				// Each jump level also has a hard ceiling of 47, 108 or 172, and the first jump
				// climbs at twice the rate of later ones (12 versus 6).
				if (myTrans.position.y < preYValue + intYLimit) 
				{
					speed = iTween.FloatUpdate (speed, 35, 20f);
					if (jumpCount == 1) 
					{
						myTrans.Translate (Vector3.up * speed * adjustDeltaTime * 12);
						if (myTrans.position.y > 47) 
						{
							myTrans.position = new Vector3 (myTrans.position.x, 47, myTrans.position.z);
						}
					} 
					else if (jumpCount == 2) 
					{
						myTrans.Translate (Vector3.up * speed * adjustDeltaTime *6);
						if(myTrans.position.y > 108)
						{
							myTrans.position = new Vector3(myTrans.position.x,108,myTrans.position.z);
						}
					} 
					else 
					{
						myTrans.Translate (Vector3.up * speed * adjustDeltaTime *6);
						if(myTrans.position.y > 172)
						{
							myTrans.position = new Vector3(myTrans.position.x,172,myTrans.position.z);
						}
					}
				}
				else 
				{
					// At the top the jump becomes a fall, and the spin and rotation are cleared.
					isJump = false;
					isDown = true;
					isRotate = false;
					TrailRender.localPosition = new Vector3(0,0,2);
					ChangeHeadZDeath(true);
					myTrans.localEulerAngles = new Vector3(0,0,0);
					NinjaAnim.GetComponent<Animation>().Play("fall");
				}
			}
		
			// 下降
			if (isDown) 
			{
				// Fall: speed eases toward -30. Landing is detected 0.5 below the upper line,
				// snaps the ninja to it and resets jumpCount. After a revival, input is restored
				// on this landing.
				isRotate = false;
				TrailRender.localPosition = new Vector3(0,0,2);
                myTrans.localEulerAngles = new Vector3(0, 0, 0);
                speed = iTween.FloatUpdate(speed, -30, 8f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10f);
                if (myTrans.position.y < flUpYvalue - 0.5f) 
				{
                    CSAudioControl.singleAudio.PlayAu_land();
                    jumpCount = 0;
                    ChangeHeadZDeath(true);
                    PlayRunAnim();
                    myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                    SmokeShow(p_smokedown, Quaternion.Euler(0, 0, 0), -40);
                    isDown = false;
                    speed = 0;
                    if (isNinjaShowAfterDie)
                    {
                        isDisableNinjaAction = false;
                        isNinjaShowAfterDie = false;
                    }
                }
            }

            // 飛行
            if (isFly)
            {
                // Float: same target speed as a fall but scaled by 0.7 instead of 10, so the
                // descent is about 14 times slower. Landing hides the float effect.
                isRotate = false;
                TrailRender.localPosition = new Vector3(0, 0, 2);
                ChangeHeadZDeath(true);
                myTrans.localEulerAngles = new Vector3(0, 0, 0);
                speed = iTween.FloatUpdate(speed, -30f, 8f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 0.7f);
                if (myTrans.position.y < flUpYvalue - 0.5f)
                {
                    CSAudioControl.singleAudio.PlayAu_land();
                    jumpCount = 0;
                    PlayRunAnim();
                    myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                    SmokeShow(p_smokedown, Quaternion.Euler(0, 0, 0), -40);
                    HideFloat();
                    isFly = false;
                    speed = 0;
                }
            }
            // With the transform turned 180 degrees about x, the ninja lands once y rises past
            // flDownYvalue + 0.5 and is snapped to the lower line.
            if (isToLineDown)
            {
                speed = iTween.FloatUpdate(speed, 35f, 20f);
                myTrans.localEulerAngles = new Vector3(180, 0, 0);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 10);
                if (myTrans.position.y > flDownYvalue + 0.5f)
                {
                    CSAudioControl.singleAudio.PlayAu_land();
                    PlayRunAnim();
                    myTrans.position = new Vector3(myTrans.position.x, flDownYvalue, myTrans.position.z);
                    SmokeShow(p_smokedown, Quaternion.Euler(180, 0, 0), -70);
                    isToLineDown = false;
                    speed = 0;
                }
            }
            // Flip down: speed eases toward -32. Once y passes flDownYvalue the ninja is snapped
            // there and NinjaRunTo180 switches to lower-line running.
            if (is180Degree)
            {
                speed = iTween.FloatUpdate(speed, -32, 12f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 8);
                if (myTrans.position.y < flDownYvalue)
                {
                    jumpCount = 0;
                    is180Degree = false;
                    myTrans.position = new Vector3(myTrans.position.x, flDownYvalue, myTrans.position.z);
                    NinjaRunTo180();
                    speed = 0;
                }
            }
            // Flip up: the mirror of the flip down, with target 30, ending above flUpYvalue with
            // NinjaRunTo0.
            if (is0Degree)
            {
                speed = iTween.FloatUpdate(speed, 30, 12f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 8);
                if (myTrans.position.y > flUpYvalue)
                {
                    jumpCount = 0;
                    is0Degree = false;
                    myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                    NinjaRunTo0();
                    speed = 0;
                }
            }
            // The mid-air drop to the other side moves at scale 20, more than twice the flip's 8,
            // because it starts from a greater height.
            if (isSkyToOtherSide)
            {
                speed = iTween.FloatUpdate(speed, -30, 12f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 20);
                if (myTrans.position.y < flDownYvalue)
                {
                    jumpCount = 0;
                    isSkyToOtherSide = false;
                    myTrans.position = new Vector3(myTrans.position.x, flDownYvalue, myTrans.position.z);
                    NinjaRunTo180();
                    speed = 0;
                }
            }
            // Same fast drop, but landing on the upper line. isSkyToNormal is not set anywhere in
            // this method.
            if (isSkyToNormal)
            {
                speed = iTween.FloatUpdate(speed, -30, 12f);
                myTrans.Translate(Vector3.up * speed * adjustDeltaTime * 20);
                if (myTrans.position.y < flUpYvalue)
                {
                    jumpCount = 0;
                    isSkyToNormal = false;
                    myTrans.position = new Vector3(myTrans.position.x, flUpYvalue, myTrans.position.z);
                    NinjaRunTo0();
                    speed = 0;
                }
            }
		}

	}
    
}
