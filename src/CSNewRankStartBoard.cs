/*
 * Shows the player's current league when the board starts: the pool type's numeric value serves as
 * the sprite id for both the icon and the name image, next to its description. Confirming destroys
 * the board, opening the title menu first during a level-unlock exam.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSNewRankStartBoard : MonoBehaviour {
    public DynamicImage leagueIcon;
    public Image leagueName;
    public uGUISpriteLibrary leagueNameLibrary;
    public Text description;
    // Use this for initialization
    void Start () {
        int leagueId = (int)PublicHolder.Instance.GlobalData.thePoolType;
        leagueIcon.SetSprite(leagueId.ToString());
        leagueName.sprite = leagueNameLibrary.GetSpriteByID(leagueId.ToString());
        description.text = PublicHolder.Instance.GlobalData.GetPoolTypeDescribe();
    }
    public void ClickSure()
    {
        if(PublicHolder.Instance.GlobalData.isLevelUnlockExam)
        {
            CSBtnManager.singleBtnManager.ClickOpenMenuTitle();
        }
        Destroy(gameObject);
    }
}
