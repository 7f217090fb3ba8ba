/*
 * A scroll-list row for one past battle. On refresh it casts the held data to a history entry and,
 * if one is there, shows the opponent's title, head picture, UTF-8 decoded nickname and score,
 * plus the coin, cup and fish gains.
 */
using UnityEngine;
using System.Text;
public class NinjaWarHistoryDetail : CCListItem {

    public Transform TrCoTitle;
    public CSReuseablePicture PSHead;

    private TitleName coTitle;
    private NinjaName coHead;

    public SpriteText coName;
    public CCNumericSprite MyScore;
    public PackedSprite WinCoinJade;
    public SpriteText coin;
    public SpriteText cup;
    public SpriteText fish;
	void Start () {
	
	}

    void Update () {
	
	}

    public override void RefeshItemContent()
    {
        UpdateView();
    }
    public void UpdateView()
    {
        CSGlobalData.NinjaWarHistoryDetail data = mDataHold as CSGlobalData.NinjaWarHistoryDetail;
        if (data == null)
        {
            return;
        }
        coTitle = (TitleName)data.title;
        coHead = (NinjaName)data.ninjaIndex;
        TrCoTitle.GetComponent<CSTitleControl>().ShowTitle(coTitle, 0, true);
        PSHead.DoAnim(data.Suffix);
        coName.Text = Encoding.UTF8.GetString(data.NickName);
        MyScore.Text = data.myScore.ToString();
        // costMode 1 shows frame 0 of the sprite and costMode 2 shows frame 1. Any other value
        // leaves the sprite on whatever frame it already shows.
        if (data.costMode == 1)
        {
            WinCoinJade.DoAnim(0);
        }
        else if (data.costMode == 2)
        {
            WinCoinJade.DoAnim(1);

        }
        // All three gains are shown with a leading plus sign, as on the win screen.
        coin.Text = "+" + data.Reword.ToString();
        cup.Text = "+" + data.cupCount.ToString();
        fish.Text = "+" + data.pvpScore.ToString();
        
    }

    public void WinResult(GameProto.PvpCompleteData _myData, GameProto.PvpCompleteData _coData, int _errorCode, byte[] _coNickname)
    {
        
    }
    public void LoseResult(GameProto.PvpCompleteData _myData, GameProto.PvpCompleteData _coData, int _errorCode, byte[] _coNickname)
    {
        
    }


}
