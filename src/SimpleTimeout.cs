/*
 * Survives scene loads and counts how many times it has started. After timeout seconds, it reports
 * a server loading timeout if the same scene is still loaded and the login button is hidden.
 */
using UnityEngine;
using System.Collections;

public class SimpleTimeout : MonoBehaviour
{
    public GameObject loginButton;
    public GameObject disableObj;

    public CSLoading loading;
    public float timeout = 10;

	public  bool disableTimeout = false;
	private int loadedLevel;

    public static int SceneReloadCount = 0;

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		loadedLevel = Application.loadedLevel;
        if (!disableTimeout)
        {
            SceneReloadCount++;
            // From the second counted start on, disableObj is hidden.
            if (SceneReloadCount >= 2)
            {
                if(disableObj != null)
                    disableObj.SetActive(false);
            }

            StartCoroutine(Timeout());
        }
	}

	IEnumerator Timeout ()
	{
        Debug.Log("Scene Reload Try: " + SceneReloadCount);
		yield return new WaitForSeconds (timeout);
		// The object persists across loads, so comparing the level index keeps the timeout from
		// firing after the scene has changed.
		if (Application.loadedLevel == loadedLevel)
		{
			if (loginButton != null && !loginButton.activeSelf)
			{
                if(loading != null)
				    loading.ServerLoadingTimeout ();
			}
		}
	}

}
