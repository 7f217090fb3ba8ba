/*
 * Drives the ninja's skill-side effects: pulling a nearby coin toward the ninja, showing and
 * hiding the per-ninja float (cloud, raft or rocket), starting a weapon skill, placing foot smoke,
 * clearing the screen and granting short untouchable windows. Most sequences are chains of delayed
 * Invoke calls keyed by method name, so the string names must match the method names exactly. A
 * skill runs as CheckIfTiggerSkill, then WeaponAttack, which slows time to 0.1 and shows the skill
 * name, then SkillTrigger (at once or 0.6 s later), where the sword or iWeaponIndex picks the
 * effect. Shared state lives in GlobalData and in fields such as isFloatShown, theCloudTrail and
 * monkeyDisableNinjaAction.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public partial class CSNinja : MonoBehaviour
{
    /// <summary>
    /// Hands at most one coin per call to the ninja: the first coin in the shared list within 200
    /// units gets the ninja as its target and is removed from AllCoins. The break stops the loop
    /// right after RemoveAt, so it never reads the element that shifts into index i.
    /// </summary>
    private void AbsortCoin()
    {
        for (var i = 0; i < PublicHolder.Instance.GlobalData.AllCoins.Count; i++)
            if ((myTrans.position - PublicHolder.Instance.GlobalData.AllCoins[i].transform.position).magnitude < 200)
            {
                PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().TargetNinja = myTrans;
                PublicHolder.Instance.GlobalData.AllCoins[i].transform.GetComponent<CSCoin>().isToNinja = true;
                // Moved under the camera's parent, the coin no longer follows the transform of its
                // former parent.
                PublicHolder.Instance.GlobalData.AllCoins[i].transform.parent = Camera.main.transform.parent;
                PublicHolder.Instance.GlobalData.AllCoins.RemoveAt(i);
                break;
            }
    }

    /// <summary>
    /// Only the Phenix dragon gets this effect: it extends the fire get and skill timers by the
    /// Fire entry and starts fire with CheckFire(false, true). The sword path in SkillTrigger calls
    /// CheckFire(true, false) instead.
    /// </summary>
    private void PhenixFireTrigger()
    {
        if (PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Phenix)
        {
            AddGetAmount(DictionarySkillTime.Fire);
            AddSkillAmount(DictionarySkillTime.Fire);
            CheckFire(false, true);
        }
    }

    /// <summary>
    /// Ends the Phenix fire buff early. Destroy takes effect at the end of the frame, so the buff
    /// component can still read SkillTime = 1 until then.
    /// </summary>
    public void CheckIfPhenixFireExit()
    {
        if (PublicHolder.Instance.GlobalData.ninjaInUse.DragonName == DragonName.Phenix && FireBuff != null)
        {
            FireBuff.GetComponent<CSSkillFireBuff>().SkillTime = 1f;
            Destroy(FireBuff);
        }
    }

    
    #region 机关操作
    /// <summary>
    /// Marks the float as shown and picks one by ninja. The monkey gets the cloud, and SteveAoki
    /// gets the rocket on skin 1 or the raft on any other skin. Other ninjas only set the flag.
    /// HideFloat repeats this same choice, so the two must stay in step.
    /// </summary>
    public void ShowFloat()
    {
        isFloatShown = true;
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey) ShowCloud();
        else if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki)
        {
            if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1) ShowRocket();
            else ShowRaft();
        }
    }

    //Little Monkey
    public void ShowCloud()
    {
        CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        // Cancelling both pending steps first means a repeated call restarts the sequence instead
        // of stacking duplicate invokes.
        CancelInvoke("PlayMonkeyCloud");
        CancelInvoke("MonkeyCloudMove");
        var yunCloudAppear = (GameObject) Instantiate(ObjCloudAppear, myTrans.position, Quaternion.identity);
        yunCloudAppear.transform.parent = myTrans;
        // The appear effect sits 30 units below and in front of the ninja, and moves with it as a
        // child.
        yunCloudAppear.transform.localPosition = new Vector3(0f, -30f, -30f);
        PlayNinjaHeadAnim(1, 200f);
        // PlayMonkeyCloud runs 0.15 s later and schedules MonkeyCloudMove 0.3 s after that. The
        // loop clip therefore starts about 0.45 s after this call.
        Invoke("PlayMonkeyCloud", 0.15f);
    }

    //SteveAoki
    public void ShowRaft()
    {
        CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        CancelInvoke("PlaySteveAokiRaft");
        CancelInvoke("SteveAokiRaftMove");
        // The raft and rocket share the confetti appear prefab. Only the monkey uses the cloud
        // one.
        var yunCloudAppear = (GameObject) Instantiate(ObjConfettiAppear, myTrans.position, Quaternion.identity); //Confett
        yunCloudAppear.transform.parent = myTrans;
        yunCloudAppear.transform.localPosition = new Vector3(0f, -30f, -30f);
        PlayNinjaHeadAnim(1, 200f);
        Invoke("PlaySteveAokiRaft", 0.15f);
    }

    public void ShowRocket()
    {
        CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        CancelInvoke("PlaySteveAokiRocket");
        CancelInvoke("SteveAokiRocketMove");
        var yunCloudAppear = (GameObject)Instantiate(ObjConfettiAppear, myTrans.position, Quaternion.identity);
        yunCloudAppear.transform.parent = myTrans;
        yunCloudAppear.transform.localPosition = new Vector3(0f, -30f, -30f);
        PlayNinjaHeadAnim(1, 200f);
        Invoke("PlaySteveAokiRocket", 0.15f);
    }

    /// <summary>
    /// Restores the scale that the Hide methods set to zero, then plays the show clip. The trail is
    /// created only if none exists. theCloudTrail is shared by cloud, raft and rocket, so the float
    /// that appears first owns it until a Hide method destroys it.
    /// </summary>
    private void PlayMonkeyCloud()
    {
        TrMonkeyCloud.localScale = Vector3.one;
        TrMonkeyCloud.GetComponent<Animation>().Play("Anim_monkeyCloudShow");
        if (theCloudTrail == null)
        {
            theCloudTrail = (GameObject) Instantiate(ObjCloudTrail, myTrans.position, Quaternion.identity);
            theCloudTrail.transform.parent = TrMonkeyCloud;
            theCloudTrail.transform.localPosition = new Vector3(-30f, -20f, -30f);
        }

        Invoke("MonkeyCloudMove", 0.3f);
    }

    private void PlaySteveAokiRaft()
    {
        // The raft shows at half scale and the rocket at 0.55. Both reuse the monkey cloud's clip
        // names.
        TrSteveAokiRaft.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        TrSteveAokiRaft.GetComponent<Animation>().Play("Anim_monkeyCloudShow");
        if (theCloudTrail == null)
        {
            theCloudTrail = (GameObject) Instantiate(ObjCloudTrail, myTrans.position, Quaternion.identity);
            theCloudTrail.transform.parent = TrSteveAokiRaft;
            theCloudTrail.transform.localPosition = new Vector3(-110f, 0f, -30f);
        }

        Invoke("SteveAokiRaftMove", 0.3f);
    }

    private void PlaySteveAokiRocket()
    {
        TrSteveAokiRocket.localScale = new Vector3(0.55f, 0.55f, 0.55f);
        TrSteveAokiRocket.GetComponent<Animation>().Play("Anim_monkeyCloudShow");
        if (theCloudTrail == null)
        {
            theCloudTrail = (GameObject) Instantiate(ObjCloudTrail, myTrans.position, Quaternion.identity);
            theCloudTrail.transform.parent = TrSteveAokiRocket;
            theCloudTrail.transform.localPosition = new Vector3(-113f, -20f, -30f);
        }

        Invoke("SteveAokiRocketMove", 0.3f);
    }

    /// <summary>
    /// Switches to the looping play clip once the show clip has had 0.3 s.
    /// </summary>
    private void MonkeyCloudMove()
    {
        TrMonkeyCloud.GetComponent<Animation>().Play("Anim_monkeyCloudPlay");
    }

    private void SteveAokiRaftMove()
    {
        TrSteveAokiRaft.GetComponent<Animation>().Play("Anim_monkeyCloudPlay");
    }

    private void SteveAokiRocketMove()
    {
        TrSteveAokiRocket.GetComponent<Animation>().Play("Anim_monkeyCloudPlay");
    }

    /// <summary>
    /// Hides only while isFloatShown is set, and clears the flag either way, so a second call does
    /// nothing.
    /// </summary>
    public void HideFloat()
    {
        if (isFloatShown)
        {
            if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.monkey) HideCloud();
            else if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki)
            {
                if (PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1) HideRocket();
                else HideRaft();
            }
        }

        isFloatShown = false;
    }

    public void HideCloud()
    {
        // Swaps the hint back to the jump sprite, but only while the image is active in the
        // hierarchy.
        if (pressRightImage.gameObject.activeInHierarchy)
        {
            pressRightImage.sprite = movementSpriteLibrary.GetSpriteByID("press-jump");
        }

        CancelInvoke("PlayMonkeyCloud");
        CancelInvoke("MonkeyCloudMove");
        // Ninja actions stay blocked for 0.3 s, until ReenableMonkeyNinjaAction clears the flag.
        // The raft and rocket hide paths set the same flag.
        monkeyDisableNinjaAction = true;
        Invoke("ReenableMonkeyNinjaAction", 0.3f);
        PlayNinjaHeadAnim(0, 0.5f);
        // The sound plays only when a trail exists.
        if (theCloudTrail != null)
        {
            Destroy(theCloudTrail);
            CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        }

        // Zero scale hides the cloud without deactivating it. PlayMonkeyCloud sets the scale back
        // to one.
        TrMonkeyCloud.localScale = Vector3.zero;
    }

    public void HideRaft()
    {
        if (pressRightImage.gameObject.activeInHierarchy)
        {
            pressRightImage.sprite = movementSpriteLibrary.GetSpriteByID("press-jump");
        }

        CancelInvoke("PlaySteveAokiRaft");
        CancelInvoke("SteveAokiRaftMove");
        monkeyDisableNinjaAction = true;
        Invoke("ReenableMonkeyNinjaAction", 0.3f);
        PlayNinjaHeadAnim(0, 0.5f);
        if (theCloudTrail != null)
        {
            Destroy(theCloudTrail);
            CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        }

        TrSteveAokiRaft.localScale = Vector3.zero;
    }

    public void HideRocket()
    {
        if (pressRightImage.gameObject.activeInHierarchy)
        {
            pressRightImage.sprite = movementSpriteLibrary.GetSpriteByID("press-jump");
        }

        CancelInvoke("PlaySteveAokiRocket");
        CancelInvoke("SteveAokiRocketMove");
        monkeyDisableNinjaAction = true;
        Invoke("ReenableMonkeyNinjaAction", 0.3f);
        PlayNinjaHeadAnim(0, 0.5f);
        if (theCloudTrail != null)
        {
            Destroy(theCloudTrail);
            CSAudioControl.singleAudio.PlayAu_NinjaUseToiletPaper();
        }

        TrSteveAokiRocket.localScale = Vector3.zero;
    }

    /// <summary>
    /// Calls all three hides whatever the ninja or isFloatShown. Each one schedules its own
    /// re-enable, and isFloatShown is left as it was.
    /// </summary>
    public void HideAllFloats()
    {
        HideCloud();
        HideRaft();
        HideRocket();
    }

    public void ReenableMonkeyNinjaAction()
    {
        monkeyDisableNinjaAction = false;
    }
    #endregion
    public void CheckIfTiggerSkill()
    {
        // In the tutorial, unless free movement is on, skill input is ignored unless iFingerTag is
        // 3. When it is 3, the tutorial advances and the normal check follows.
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Tutorial && !isFreeMove)
        {
            if (iFingerTag != 3) return;
            ContinueTutorial();
        }

        // Fires only when a skill is ready and none of rush, background change, boosting, dying or
        // the Baifa god skill is active. Clearing isSkillReady makes one ready charge give exactly
        // one activation.
        if (PublicHolder.Instance.GlobalData.isSkillReady && !isOpenRush && !isChangingBG && !isOnBoosting && !isDying && !isBaifaGodSkill)
        {
            runSkillActivations++;
            HidePressHint();
            WeaponAttack();
            PublicHolder.Instance.GlobalData.isSkillReady = false;
            PSHintInHand.GetComponent<Animation>().Stop();
            // The hand hint is hidden by zero scale rather than by deactivation.
            PSHintInHand.transform.localScale = Vector3.zero;
            skillUpgrade.SetBladeToNor(false);
        }
    }

    /// <summary>
    /// Places one smoke puff at the ninja's x and the given y. A new puff needs at least 20 units
    /// of travel since the last one, except jump smoke, matched by prefab name, which always
    /// passes. The global isNinjaFootSmoke flag blocks all smoke.
    /// </summary>
    private void SmokeShow(GameObject initSmoke, Quaternion rot, float y)
    {
        if (myTrans.position.x - prePosX >= 20 || initSmoke.name.Equals("p_smokejump"))
        {
            if (!PublicHolder.Instance.GlobalData.isNinjaFootSmoke)
            {
                GameObject smoke = null;
                // Foot smoke comes from the qSmokeFoot pool while it has entries. Other smoke, or
                // foot smoke with an empty pool, is instantiated fresh.
                if (initSmoke.name.Equals("p_smokefoot") && qSmokeFoot.Count > 0)
                {
                    smoke = qSmokeFoot.Dequeue();
                    if (smoke != null)
                        smoke.GetComponent<CSResueableFootSmoke>().PlayFootSmoke();
                }
                else
                    smoke = Instantiate(initSmoke);

                // A null entry from the pool ends the call without moving prePosX, so the next
                // call tries again.
                if (smoke == null) return;

                smoke.transform.position = new Vector3(myTrans.position.x, y, 10f);
                smoke.transform.eulerAngles = rot.eulerAngles;
                // While boosting, the puff doubles in size and its y is replaced. It goes to -40
                // when the ninja is exactly at flUpYvalue and -70 otherwise.
                if (isOnBoosting)
                {
                    smoke.transform.localScale = Vector3.one * 2f;
                    if (myTrans.position.y == flUpYvalue)
                        smoke.transform.position = new Vector3(smoke.transform.position.x, -40f, 10f);
                    else
                        smoke.transform.position = new Vector3(smoke.transform.position.x, -70f, 10f);
                }


                // prePosX moves only when a puff is placed, so the 20-unit spacing is measured
                // from the last puff.
                prePosX = myTrans.position.x;
            }
        }
    }

    private void SkyToBlack()
    {
        theBlack.SetActive(true);
        // The overlay takes its z from theBlack_noTrans, so both share a depth. BlackToNormal
        // later sets z back to -50.
        theBlack.transform.localPosition = new Vector3(theBlack.transform.localPosition.x,
            theBlack.transform.localPosition.y, theBlack_noTrans.transform.localPosition.z);
        theBlack.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.6f);
    }

    public void WeaponAttack()
    {
        var usedSword = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
        // The circle turns grey unless the ninja has the Default sword with weapon index 0, or the
        // AokiBlade.
        if ((usedSword != SwordName.Default || PublicHolder.Instance.GlobalData.iWeaponIndex != 0) &&
            usedSword != SwordName.AokiBlade) CircleChangeToGrey();
        NinjaUnattck(1f);
        // The whole game slows to a tenth of normal speed while the skill intro plays.
        Time.timeScale = 0.1f;
        CSAudioControl.singleAudio.PlayAu_SkillTrigger();
        if (!IsAokiGodSkill())
            NinjaAnim.CrossFade("attack2");
        if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa)
            Invoke("ChangeToInSkillBaifa", 0.5f);
        // n selects the skill name shown. iWeaponIndex 1, 2 and 3 give 4, 5 and 8; otherwise the
        // sword enum's integer value is used. For example, index 0 with a sword whose value is 6
        // shows name 6.
        int n;
        switch (PublicHolder.Instance.GlobalData.iWeaponIndex)
        {
            case 1:
                n = 4;
                break;
            case 2:
                n = 5;
                break;
            case 3:
                n = 8;
                break;
            default:
                n = (int)usedSword;
                break;
        }

        // The skill name object is created once and reused on later activations.
        if (theSkillName == null)
            theSkillName = Instantiate(ObjSkillName);
        TrAnim_SkillName = theSkillName.transform.FindChild("SkillNameAnim");
        TrAnim_SkillName.GetComponent<CSSkillNameControl>().ShowSkillName(n);
        TrAnim_SkillOutlook.GetComponent<Animation>().Play("Anim_SkillOutLook");
        TrAnim_SkillOutlook.GetComponent<Animation>()["Anim_SkillOutLook"].speed = 15f;
        // Invoke delays count scaled time. At a time scale of 0.1, this 0.14 s wait lasts about
        // 1.4 real seconds.
        Invoke("SetTimeNonScale", 0.14f);
        // This flag is also read by CheckIfBaifaInSkill to tell that a skill is in progress.
        PublicHolder.Instance.GlobalData.isPauseCollectSkill = true;
        // These swords apply their effect at once; the rest wait 0.6 s of scaled time. The test
        // looks only at the sword, even when iWeaponIndex is non-zero.
        if (usedSword == SwordName.HeiFengJian || usedSword == SwordName.GuangJian ||
            usedSword == SwordName.IPHONE20 || usedSword == SwordName.MoYanDao || usedSword == SwordName.BingJian)
            SkillTrigger();
        else
            Invoke("SkillTrigger", 0.6f);
        Invoke("SetNoTransBlackNotSeen", 0.6f);
        Invoke("PlaySkillName", 0.05f);
    }

    public void ChangeToInSkillBaifa()
    {
        // Any previous attack object runs its DestroyAll before the new one replaces it. The new
        // one gets the ninja's Animation before the dress change and screen clear.
        if (TheBaiFaAttack != null) TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
        TheBaiFaAttack = Instantiate(ObjBaiFaAttack);
        TheBaiFaAttack.GetComponent<CSBaiFaAttack>().NinjaAnim = NinjaAnim;
        ChangeNinjaDress("ninjabandage6", 0);
        ClearScreen(false, PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki);
    }

    public void CheckBaifaOnMenu()
    {
        // Same setup as ChangeToInSkillBaifa, without the dress change or screen clear.
        if (TheBaiFaAttack != null) TheBaiFaAttack.GetComponent<CSBaiFaAttack>().DestroyAll();
        TheBaiFaAttack = Instantiate(ObjBaiFaAttack);
        TheBaiFaAttack.GetComponent<CSBaiFaAttack>().NinjaAnim = NinjaAnim;
    }

    private void PlaySkillName()
    {
        CSAudioControl.singleAudio.PlayAu_SkillShowSkillName();
        // Runs 0.05 s after WeaponAttack and plays the name clip at ten times speed.
        TrAnim_SkillName.GetComponent<Animation>().Play();
        TrAnim_SkillName.GetComponent<Animation>()["Anim_SkillName"].speed = 10f;
    }

    private void PlayWordSound(float time)
    {
        // Schedules PlaySound after the given delay in scaled time.
        Invoke("PlaySound", time);
    }

    private void PlaySound()
    {
    }

    private void SetNoTransBlackNotSeen()
    {
        // For YiLeiJian, the overlay fades out over 2 s before BlackToNormal. Otherwise the other
        // overlay's renderer is switched off at once.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.YiLeiJian)
            BlackFladeOut();
        else
            theBlack_noTrans.GetComponent<Renderer>().enabled = false;
        // Either way, the skill name is hidden by zero scale.
        TrAnim_SkillName.localScale = Vector3.zero;
    }

    private void BlackFladeOut()
    {
        // iTween calls BlackToNormal on this gameObject once the alpha reaches 0.
        iTween.ColorTo(theBlack, iTween.Hash("a", 0, "time", 2f, "oncomplete", "BlackToNormal", "oncompletetarget",
            gameObject));
    }

    private void BlackToNormal()
    {
        // Undoes SkyToBlack: z goes back to -50 and the overlay is deactivated.
        theBlack.transform.localPosition = new Vector3(theBlack.transform.localPosition.x,
            theBlack.transform.localPosition.y, -50f);
        theBlack.SetActive(false);
    }

    private void SkillTrigger()
    {
        // Applies the skill effect: the sword decides when iWeaponIndex is 0, otherwise the weapon
        // index. Most branches extend a timer with AddSkillAmount and then call the matching Check
        // method.
        isSkillTrigger = true;
        var choosedSkill = PublicHolder.Instance.GlobalData.ninjaInUse.SwordName;
        // SteveAoki on skin 1 at skill level index 2 or higher also gets music rain with the
        // MoYanDao duration, on top of the sword effect.
        if ((int)PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= 2 && PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.SteveAoki && PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex == 1)
        {
            AddSkillAmount(DictionarySkillTime.MoYanDao);
            CheckMusicRain();
        }
        if (PublicHolder.Instance.GlobalData.iWeaponIndex == 0)
        {
            switch (choosedSkill)
            {
                case SwordName.Default:
                    AddSkillAmount(DictionarySkillTime.WuMingDao);
                    CheckZhenYuanLv(true);
                    break;
                case SwordName.BingJian:
                    AddSkillAmount(DictionarySkillTime.BingJian);
                    CheckIceSword(true);
                    break;
                case SwordName.LieYanDao:
                    AddSkillAmount(DictionarySkillTime.LieYanDao);
                    CheckFire(true, false);
                    break;
                case SwordName.YiLeiJian:
                    AddSkillAmount(DictionarySkillTime.YiLeiJian);
                    CheckProtectShieldLv(DictionarySkillTime.YiLeiJian, PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime());
                    break;
                case SwordName.GuangJian:
                    AddSkillAmount(DictionarySkillTime.GuangJian);
                    CheckThunderLv(DictionarySkillTime.GuangJian);
                    break;
                case SwordName.LongHaoBi:
                    AddSkillAmount(DictionarySkillTime.LongHaoBi);
                    CheckDragonLv();
                    break;
                case SwordName.FanZunJian:
                    AddSkillAmount(DictionarySkillTime.FanZunJian);
                    CheckTianLunLv();
                    break;
                case SwordName.IPHONE20:
                    AddSkillAmount(DictionarySkillTime.Iphone20);
                    CheckThunderLv(DictionarySkillTime.Iphone20);
                    break;
                case SwordName.MoYanDao:
                    AddSkillAmount(DictionarySkillTime.MoYanDao);
                    CheckFireRain();
                    break;
                case SwordName.HeiFengJian:
                    AddSkillAmount(DictionarySkillTime.HeiFengJian);
                    // With the god skill at level index 3 or higher, the Baifa god skill restarts.
                    // Otherwise a boost starts with a 4 value.
                    if (HasGodSkill() && (int)PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillLevelIndex(PublicHolder.Instance.GlobalData.ninjaInUse.SkinIndex) >= 3)
                    {
                        ResetBaifaGodSkill();
                        initBaifaGodSkill(BaifaGodSkillTime, true);
                    }
                    else CheckBoostLevel(true, 4f, false);
                    break;
                case SwordName.FengMoJian:
                    AddSkillAmount(DictionarySkillTime.FengMoJian);
                    CheckWindBlade();
                    break;
                case SwordName.ShuiJian:
                    AddSkillAmount(DictionarySkillTime.ShuiJian);
                    CheckWaterBlade(true, 0f);
                    break;
                case SwordName.FiveYuanJian:
                    // This case adds no timer itself. Random.Range with int bounds returns 0 to 4,
                    // and each value picks one skill ball, with 4 going to water.
                    isFiveYuanJian = true;
                    var rn = Random.Range(0, 5);
                    switch (rn)
                    {
                        case 0:
                            MeetFireSkillBall();
                            break;
                        case 1:
                            MeetBoostSkillBall();
                            break;
                        case 2:
                            MeetThunderSkillBall();
                            break;
                        case 3:
                            MeetMagnetSkillBall();
                            break;
                        default:
                            MeetWaterSkillBall();
                            break;
                    }

                    break;
                case SwordName.AokiBlade:
                    // The AokiBlade reuses the FengMoJian timer entry.
                    AddSkillAmount(DictionarySkillTime.FengMoJian);
                    CheckCakeBlade();
                    break;
            }
        }
        else
        {
            switch (PublicHolder.Instance.GlobalData.iWeaponIndex)
            {
                case 1:
                    //闪电潜艇的时间和闪电的一致
                    AddSkillAmount(DictionarySkillTime.GuangJian);
                    CheckThunderLv(DictionarySkillTime.GuangJian);
                    break;
                case 2:
                    AddSkillAmount(DictionarySkillTime.LongHaoBi);
                    //龙之王冠的时间和龙之号角的时间一致
                    CheckDragonLv();
                    break;
                default:
                    // Index 3, or any other non-zero index, runs fire rain without extending a
                    // timer.
                    CheckFireRain();
                    break;
            }
        }
    }

    private void SetTimeNonScale()
    {
        // Ends the slow motion started in WeaponAttack and puts attack2 back to normal speed.
        NinjaAnim["attack2"].speed = 1f;
        Time.timeScale = 1f;
    }

    private void NinjaRunTo180()
    {
        // Finishes a flip to the upside-down side. It counts one rolling for the daily mission,
        // sets x rotation to 180 and moves the trail to z -2.
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.RollingTime, 1);
        isRotate = false;
        myTrans.localEulerAngles = new Vector3(180f, 0f, 0f);
        TrailRender.localPosition = new Vector3(0f, 0f, -2f);
        ChangeHeadZDeath(false);
        if (!isOnBoosting) PlayRunAnim();
        else NinjaAnim.GetComponent<Animation>().Play("rush");
    }

    private void NinjaRunTo0()
    {
        PublicHolder.Instance.GlobalData.CurrentDailyMission.AddCurAmount(DMType.RollingTime, 1);
        isRotate = false;
        // Landing right side up also resets jumpCount and isDown, which the 180 flip leaves alone.
        jumpCount = 0;
        isDown = false;
        myTrans.localEulerAngles = new Vector3(0f, 0f, 0f);
        TrailRender.localPosition = new Vector3(0f, 0f, 2f);
        ChangeHeadZDeath(true);
        if (!isOnBoosting) PlayRunAnim();
        else NinjaAnim.GetComponent<Animation>().Play("rush");
    }

    /// <summary>
    /// Spawns a screen-clear effect parented to the main camera at local z 200. It also grants 0.5
    /// s of untouchability and adds to iClearScreenNum.
    /// </summary>
    public void ClearScreen(bool isFireXiaoHei = false, bool isSteveAokiSkin = false)
    {
        NinjaUnattck(0.5f);
        CSAudioControl.singleAudio.PlayAu_ClearScreen();
        GameObject obj = null;
        // The SteveAoki skin flag wins over isFireXiaoHei. Either variant also spawns a second
        // effect at the ninja.
        if (isSteveAokiSkin)
        {
            obj = (GameObject)Instantiate(ObjClearScreen_Music, myTrans.position, Quaternion.identity);
            Instantiate(ObjClearMusic, myTrans.position, Quaternion.identity);
        }
        else if (isFireXiaoHei)
        {
            obj = (GameObject) Instantiate(ObjClearScreen_Fire, myTrans.position, Quaternion.identity);
            Instantiate(ObjClearFire, myTrans.position, Quaternion.identity);
        }
        else obj = (GameObject) Instantiate(ObjClearScreen, myTrans.position, Quaternion.identity);

        obj.transform.parent = Camera.main.transform;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 200f);
        obj.transform.GetComponent<CSClearScreen>().TrNinja = myTrans;
        iClearScreenNum++;
        // The toilet paper effect shows only when the ninja has a roll.
        if (isHaveRoll) PSToiletPaper.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Same as ClearScreen, but with the water prefab, isWaterCircle set and no roll check.
    /// </summary>
    public void WaterBladeClearScreen()
    {
        NinjaUnattck(0.5f);
        CSAudioControl.singleAudio.PlayAu_ClearScreen();
        var obj = (GameObject) Instantiate(ObjWaterBladeClear, myTrans.position, Quaternion.identity);
        obj.transform.parent = Camera.main.transform;
        obj.transform.localEulerAngles = Vector3.zero;
        obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y, 200f);
        obj.transform.GetComponent<CSClearScreen>().TrNinja = myTrans;
        obj.transform.GetComponent<CSClearScreen>().isWaterCircle = true;
        iClearScreenNum++;
    }

    public void NinjaUnattck(float time, bool isInvisible = false)
    {
        // With isInvisible, the body material, head and skirt switch to the transparent shader and
        // start the fade.
        if (isInvisible)
        {
            if (MatNinjaChange != null) MatNinjaChange.shader = shaderTrans;
            NinjaInvisible();
            if (theCurHead != null) theCurHead.GetComponent<Renderer>().material.shader = shaderTrans;
            if (theSkirt != null) theSkirt.GetComponent<Renderer>().material.shader = shaderTrans;
        }

        // Each call overwrites the remaining untouchable time rather than adding to it.
        flUnattackTime = time;
        isUnattackable.Value = true;
    }

    private void NinjaInvisible()
    {
        // Fades alpha from 1 to 0.2 in 0.1 s. NinjaToNormal then waits 1.4 s and fades back over
        // 0.2 s, so the full cycle takes about 1.7 s.
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 1, "to", 0.2f, "time", 0.1f, "onupdate", "UpdateMatAValue", "oncomplete",
                "NinjaToNormal", "oncompletetarget", gameObject));
    }

    private void NinjaToNormal()
    {
        iTween.ValueTo(gameObject,
            iTween.Hash("from", 0.2f, "to", 1f, "time", 0.2f, "delay", 1.4f, "onupdate", "UpdateMatAValue",
                "oncomplete", "ChangeNinjaMaterialToNormal", "oncompletetarget", gameObject));
    }

    private void ChangeNinjaMaterialToNormal()
    {
        // The null checks let the normal shader return even when the head or skirt is missing.
        if (MatNinjaChange != null) MatNinjaChange.shader = shaderNormal;
        if (theCurHead != null) theCurHead.GetComponent<Renderer>().material.shader = shaderNormal;
        if (theSkirt != null) theSkirt.GetComponent<Renderer>().material.shader = shaderNormal;
    }

    private void UpdateMatAValue(float aValue)
    {
        // Only the head and skirt get the grey colour with the new alpha. MatNinjaChange only has
        // its shader swapped.
        if (theCurHead != null)
            theCurHead.gameObject.GetComponent<Renderer>().material.SetColor("_Color",
                new Color(0.5f, 0.5f, 0.5f, aValue));
        if (theSkirt != null) theSkirt.gameObject.GetComponent<Renderer>().material.SetColor("_Color",
            new Color(0.5f, 0.5f, 0.5f, aValue));
    }

    public bool CheckIfBaifaInSkill()
    {
        // Precedence groups this as (Baifa and isPauseCollectSkill) or isBaifaGodSkill, so the god
        // skill flag alone makes it true.
        return PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName == NinjaName.Baifa &&
               PublicHolder.Instance.GlobalData.isPauseCollectSkill || isBaifaGodSkill;
    }
}
