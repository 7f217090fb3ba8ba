/*
 * Handles the ninja's mount and the move between scenes. AdjustDragon hides the mount, picks and
 * clamps its index, then gives it a per-kind scale, start position, rotation and target in
 * v3DragonPos before showing it and starting its movement and fly animation. PrepareForNewScene
 * stops the mount animation, and half a second later SceneChange picks the next scene through
 * iSceneIdx and calls InitScene. The texture loaders copy an asset from Resources, unload the
 * loaded original and keep the copy in a field.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public partial class CSNinja : MonoBehaviour
{
    #region 仙女
    void AdjustDragon()
    {
        // Hidden while SelectDragon and the placement below run; it is shown again only after
        // scale, position and rotation are set.
        TrDragon.gameObject.SetActive(false);

        SelectDragon();

        // This 0.5 scale is kept only for BlackDragon; every other case sets 0.4.
        TrDragon.localScale = Vector3.one * 0.5f;

        // The enum value is index + 1, so valid indices run from 0 to DragonKind - 2. With
        // DragonKind 6, indices 0 to 4 are kept and 5 falls back to 0.
        if (iDragonIndex < 0 || iDragonIndex >= PublicHolder.Instance.GlobalData.DragonKind - 1)
        {
            iDragonIndex = 0;
        }

        DragonName theDragonName = (DragonName)(iDragonIndex + 1);
        // Each case parents the mount to the ninja, stores its target in v3DragonPos and starts it
        // at a fixed local position.
        switch (theDragonName)
        {
            case DragonName.BlackDragon:
                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(10, -90, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 10);
                CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
                break;

            case DragonName.GreenDragon:
                TrDragon.localScale = Vector3.one * 0.4f;

                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(-40, -70, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 0);
                CSAudioControl.singleAudio.PlayAu_GreenDragonSound();
                break;

            case DragonName.CuteDragon:
                TrDragon.localScale = Vector3.one * 0.4f;

                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(-35, -100, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 350);
                CSAudioControl.singleAudio.PlayAu_CuteDragonSound();
                break;

            case DragonName.Phenix:
                TrDragon.localScale = Vector3.one * 0.4f;

                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(20, -80, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 0, 350);
                CSAudioControl.singleAudio.PlayAu_PhenixSound();
                break;

            // Unlike the other named cases, this one plays no sound.
            case DragonName.Satan:
                TrDragon.localScale = Vector3.one * 0.4f;

                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(10, -90, -10);
                TrDragon.localPosition = new Vector3(-600, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, 0);
                break;

            // Reached for any enum value not listed above; it starts at x -400 instead of -600.
            default:
                TrDragon.localScale = Vector3.one * 0.4f;

                TrDragon.parent = myTrans;
                v3DragonPos = new Vector3(10, -90, -10);
                TrDragon.localPosition = new Vector3(-400, -600, -10);
                TrDragon.localEulerAngles = new Vector3(0, 180, -10);
                CSAudioControl.singleAudio.PlayAu_BlackDragonSound();
                break;
        }

        TrDragon.gameObject.SetActive(true);

        TrDragon.GetComponent<CSDragonMove>().InitDragon();

        // Only started when idle, so a clip that is already running is not restarted.
        if (!DragonAnim.GetComponent<Animation>().isPlaying)
        {
            DragonAnim.GetComponent<Animation>().Play("fly");
        }
    }
    #endregion

    #region 云彩, 大气层

    void ClearScreenWhenFlyToSky()
    {
        ClearWhenOver(true);
    }

    void PlayCloudMoveAnim()
    {
        ObjCloud.SetActive(true);

        ObjCloud.GetComponent<CSOnEnable>().Show();

        ObjCloud.transform.GetComponent<CSCloudControl>().CloundMove();

        // In operation mode 0 the movement buttons are hidden; NinjaShowOnNewScene enlarges them
        // again in the same mode.
        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            HideMovtionBtns();
        }
    }
    #endregion

    #region 显示场景

    public void DisableCurScene()
    {
        DestroyScene();
    }

    public void ShowDragonSky()
    {
        DestroyScene();

        // Outer scenes are offset by two, so OuterScene needs at least iSceneNum + 3 entries.
        ObjCurOuterScene = Instantiate(OuterScene[iSceneNum + 2]);

        ObjCurOuterScene.transform.parent = Camera.main.transform;
        ObjCurOuterScene.transform.localPosition = Vector3.zero;

        // The loaded texture is copied and the original unloaded at once; only the copy is put on
        // the background material.
        picGameBG = Resources.Load("bg" + iSceneNum, typeof(Texture2D));
        theGameBG = (Texture2D)Instantiate(picGameBG);
        Resources.UnloadAsset(picGameBG);
        GameBG.GetComponent<Renderer>().material.mainTexture = theGameBG;
    }

    void DestroyDragonTexture()
    {
        if (thePic != null)
        {
            Destroy(thePic);
        }

        if (picDragon != null)
        {
            Resources.UnloadAsset(picDragon);
        }
    }

    public void PrepareForNewScene()
    {
        DragonStop();

        // Called by name, so renaming SceneChange breaks this delay without a compile error.
        Invoke("SceneChange", .5f);
    }

    public void NinjaShowOnNewScene()
    {
        iChangeBGCount = 0;

        isDisableNinjaAction = true;

        jumpCount = 0;

        if (PublicHolder.Instance.GlobalData.iOperationMode == 0)
        {
            EnlargeMovtionBtns();
        }
        isShowOnNewScene = true;

        // Removing a handler that is not subscribed leaves the delegate unchanged.
        Add_Other -= fDragonScoreAdd;
    }

    void DragonOut()
    {
        myTrans.localEulerAngles = new Vector3(0, 0, 0);
        NinjaAnim.GetComponent<Animation>().Play("jump");
        // Moving the mount under the camera detaches it from the ninja's transform.
        TrDragon.transform.parent = Camera.main.transform;
        isDisableNinjaAction = true;
        isDragonOut = true;
        isSceneJump = true;
        CheckIfPhenixFireExit();
    }
    #endregion

    #region 场景的改变

    void SceneChange()
    {
        int sceneIdx = 0;

        intSceneChoice++;

        if (iSceneIdx.Length > 2)
        {
            // With 5 entries the limit is (5 + 1) * 0.5 = 3, so intSceneChoice runs 1, 2, 3 and
            // then wraps to 2, giving indices 0, 2, 4, then 2, 4. After the first wrap, choice 1
            // is not reached again.
            if (intSceneChoice > (int)(((iSceneIdx.Length + 1)) * .5f))
            {
                intSceneChoice = 2;
            }

            // The clamp keeps even-step indices inside the array when its length is even.
            sceneIdx = iSceneIdx[Mathf.Clamp((intSceneChoice - 1) * 2, 0, iSceneIdx.Length - 1)];
        }
        else
        {
            // Arrays of two entries or fewer always give scene 0.
            sceneIdx = 0;
        }

        //第几个场景 重新设置一下 这样才不会切换到隐藏场景中 bg2及以后都是隐藏场景
        if (sceneIdx < 0 || sceneIdx > iSceneNum)
        {
            sceneIdx = 0;
        }

        InitScene(sceneIdx);
        // Clears the global shader radius, then puts the line container at y 0 and moves the chase
        // point to that height.
        Shader.SetGlobalFloat("_NotColor_Radius", 0f);
        TrLinesContainer.position = new Vector3(TrLinesContainer.position.x, 0, TrLinesContainer.position.z);
        TrLineChasePoint.position = new Vector3(TrLineChasePoint.position.x, TrLinesContainer.position.y, TrLineChasePoint.position.z);
    }
    #endregion

    void DragonStop()
    {
        DragonAnim.GetComponent<Animation>().Play("stop");
    }

    public void PutTextureOnDragon(int _idx)
    {
        DestroyDragonTexture();
        // The same index picks both the resource and the Transporter entry that gets the copied
        // texture.
        picDragon = Resources.Load("dragon" + _idx, typeof(Texture2D));
        thePic = (Texture2D)Instantiate(picDragon);
        singleNinja.Transporter[_idx].GetComponent<Renderer>().material.mainTexture = (Texture)thePic;
        Resources.UnloadAsset(picDragon);
    }

    void OnApplicationPause()
    {
        // Pauses only in Challenge mode, while gaming and while not already paused (timeScale not
        // 0).
        if (PublicHolder.Instance.GlobalData.theGameMode == GameMode.Challenge && Time.timeScale != 0 && PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming)
        {
            CSBtnManager.singleBtnManager.ClickPauseBtn();
        }
    }
}
