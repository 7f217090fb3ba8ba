/*
 * Activates the ninja's in-run skills. Most Check* methods read a duration or count from the ninja
 * in use or its weapon, destroy the previous effect object, instantiate a fresh prefab that
 * follows the ninja, and hand it the values. Many of them then start skillUpgrade's empty soul
 * block for a related time, but only when GlobalData.isPauseCollectSkill is set and skillUpgrade
 * is not already reducing. The shared flag isFiveYuanJian overrides the duration once and is
 * cleared by whichever skill consumes it. The file also drives the pre-game shop item view and the
 * grey/colour shader switches. It handles the scene change as well: GoToNewScene plays the dragon
 * and horn, and ChangeBG retries every 0.2 s until the ninja is free.
 */
using UnityEngine;
using MiniJSON;
using System;
using UnityEngine.UI;

public partial class CSNinja : MonoBehaviour
{
    //chage skill daoju
    public void UpdateOpenItemView()
    {
        // The loop length comes from preGameShopNotifications, so every parallel array indexed
        // here (prices, costs, treasure names, images, buttons, backgrounds) must be at least that
        // long.
        for (int i = 0; i < preGameShopNotifications.Length; i++)
        {
            // Titles below Studen see the full cost; higher titles see 80% of it as a float
            // string, e.g. 100 shows "80" and 33 shows "26.4".
            if (PublicHolder.Instance.GlobalData.Title.Title < NinjaTitle.Studen)
            {
                preGameShopPrices[i].SetText(ListOpenCost[i].ToString());
            }
            else
            {
                preGameShopPrices[i].SetText((ListOpenCost[i] * 0.8f).ToString());
            }
            // Visibility is toggled through localScale rather than SetActive, so the objects stay
            // active. An owned treasure hides the buy button and shows the in-use image with the
            // owned count; with none owned, the buy button shows and the count is 0.
            if (PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ListTreasureName[i]) > 0)
            {
                preGameShopIsUsingImages[i].transform.localScale = Vector3.one;
                preGameShopBuyButtons[i].transform.localScale = Vector3.zero;
                preGameShopIsUsingBkgs[i].localScale = Vector3.one;
                preGameShopNotifications[i].SetNotificationCount(PublicHolder.Instance.GlobalData.Treasure.TreasureAmount(ListTreasureName[i]));
            }
            else
            {
                preGameShopIsUsingImages[i].transform.localScale = Vector3.zero;
                preGameShopBuyButtons[i].transform.localScale = Vector3.one;
                preGameShopIsUsingBkgs[i].localScale = Vector3.zero;
                preGameShopNotifications[i].SetNotificationCount(0);
            }
        }
    }

    //check skill
    private void StartUnattackWarning(float time)
    {
        // Reuses an existing ZhenYuan instead of recreating it, so a repeated warning only
        // re-initialises its timer, always as a non-weapon trigger.
        if (theZhenYuan == null)
        {
            theZhenYuan = Instantiate(ZhenYuan, myTrans.position, Quaternion.identity) as GameObject;
            theZhenYuan.transform.GetComponent<CSFollowPos>().Target = myTrans;
        }
        theZhenYuan.GetComponent<CSBlade_WuMingDao>().InitZhenYuan(time, false);
    }

    /// <summary>
    /// Unlike StartUnattackWarning, this always replaces the ZhenYuan object. An active protect
    /// shield is also removed, after its explosion effect is spawned at the ninja.
    /// </summary>
    private void CheckZhenYuanLv(bool _isWeaponTrigger)
    {
        // The duration comes from the weapon skill time whether or not the trigger came from the
        // weapon.
        float _time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        if (theProShield != null)
        {
            ZhenYuanExp();
            Destroy(theProShield);
        }

        if (theZhenYuan != null)
        {
            Destroy(theZhenYuan);
        }

        theZhenYuan = Instantiate(ZhenYuan, myTrans.position, Quaternion.identity) as GameObject;
        theZhenYuan.transform.GetComponent<CSFollowPos>().Target = myTrans;
        theZhenYuan.GetComponent<CSBlade_WuMingDao>().InitZhenYuan(_time, _isWeaponTrigger);

        // This guard recurs in most skills below: the soul block runs for the skill's time only
        // while collection is paused and no reduction is already running.
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, _time);//time
        //audio
        CSAudioControl.singleAudio.PlayAu_ZhenYuan();
    }

    public void ZhenYuanExp()
    {
        // Instantiate returns Object, hence the cast. The clear-screen effect is handed the ninja
        // transform to work from.
        GameObject _zhenYuanExpEffect = (GameObject)Instantiate(protectExp, myTrans.position, Quaternion.identity);
        _zhenYuanExpEffect.GetComponent<CSClearScreen>().TrNinja = myTrans;
    }

    private void CheckIceSword(bool isWeaponTrigger = false)
    {
        float time = 0f;
        // A weapon trigger uses the weapon's lastTime; otherwise the Water skill's time is used.
        if (isWeaponTrigger)
        {
            BanWeapon _ninjaWeapon = PublicHolder.Instance.GlobalData.ninjaInUse.Weapon;
            time = _ninjaWeapon.lastTime;
        }
        else
        {
            time = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Water);
        }

        if (theIceSword != null)
        {
            Destroy(theIceSword);
        }
        // The prefab is spawned without a position, so it is moved onto the ninja before following
        // starts.
        theIceSword = Instantiate(ObjIceSword) as GameObject;
        theIceSword.transform.position = transform.position;
        theIceSword.GetComponent<CSFollowPos>().Target = transform;
        // isFiveYuanJian is passed in and then cleared, so its effect applies to this cast only.
        theIceSword.GetComponent<CSIceSword>().InitIceBlae(isWeaponTrigger, time, isFiveYuanJian);
        isFiveYuanJian = false;
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, time);//time
    }

    private void CheckWaterBlade(bool isWeaponTrigger, float _time)
    {
        // The water blade object is created once and reused, never destroyed here.
        if (TheWaterBlade == null)
        {
            TheWaterBlade = Instantiate(ObjWaterBlade) as GameObject;
        }

        // The ring count comes from _time: under 12 gives 3, 12 to under 17 gives 4, and otherwise
        // 5, e.g. 15 s gives 4. A weapon trigger ignores this and uses the truncated weapon count.
        int iCount = 3;
        if (!isWeaponTrigger)
        {
            if (_time < 12f)
            {
                iCount = 3;
            }
            else if (_time < 17f)
            {
                iCount = 4;
            }
            else
            {
                iCount = 5;
            }
        }

        TheWaterBlade.GetComponent<IceRing>().TrNinja = myTrans;
        if (isWeaponTrigger)
        {
            TheWaterBlade.GetComponent<IceRing>().ShowIceRings((int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count);
        }
        else
        {
            TheWaterBlade.GetComponent<IceRing>().ShowIceRings(iCount);
        }
        TheWaterBlade.GetComponent<CSFollowPos>().Target = myTrans;
        // Enlarges the ninja collider while the blade is up. Other skills set 50, 100 or 110.
        NinjaColider.radius = 10f;
        isHaveWaterBlade = true;
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
        {
            if (isWeaponTrigger)
            {
                skillUpgrade.StartEmptySoulBlock(true, PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.lastTime);
            }
            else
            {
                // The soul block length is the ring count times 4, not _time, e.g. 4 rings give 16
                // s.
                skillUpgrade.StartEmptySoulBlock(true, iCount * 4);
            }
        }//time* 4
    }

    /// <summary>
    /// Maps a fire duration to a flame count: under 9 gives 2, 9 to under 13 gives 3, 13 to under
    /// 16 gives 4, and anything else gives 5. A NaN fails every comparison and lands on 5.
    /// </summary>
    public int GetFireNum(float _fireTime)
    {
        int _num = 0;
        if (_fireTime < 9f)//is 8s or 9s
        {
            _num = 2;
        }
        else if (_fireTime >= 9f && _fireTime < 13f)
        {
            _num = 3;
        }
        else if (_fireTime >= 13f && _fireTime < 16f)
        {
            _num = 4;
        }
        else
        {
            _num = 5;
        }

        return _num;
    }

    //火焰
    public void CheckFire(bool isWeaponTrigger = false, bool isPhenix = false)
    {
        // Any exception is logged through GlobalData.Logger and not rethrown, so callers continue
        // as if the call returned normally.
        try
        {
            int num = 0;
            float time = 8f;
            if (!isWeaponTrigger)
            {
                if (!isPhenix)
                {
                    time = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Fire);
                }
                else
                {
                    // The phoenix path uses a fixed 50 s, which GetFireNum turns into 5 flames.
                    time = 50f;
                }
                num = GetFireNum(time);
            }
            else
            {
                time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
                num = (int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count;
            }

            // The five-yuan override changes only the duration to 10 s. num was already derived
            // from the earlier time.
            if (isFiveYuanJian)
            {
                time = 10f;
                isFiveYuanJian = false;
            }

            // The clamp also covers weapon counts, e.g. a weapon count of 7 becomes 5 and 1
            // becomes 2.
            num = Mathf.Clamp(num, 2, 5);

            if (FireBuff != null)
            {
                Destroy(FireBuff);
            }
            CSAudioControl.singleAudio.PlayAu_FireGet();

            // Sigui gets the blue fire prefab; every other ninja gets the normal one.
            if (PublicHolder.Instance.GlobalData.ninjaInUse.NinjaName != NinjaName.Sigui)
            {
                FireBuff = Instantiate(PreFireBuff, transform.position, Quaternion.identity) as GameObject;
            }
            else
            {
                FireBuff = Instantiate(PreFireBuff_Blue, transform.position, Quaternion.identity) as GameObject;
            }

            CSSkillFireBuff _sf = FireBuff.GetComponent<CSSkillFireBuff>();
            FireBuff.GetComponent<CSFollowPos>().Target = myTrans;
            _sf.InitFireCount = num;
            _sf.SkillTime = time;
            _sf.TrNinja = myTrans;
            _sf.isWeaponTrigger = isWeaponTrigger;

            if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
                skillUpgrade.StartEmptySoulBlock(true, time);//time
        }
        catch (Exception exception)
        {
            PublicHolder.Instance.GlobalData.Logger(" check fire  exception " + exception.Message, false);
        }
    }

    //金钟罩
    public void CheckProtectShieldLv(DictionarySkillTime _skillType, float time = 0)
    {
        // The shield and ZhenYuan are mutually exclusive, so both are removed first. Here the
        // ZhenYuan goes without its explosion effect.
        if (theZhenYuan != null)
            Destroy(theZhenYuan);
        if (theProShield != null)
            Destroy(theProShield);

        // time defaults to 0 unless the caller passes one. A pending five-yuan flag forces 6.
        if (isFiveYuanJian)
        {
            isFiveYuanJian = false;
            time = 6;
        }

        theProShield = Instantiate(protectShield, myTrans.position, Quaternion.identity) as GameObject;
        CSAudioControl.singleAudio.PlayAu_ThuGet();
        // int Random.Range excludes its maximum, so the shield starts 60 to 199 units right of the
        // hidden ninja marker and is given the ninja's current position as its end point.
        theProShield.GetComponent<CSProShield>().V3StartPos = csBtnManager.TrNinjaPos_NoSeen.position + new Vector3(UnityEngine.Random.Range(60, 200), 0, 0);
        theProShield.GetComponent<CSProShield>().V3EndPos = myTrans.position;
        theProShield.GetComponent<CSProShield>().InitProShield(_skillType, time);
        theProShield.transform.GetComponent<CSFollowPos>().Target = myTrans;

        // Camera follow and ninja movement stop for the 0.25 s shake. iTween's oncomplete calls
        // NinjaMoveAfterShakeCamera on this object to restore them, so that method name must stay
        // in sync with the string.
        csCamera.enabled = false;
        flmoveFactor = 0f;
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 10, "time", 0.25f, "oncomplete", "NinjaMoveAfterShakeCamera", "oncompletetarget", gameObject));
        NinjaColider.radius = 110f;
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, time);//time
    }

    //雷 of not fuzi
    public void CheckThunderLv(DictionarySkillTime _skillType)
    {
        float time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        int textCount = 2;
        // The GuangJian sword or weapon index 1 uses the weapon count clamped to 2..7; everything
        // else uses 3.
        if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.GuangJian || PublicHolder.Instance.GlobalData.iWeaponIndex == 1)
        {
            textCount = (int)PublicHolder.Instance.GlobalData.ninjaInUse.Weapon.count;
            textCount = Mathf.Clamp(textCount, 2, 7);
        }
        else
        {
            textCount = 3;
        }

        if (theThuShield != null)
        {
            Destroy(theThuShield);
        }

        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
        {
            // With a nonzero weapon index and the guard passing, textCount becomes 6. That gives a
            // 6*0.8+2 = 6.8 s block and also changes the count handed to InitThuShield below.
            if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
            {
                if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
                {
                    textCount = 6;
                }
                skillUpgrade.StartEmptySoulBlock(true, (textCount * 0.8f) + 2);
            }
            else
            {
                // IPHONE20 blocks for the weapon time plus 1 s. Other swords use count*0.72+2,
                // e.g. 3 gives 4.16 s.
                if (PublicHolder.Instance.GlobalData.ninjaInUse.SwordName == SwordName.IPHONE20)
                    skillUpgrade.StartEmptySoulBlock(true, time + 1);
                else
                    skillUpgrade.StartEmptySoulBlock(true, (textCount * 0.72f) + 2);
            }
        }

        theThuShield = Instantiate(thuShield, myTrans.position, Quaternion.identity) as GameObject;
        theThuShield.GetComponent<CSFollowPos>().Target = myTrans;
        // isThundering is one of the flags that makes ChangeBG keep retrying.
        isThundering = true;

        theThuShield.GetComponent<CSI_thuShield>().InitThuShield(_skillType, textCount);

        NinjaColider.radius = 50f;
        flCurChaseTime = 0f;
        // While boosting, each shadow is told to stop following the ninja.
        if (isOnBoosting)
        {
            //shadow
            for (int i = 0; i < theShadow.Length; i++)
            {
                theShadow[i].GetComponent<CSNinjaShadowBehaviour>().ShadowNotFollow();
            }
        }
    }

    //恶龙
    private void CallAnotherDragon()//call another dragon
    {
        // The second dragon reuses theDragon2 if it exists. It uses disappear point [1], speed 4
        // and index 2 against the first dragon's [0], 5 and 1, so TrDragonDisPos needs at least
        // two entries.
        if (theDragon2 == null)
        {
            theDragon2 = (GameObject)Instantiate(Dragon, new Vector3(coinCollectionTarget.position.x, coinCollectionTarget.position.y, 0), Quaternion.identity);
        }

        CSI_Dragon dragon = theDragon2.GetComponent<CSI_Dragon>();
        dragon.TrFollowPos = myTrans;
        dragon.TrDisappearPos = TrDragonDisPos[1];
        dragon.fHaveDragonTime = iDragonTime;
        dragon.iHitSpeed = 4;
        dragon.iDragonIndex = 2;
    }

    public void CheckDragonLv()//called by fumo or 水滴
    {
        // Any selected weapon index gives a fixed 16 s; index 0 uses the weapon skill time.
        if (PublicHolder.Instance.GlobalData.iWeaponIndex != 0)
        {
            iDragonTime = 16f;
        }
        else
        {
            iDragonTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        }

        if (theDragon == null)
        {
            theDragon = (GameObject)Instantiate(Dragon, new Vector3(coinCollectionTarget.position.x, coinCollectionTarget.position.y, 0), Quaternion.identity);
        }
        CSAudioControl.singleAudio.PlayAu_SkillGetDoubleDragon();
        CSI_Dragon dragon = theDragon.GetComponent<CSI_Dragon>();
        dragon.TrFollowPos = myTrans;
        dragon.TrDisappearPos = TrDragonDisPos[0];
        dragon.fHaveDragonTime = iDragonTime;
        dragon.iHitSpeed = 5;
        dragon.iDragonIndex = 1;

        // The second dragon is summoned by name after 0.5 s, and the soul block adds the same 0.5
        // s. Renaming CallAnotherDragon would break this call without an error.
        Invoke("CallAnotherDragon", 0.5f);
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, iDragonTime + 0.5f);
    }

    /// <summary>
    /// Replaces any existing TianLun and wires it to the ninja. No duration is passed and no soul
    /// block is started.
    /// </summary>
    public void CheckTianLunLv()
    {
        if (theTianLun != null)
            Destroy(theTianLun);

        theTianLun = (GameObject)Instantiate(TianLun, myTrans.position, Quaternion.identity);
        theTianLun.GetComponent<CSTianLun>().TrNinja = myTrans;
        theTianLun.GetComponent<CSFollowPos>().Target = myTrans;
    }

    //Skill fire rain
    public void CheckFireRain()
    {
        // The initial 8 is overwritten immediately by the weapon skill time.
        float time = 8;
        time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        if (theFireRain != null)
            Destroy(theFireRain);

        theFireRain = Instantiate(ObjFireRain) as GameObject;

        theFireRain.GetComponent<SkyFireGenerator>().BeginSkill(time);

        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, time);//time
    }

    public void CheckMusicRain()
    {
        float time = 8;
        time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        if (theMusicRain != null)
            Destroy(theMusicRain);

        theMusicRain = Instantiate(ObjMusicRain) as GameObject;
        theMusicRain.GetComponent<SkyMusicGenerator>().BeginSkill(time);

        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, time);//time
    }

    private void DisableShadowCamera()
    {
        ObjCameraShadow.SetActive(false);
    }

    //add other buff(subfumo)
    public void CheckBoostLevel(bool isWeaponTrigger = false, float fixTime = 4, bool isBuySkillBallTrigger = false)
    {
        // The particle line is created on first use and its ParticleSystem is fetched by type
        // name, then kept.
        if (ParLine == null)
        {
            GameObject tempGameObject = Instantiate(ObjParLine) as GameObject;
            ParLine = (ParticleSystem)tempGameObject.GetComponent("ParticleSystem");
        }
        CSAudioControl.singleAudio.PlayAu_WindGet();
        float time = 2;
        if (!isWeaponTrigger)
        {
            time = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.Boost);
        }
        else
        {
            time = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        }

        // Only a fixTime of exactly 100 forces 4 s; other values have no effect. After that,
        // five-yuan sets 3 and a bought skill ball adds 1, e.g. both together give 4.
        if (fixTime == 100)
        {
            time = 4f;
        }

        if (isFiveYuanJian)
        {
            isFiveYuanJian = false;
            time = 3;
        }

        if (isBuySkillBallTrigger)
        {
            time++;
        }

        // Cancels a pending DisableShadowCamera so a renewed boost is not cut off by the old one's
        // timer.
        CancelInvoke("DisableShadowCamera");
        // The pre-boost move rate is captured only on first entry, so re-triggering mid-boost
        // keeps the rate saved before boosting.
        if (!isOnBoosting)
        {
            isOnBoosting = true;
            isWaitBoosting = true;
            flPreMoveRate = PublicHolder.Instance.GlobalData.flmoveRate;
        }
        isBoostWeapon = isWeaponTrigger;
        // The boost timer is one second shorter and the soul block one second longer than time,
        // e.g. 5 s gives 4 and 6.
        flHaveBoostTime = time - 1f;
        NinjaColider.radius = 100f;
        flCurChaseTime = 0f;

        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, time + 1.0f);//time
        // A boost cancels an active float skill, and a flying ninja switches to the fall animation
        // and falling state.
        if (HasFloatSkill())
        {
            HideFloat();
            if (isFly)
            {
                NinjaAnim.GetComponent<Animation>().Play("fall");
                isFly = false;
                isDown = true;
            }
        }
    }

    private void CheckWindBlade()
    {
        if (theWindBlade != null)
            Destroy(theWindBlade);

        theWindBlade = Instantiate(ObjWindBlade) as GameObject;
        theWindBlade.transform.position = transform.position;
        theWindBlade.GetComponent<CSFollowPos>().Target = transform;
    }

    private void CheckCakeBlade()
    {
        if (theCakeBlade != null)
            Destroy(theCakeBlade);

        theCakeBlade = Instantiate(ObjCakeBlade) as GameObject;
        theCakeBlade.transform.position = transform.position;
        theCakeBlade.GetComponent<CSFollowPos>().Target = transform;
    }

    /// <summary>
    /// oncomplete target of the shield's camera shake: restores the move factor to 2 and re-enables
    /// camera follow.
    /// </summary>
    private void NinjaMoveAfterShakeCamera()
    {
        flmoveFactor = 2f;
        csCamera.enabled = true;
    }

    /// <summary>
    /// Gold version of CallAnotherDragon. theDragon2 is shared with the normal dragon, so an
    /// existing second dragon is reused whichever prefab it came from.
    /// </summary>
    private void CallAnotherGoldDragon()//call another dragon
    {
        if (theDragon2 == null)//no anohter dragon available
        {
            theDragon2 = (GameObject)Instantiate(Dragon_Gold, new Vector3(coinCollectionTarget.position.x, coinCollectionTarget.position.y, 0), Quaternion.identity);
        }

        CSI_Dragon dragon = theDragon2.GetComponent<CSI_Dragon>();
        dragon.TrFollowPos = myTrans;
        dragon.TrDisappearPos = TrDragonDisPos[1];
        dragon.fHaveDragonTime = iDragonTime;
        dragon.iHitSpeed = 4;
        dragon.iDragonIndex = 2;
    }

    public void CheckGoldDragonLv()//---->called by zhenzhu
    {
        iDragonTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponSkillTime();
        if (theDragon == null)//no current dragon available
        {
            theDragon = (GameObject)Instantiate(Dragon_Gold, new Vector3(coinCollectionTarget.position.x, coinCollectionTarget.position.y, 0), Quaternion.identity);
        }
        CSAudioControl.singleAudio.PlayAu_SkillGetDoubleDragon();
        CSI_Dragon dragon = theDragon.GetComponent<CSI_Dragon>();
        dragon.TrFollowPos = myTrans;
        dragon.TrDisappearPos = TrDragonDisPos[0];
        dragon.fHaveDragonTime = iDragonTime;
        dragon.iHitSpeed = 5;
        dragon.iDragonIndex = 1;

        Invoke("CallAnotherGoldDragon", 0.5f);//delaytime then call anohter dragon
        // The soul block runs 3 s past the dragon time, compared with 0.5 s for the normal
        // dragons.
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
            skillUpgrade.StartEmptySoulBlock(true, iDragonTime + 3.0f);
    }

    public void CheckAutoCoinLv(bool isWeaponTrigger = false)
    {
        // The auto-coin duration is 12 s when five-yuan is pending and 20 s otherwise; no ninja or
        // weapon data is read.
        if (isFiveYuanJian)
        {
            flHaveAutoCoinTime = 12f;
            isFiveYuanJian = false;
        }
        else
        {
            flHaveAutoCoinTime = 20f;
        }

        if (theCoinFollow != null)
        {
            Destroy(theCoinFollow);
        }
        // The prefab is loaded from Resources by name on first use and cached in ObjCoinFollow.
        if (ObjCoinFollow == null)
        {
            ObjCoinFollow = Resources.Load("12CoinFollow", typeof(GameObject)) as GameObject;
        }
        theCoinFollow = Instantiate(ObjCoinFollow, myTrans.position, Quaternion.identity) as GameObject;
        theCoinFollow.transform.GetComponent<CSFollowPos>().Target = myTrans;
        // Turns on global auto coin collection; nothing in this method turns it back off.
        PublicHolder.Instance.GlobalData.isAutoGetCoin = true;
        if (PublicHolder.Instance.GlobalData.isPauseCollectSkill && !skillUpgrade.isReducing)
        {
            skillUpgrade.StartEmptySoulBlock(true, flHaveAutoCoinTime);//time
        }
    }

    /// <summary>
    /// Together with CoinFollowAppear this forms a blink loop: hidden for 0.1 s, shown for 0.2 s,
    /// repeating. It stops only once theCoinFollow becomes null, such as after being destroyed.
    /// </summary>
    private void CoinFollowWarning()
    {
        if (theCoinFollow != null)
        {
            theCoinFollow.SetActive(false);
            Invoke("CoinFollowAppear", 0.1f);
        }
    }

    private void CoinFollowAppear()
    {
        if (theCoinFollow != null)
        {
            theCoinFollow.SetActive(true);
            Invoke("CoinFollowWarning", 0.2f);
        }
    }

    private void CheckEnergyLv()
    {
        // Reloads the score and coin bonuses. Percent values become fractions via *0.01, e.g. 30
        // becomes 0.3.
        Add_Level = PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
        Add_Character = PublicHolder.Instance.GlobalData.ninjaInUse.GetNinjaScoreAdd();
        Add_Weapon = PublicHolder.Instance.GlobalData.ninjaInUse.GetWeaponScoreAdd();
        flEnergyAdd = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.AbsorbEnergy) * 0.01f;
        Add_Coin = PublicHolder.Instance.GlobalData.ninjaInUse.GetTotalCoinAdd() + PublicHolder.Instance.GlobalData.Title.GetLevelAdd();
        fSpecialKillRate = PublicHolder.Instance.GlobalData.ninjaInUse.GetSpecialKillRate() * 0.01f;

        // Index 1 adds 5 and index 2 adds 10 to Add_Other, and index 3 raises the special kill
        // rate by 0.2. Add_Other accumulates, so every call adds again.
        if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 1)
        {
            Add_Other += 5;
        }
        else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 2)
        {
            Add_Other += 10;
        }
        else if (PublicHolder.Instance.GlobalData.iFanTuanIndex == 3)
        {
            fSpecialKillRate += 0.2f;
        }
    }

    private void CheckChaseLv(bool isNextLv = false)
    {
        // Sets both the current and the fixed chase time to the EscapeSpeed skill time.
        fFixChaseTime = flCurChaseTime = PublicHolder.Instance.GlobalData.ninjaInUse.GetSkillTime(SkillName.EscapeSpeed);
    }

    private void ChangeToGreyColor()
    {
        // Sets the global grey factor to fully grey for every shader that reads
        // _NotColor_GreyFactor.
        Shader.SetGlobalFloat("_NotColor_GreyFactor", 1f);
    }

    public void NormalChangeToColor()
    {
        // Only sets starting state for the fade back to colour: the skill trigger is cleared and
        // the grey factor starts at 1.
        isSkillTrigger = false;
        fGreyFactor = 1f;
        isNormalChangeToColor = true;
    }

    public void CircleChangeToColor()
    {
        // Starts the circular return to colour with radius 0, centred on the ninja's current
        // position.
        isSkillTrigger = false;
        isCircleChangeToColor = true;
        fRadius = 0;
        TrCirclePos.position = myTrans.position;
    }

    private void CircleChangeToGrey()
    {
        // Sets the global factor to -1 and starts the grey circle at radius 500 around the ninja.
        Shader.SetGlobalFloat("_NotColor_GreyFactor", -1f);
        isCircleChangeToGrey = true;
        fRadius = 500;
        TrCirclePos.position = myTrans.position;
    }

    /// <summary>
    /// The dragon is parented to the main camera so it moves with the view. The countdown starts
    /// after 1.5 s and the horn after 1.7 s, both invoked by method name. The screen is cleared at
    /// once.
    /// </summary>
    public void GoToNewScene(int distance)
    {
        PublicHolder.Instance.GlobalData.isFireFly = false;
        AdjustDragon();
        TrDragon.gameObject.SetActive(true);
        TrDragon.parent = Camera.main.transform;
        DragonAnim.GetComponent<Animation>().Play("fly");
        DragonAnim.updateColors = true;
        TrDragon.GetComponent<CSDragonMove>().DragonStartToMove();
        Invoke("PlayHornSound", 1.7f);
        NinjaAnim.GetComponent<Animation>().Play("haojiao");
        PlayNinjaHeadAnim(3, 2f);
        iDistance = distance;
        Invoke("NewSceneCountDown", 1.5f);
        ClearScreen(false, false);
    }

    private void PlayHornSound()
    {
        CSAudioControl.singleAudio.PlayAu_Horn();
    }

    private void SelectDragon()
    {
        // Indexes outside 0..DragonKind-2 fall back to 0. The index plus one is cast to DragonName
        // to choose a Transporter slot, and any unmatched name uses slot 0.
        if (iDragonIndex < 0 || iDragonIndex >= PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            iDragonIndex = 0;
        }
        switch ((DragonName)(iDragonIndex + 1))
        {
            case DragonName.BlackDragon:
                TrDragon = Transporter[0];
                DragonAnim = AnimTransporter[0];
                break;
            case DragonName.GreenDragon:
                TrDragon = Transporter[1];
                DragonAnim = AnimTransporter[1];
                break;
            case DragonName.CuteDragon:
                TrDragon = Transporter[2];
                DragonAnim = AnimTransporter[2];
                break;
            case DragonName.Phenix:
                TrDragon = Transporter[3];
                DragonAnim = AnimTransporter[3];
                break;
            case DragonName.Satan:
                TrDragon = Transporter[4];
                DragonAnim = AnimTransporter[4];
                break;
            default:
                TrDragon = Transporter[0];
                DragonAnim = AnimTransporter[0];
                break;
        }
    }

    private void NewSceneCountDown()
    {
        // The countdown bar is built once under hudTopRoot, with zero offsets so it stretches to
        // fill its parent.
        if (theHornCD == null)
        {
            theHornCD = Instantiate(dragonProgressBarPrefab) as GameObject;
            theHornCD.transform.SetParent(hudTopRoot);
            theHornCD.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            theHornCD.transform.localScale = Vector3.one;
            RectTransform rt = theHornCD.GetComponent<RectTransform>();
            rt.anchoredPosition = Vector3.zero;
            rt.offsetMin = Vector2.zero;
            rt.offsetMax = Vector2.zero;
        }
        // The ninja's DragonName minus one is the bar's dragon index; values outside
        // 0..DragonKind-1 become 0.
        int dragonIndex = (int)PublicHolder.Instance.GlobalData.ninjaInUse.DragonName - 1;
        if (dragonIndex < 0 || dragonIndex > PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            dragonIndex = 0;
        }
        theHornCD.gameObject.GetComponent<CSChangeBGCD>().StartCountDown(iDistance, dragonIndex);
    }

    private void ForceBaifaGodSkillFalse()
    {
        isBaifaGodSkill = false;
    }

    public void ChangeBG()
    {
        PublicHolder.Instance.GlobalData.Logger(" change bg  " + isDisableNinjaAction.ToString() + " baifa gold " + isBaifaGodSkill.ToString(), false);
        // A change runs only when the ninja is not boosting, disabled, above y 20, dying,
        // thundering or in the Baifa god skill. It then resets every dragon and scene sequence
        // flag before DragonShow starts the new sequence.
        if (!isOnBoosting && !isDisableNinjaAction && !(myTrans.position.y > 20f) && !isDying && !isThundering && !isBaifaGodSkill)
        {
            HidePressHint();
            EndIniting();
            isChangingBG = true;
            isDragonNinjaDown = false;
            isDragonToNinja = false;
            isDragonBGMoveDown = false;
            isDragonNinjaToPos1 = false;
            isDragonNinjaToPos2 = false;
            isShowOnNewScene = false;
            isDragonOut = false;
            isSceneJump = false;
            isSceneDown = false;
            isScenePlace = false;
            isDisableNinjaAction = true;
            CancelNinjaAction();
            DragonShow();
            myTrans.localEulerAngles = Vector3.zero;
            NinjaAnim.GetComponent<Animation>().Play("fall");
            TrailRender.localPosition = new Vector3(0f, 0f, 2f);
            ChangeHeadZDeath(true);
            // Each successful change adds the dragon score bonus to Add_Other.
            Add_Other += fDragonScoreAdd;
        }
        else
        {
            // Otherwise the blocking states are cut short so the 0.2 s retry can succeed: boost
            // and Baifa timers are zeroed, a ninja above y 20 is made to fall, and rushing ends.
            iChangeBGCount++;

            if (isOnBoosting)
            {
                flHaveBoostTime = 0;
                skillUpgrade.currentTime = 1;
            }

            if (isBaifaGodSkill)
            {
                flBaifaGodSkillTime = 0;
                skillUpgrade.currentTime = 1;
            }

            if (myTrans.position.y > 20f)
            {
                HideFloat();
                NinjaAnim.GetComponent<Animation>().Play("fall");
                isDown = true;
                myTrans.localEulerAngles = Vector3.zero;
                isSkyToOtherSide = false;
            }

            if (isOpenRush)
            {
                fRushingTime = 0f;
            }

            // The counter is not reset in this file, so once it reaches 20 every later retry
            // force-clears the blocking flags.
            if (iChangeBGCount >= 20)
            {
                isOnBoosting = false;
                isDisableNinjaAction = false;
                isDying = false;
                isThundering = false;
                isBaifaGodSkill = false;
            }

            Invoke("ChangeBG", 0.2f);
        }
    }

    private void DragonShow()
    {
        // Starts the dragon's descent toward the ninja and repositions it through AdjustDragon.
        isDragonNinjaDown = true;
        isDragonToNinja = true;
        AdjustDragon();
    }
}
