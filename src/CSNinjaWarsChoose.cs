/*
 * Lets the player pick classic or speed mode for Ninja Wars from a panel pinned to the main
 * camera. Starting a mode sets the global speed flag and switches to GameMode.Battle. It then
 * shows the menu, sets up game background 13 and closes this picker along with the ninja-war
 * interface and entry. Speed mode first needs a best score of at least 500000, and the first pick
 * after unlocking only shows an intro object and stores flags through CSDataTool.
 */
using UnityEngine;

public class CSNinjaWarsChoose : MonoBehaviour
{
    public Vector3 vPosOnCamera;
    public SpriteText ClassNum;
    public SpriteText WindNum;
    public GameObject ObjUnlockSpeedMode;
    public GameObject ObjOpenSpeedMode;

    void Start()
    {
        transform.parent = Camera.main.transform;
        transform.localPosition = vPosOnCamera;
    }
    
    void Update()
    {
    }
    
    void ClickClassicMode()
    {
        // Ignored while the button manager reports isBtnNotWork; ClickWindMode uses the same gate.
        if (CSBtnManager.singleBtnManager.isBtnNotWork) {
            return;
        }
        CSBtnManager.singleBtnManager.DisableBtn(0.5f);
        PublicHolder.Instance.GlobalData.isSpeedMode = false;
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Battle;
        CSBtnManager.singleBtnManager.ShowMenu2Items();
        // Same background index 13 that CSNinjaWars loads as "bg" + 13.
        CSNinja.singleNinja.InitGameBG(13, true);

        CSBtnManager.singleBtnManager.hideNinjaWarInterface();
        CSBtnManager.singleBtnManager.hideNinjaWarEntry();
        if(gameObject!=null)
        {
            Destroy(gameObject);
        }
	}
    
    void ClickWindMode()
    {
        if (CSBtnManager.singleBtnManager.isBtnNotWork) {
            return;
        }
        // Below a best score of 500000, isSpeedModeOpen is still written as "1", the unlock object
        // is shown and the picker closes without changing the mode.
        if (!CheckIfUnlockSpeedMode()) {
            CSDataTool.Instance.SetString("isSpeedModeOpen", "1", true);
            Instantiate(ObjUnlockSpeedMode);
            if (gameObject != null) {
                Destroy(gameObject);
            }
            return;
        }
        // isEnterSpeedMode defaults to "0", so the first unlocked pick only records the flag and
        // shows the open object. The next pick falls through and starts speed mode.
        if (CSDataTool.Instance.GetString("isEnterSpeedMode", "0", true) == "0") {
            CSDataTool.Instance.SetString("isEnterSpeedMode", "1", true);
            CSDataTool.Instance.SetString("isSpeedModeOpen", "1", true);
            Instantiate(ObjOpenSpeedMode);
            if (gameObject != null) {
                Destroy(gameObject);
            }
            return;
        }
 
        // From here the steps match ClickClassicMode, except that isSpeedMode is set to true.
        CSBtnManager.singleBtnManager.DisableBtn(0.5f);
        PublicHolder.Instance.GlobalData.isSpeedMode = true;
        PublicHolder.Instance.GlobalData.theGameMode = GameMode.Battle;
        CSBtnManager.singleBtnManager.ShowMenu2Items();
        CSNinja.singleNinja.InitGameBG(13, true);

        CSBtnManager.singleBtnManager.hideNinjaWarInterface();
        CSBtnManager.singleBtnManager.hideNinjaWarEntry();
        if (gameObject != null) {
            Destroy(gameObject);
        }
	}
    
    void ClickCloseNinjaWarChoose()
    {
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
	}
    
    public void SetPlayNum(int _classnum, int _windnum)
    {
        ClassNum.Text = _classnum.ToString();
        WindNum.Text = _windnum.ToString();
    }

    private bool CheckIfUnlockSpeedMode() {
        return PublicHolder.Instance.GlobalData.totalBestScore >= 500000;
    }
}
