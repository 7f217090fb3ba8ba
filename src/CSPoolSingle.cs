/*
 * Fills a detail popup for one pool. ShowGroup builds seven reward rows from a fresh AllPoolUnit
 * for the given index, independent of the shared global data, then sets the rank icon and title
 * sprites using the index as a string key.
 */
using UnityEngine;
using UnityEngine.UI;

public class CSPoolSingle : MonoBehaviour {
	// Use this for initialization
	void Start () {

	}
	
    public DynamicImage rankIconImage;
    public Image rankTitleImage;
    public uGUISpriteLibrary rankTitleLibrary;

    public GameObject leagueRewardPrefab;
    public Transform TrMyGroup;
    public RectTransform[] leagueRewardAnchors = new RectTransform[0];

    /// <summary>
    /// leagueRewardAnchors needs at least seven entries. Row i shows AllUnits[i]'s fame and coin
    /// and passes both the row and pool index to the row component.
    /// </summary>
    public void ShowGroup(int _idx)
    {
        for (int i = 0; i < 7; ++i)
        {
            GameObject curObj = (GameObject)Instantiate(leagueRewardPrefab);
            CSGlobalData.AllPoolUnit CurUnit = new CSGlobalData.AllPoolUnit(_idx);
            curObj.transform.SetParent(leagueRewardAnchors[i]);
            curObj.transform.localPosition = new Vector2(0, 0); curObj.transform.localScale = Vector3.one;
            RectTransform reTrans = curObj.GetComponent<RectTransform>();
            reTrans.anchoredPosition = Vector3.zero; reTrans.offsetMin = Vector2.zero; reTrans.offsetMax = Vector2.zero;
            curObj.GetComponent<CSPoolRewardUnit>().ShowPoolRewardUnit(CurUnit.AllUnits[i].Fame, CurUnit.AllUnits[i].Coin, i, _idx);
        }
        rankIconImage.SetSprite(_idx.ToString());
        rankTitleImage.sprite = rankTitleLibrary.GetSpriteByID(_idx.ToString());
    }

	public void ClickCloseSelf() {
        Destroy(gameObject);
	}
}
