/*
 * A list row that shows one friend's ninja head, name and level, plus the weapon picture, the
 * weapon level and up to five weapon stars. All of it is filled from the data object held by the
 * list item.
 */
using UnityEngine;

public class FriendWindowDetail : CCListItem {

    public CSReuseablePicture NinjaHead;
    public CSReuseablePicture NinjaName;
    public SpriteText NinjaLv;

    public BanResourceTexture WeaponPic;
    public SpriteText WeaponLv;
    public Transform[] TrPSStars;

    protected CSGlobalData.FriendDetail mLastData = null;

    // Use this for initialization
    void Start () {
        
	
	}
	
    public override void RefeshItemContent()
    {
        UpdateView();
    }
	public void UpdateView ()
    {
        CSGlobalData.FriendDetail data = mDataHold as CSGlobalData.FriendDetail;

        if (data == null)
        {
            return;
        }
        // Skips the redraw when the held data equals the last data drawn, so repeated refreshes of
        // an unchanged row do no work.
        if (mLastData == data && mLastData != null)
        {
            return;
        }

        mLastData = data;

        // Rows whose ninja index is above 6 draw nothing, but they still count as drawn through
        // mLastData.
        if (data.NinjaIndex <= 6u)
        {
            NinjaHead.DoAnim(data.Suffix);
            this.NinjaName.DoAnim(data.Suffix);
            NinjaLv.Text = "Lv " + data.NinjaLv.ToString();

            WeaponPic.Load(PublicHolder.Instance.GlobalData.GetWeaponPicByID((int)data.WeaponId));

            WeaponLv.Text = "Lv " + data.WeaponLv.ToString();

            // There are five star slots. For example, WeaponStar 3 shows stars 0–2 at full scale
            // and hides stars 3 and 4 by scaling them to zero. TrPSStars must hold at least five
            // entries.
            for (int i = 0; i <= 4; i++)
            {
                if (i < data.WeaponStar)
                {
                    TrPSStars[i].localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    TrPSStars[i].localScale = new Vector3(0, 0, 0);
                }
            }
            
        }

    }
}
