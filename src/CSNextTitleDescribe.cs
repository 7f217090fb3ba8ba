/*
 * Displays a preview of the next title. Start registers the back-button close, spawns the ability
 * prefab for the next title index and fills the text and image from the title data.
 */
using UnityEngine;
using DataFormat;
using UnityEngine.UI;

public class CSNextTitleDescribe : MonoBehaviour {
    [Header("uGUI Port Variables")]
    public Text nextTitleDescription1;
    public Text nextTitleDescription2;
    
    public Transform nextTitleAbilityContainer;
    public Image nextTitleImage;
    public uGUISpriteLibrary ninjaTitleLibrary;
    
    public GameObject[] nextTitleAbility;
    
    [Header("Other Variables")]
    public Vector3 vPosOnCamera;
    
    // Use this for initialization
    void Start () {
        AndroidBackButtonHandler.Instance.AddEvent(ClickCloseNextTitle);
        // The index is clamped to the last prefab, so the final entry is reused at the top. For
        // example, with 5 prefabs and a current title value of 4, index 5 becomes 4.
        int title = (int)PublicHolder.Instance.GlobalData.Title.Title + 1;
        if (title >= nextTitleAbility.Length) {
            title = nextTitleAbility.Length - 1;
        }
        GameObject theNewTitleReward = Instantiate(nextTitleAbility[title]) as GameObject;
        theNewTitleReward.transform.SetParent (nextTitleAbilityContainer.transform);
        theNewTitleReward.transform.localPosition = new Vector2(0f, 0f);
        theNewTitleReward.transform.localScale = Vector3.one;
        RectTransform rayContainer = theNewTitleReward.GetComponent<RectTransform>();
        rayContainer.anchoredPosition = Vector3.zero;
        rayContainer.offsetMin = Vector2.zero;
        rayContainer.offsetMax = Vector2.zero;
        ShowNextTitle();
    }
    
    void ShowNextTitle()
    {
        nextTitleDescription1.text = PublicHolder.Instance.GlobalData.Title.GetNextTitleDesAndLevel();

        // The sprite id is NextTitle's numeric value as text, taken from the title data instead of
        // the clamped prefab index.
        nextTitleImage.sprite = ninjaTitleLibrary.GetSpriteByID(((int)PublicHolder.Instance.GlobalData.Title.NextTitle).ToString());

        nextTitleDescription2.text = PublicHolder.Instance.GlobalData.Title.GetNextUnlockDes();
    }
    
    /// <summary>
    /// Pops the handler pushed in Start, then destroys the preview.
    /// </summary>
    public void ClickCloseNextTitle()
    {
        AndroidBackButtonHandler.Instance.RemoveLastEvent();
        Destroy(gameObject);
    }
}
