/*
 * Closes the exit dialog and either quits the application or dismisses the dialog. The Start
 * instance holds the dialog prefab and stays in the scene, while other instances are copies that
 * destroy themselves when closed. The static fields are shared by every instance. When a copy is
 * cancelled, it restores the saved time scale and the pause state through the ninja and
 * button-manager singletons.
 */
using UnityEngine;

public class CustomExitDialog : MonoBehaviour {

    public GameObject dialogPrefab;

    public static CustomExitDialog SceneInstance;
    public static bool dialogCloned;
    public static float previousTimescale = 1;

    // Use this for initialization
    void Start()
    {
        // The first instance with a prefab claims the static slot. An instance also claims it if
        // the current holder has no prefab.
        if ((SceneInstance == null && dialogPrefab != null) || 
            (SceneInstance != null && SceneInstance.dialogPrefab == null))
            SceneInstance = this;
    }

    public void OnExitTrue()
    {
        dialogCloned = false;
        Application.Quit();
        // Only copies destroy themselves, so the scene instance that holds the prefab survives.
        if (this != SceneInstance)
            Destroy(this.gameObject);
    }

    public void OnExitFalse()
    {
		dialogCloned = false;
        // Dismissing only does work on copies. On the scene instance it just clears the shared
        // flag.
        if (this != SceneInstance)
        {
            //condition for in-game
            if((CSNinja.singleNinja != null && CSNinja.singleNinja.isDying == false) || CSNinja.singleNinja == null)
            {
                //is gamePause button exist
                if(CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.pauseButton != null && CSBtnManager.singleBtnManager.pauseButton.activeInHierarchy)
                {
                    // In play, the pause button is clicked again and buttons are blocked for half
                    // a second, so the same tap doesn't reopen the menu.
                    Time.timeScale = previousTimescale;
                    //call cancel button
                    CSBtnManager.singleBtnManager.ClickPauseBtn();
                    //close button for 0.5 seconds
                    CSBtnManager.singleBtnManager.DisableBtn(0.5f);
                }
            }

            //condition for over-game
            if(CSNinja.singleNinja != null && CSNinja.singleNinja.isDying == true)
            {
                // After death there is no pause menu to close, so only the time scale, the button
                // block and the pause flag are reset.
                Time.timeScale = previousTimescale;
                //close button for 0.5 seconds
                CSBtnManager.singleBtnManager.DisableBtn(0.5f);
                CSBtnManager.singleBtnManager.isGamePause = false;
            }

            Destroy(this.gameObject);
        }
    }
}
