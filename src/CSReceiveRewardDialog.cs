/*
 * Keeps at most one floating message at a time: each call destroys the previous one, and a
 * non-empty text spawns a new CSReceivedWord that fades over _showTime. Instance is set in Start.
 */
using UnityEngine;

public class CSReceiveRewardDialog : MonoBehaviour
{
    public GameObject ObjReceivedWord;
    public static CSReceiveRewardDialog Instance;
    

    private GameObject theReceivedWord;

    void Start()
    {

        Instance = this;
    }

    public void ShowReceivedWord(string _show, float _showTime = 2f)
    {
        if (theReceivedWord != null)
        {
            Destroy(theReceivedWord);
        }
        if (!string.IsNullOrEmpty(_show))
        {
            theReceivedWord = (GameObject)GameObject.Instantiate(ObjReceivedWord);
            theReceivedWord.GetComponent<CSReceivedWord>().ShowReceivedWord(_show, _showTime);
        }
    }
}
