/*
 * A reusable leaderboard row is bound to a CSGlobalData.DomainProperty. UpdateView draws the rank,
 * head, title, level, cup count and name, and routes the row's button to ClickDomainInfo. On a
 * tap, CSNinja opens the player's details at once when the entry already holds CharDetails.
 * Otherwise the details are requested from the server after a heartbeat check and optional
 * reconnect, and OnClickFriendBtn parses the reply into CharDetails before opening them. The
 * static sPendingEntry is shared by every row and allows one detail request at a time; it is
 * cleared on reply, on a failed reconnect and on network timeout.
 */
using System.Collections.Generic;
using UnityEngine;
using GameProto;
using MobileClient;

public class CSFriend_Country : CCListItem
{
	public Transform TrMeHint;

	public SpriteText STRank;

	public CSReuseablePicture PSHead;

	public SpriteText STName;

	public SpriteText STNextDistirct;

	public Transform TrYourTitle;

	public PackedSprite PSGoodRank;

	public CCNumericSprite STCup;

	public SpriteText STNinjaLv;

	private uint FriendNinjaIndex;

	private int FriendWeaponPlus;



	private uint FriendNinjaLv = 1u;

	private uint FriendWeaponId = 501u;

	private uint FriendWeaponLv = 1u;

	private int FriendWeaponRank = 1;

	private WeaponLocalizationWrapper weaponTableItem;

	private List<CSGlobalData.FriendDetail> FriendDetail = new List<CSGlobalData.FriendDetail>();

	public UIButton btnFriend;

    /// <summary>
    /// Head sprite suffix last drawn for this row.
    /// </summary>
    public string suffix = string.Empty;

	/// <summary>
	/// Called by the list when this row is rebound; the redraw itself happens in UpdateView.
	/// </summary>
	public override void RefeshItemContent()
	{
        UpdateView();
	}
	
	/// <summary>
	/// Entry drawn last; UpdateView returns early when it is given the same entry again.
	/// </summary>
	protected CSGlobalData.DomainProperty mLastData;

	// Entry whose details are being requested; only one request is outstanding at a time.
	private static CSGlobalData.DomainProperty sPendingEntry;
	
	/// <summary>
	/// Null when the bound data is not a DomainProperty.
	/// </summary>
	public CSGlobalData.DomainProperty DomainProperty
	{
		get
		{
			return mDataHold as CSGlobalData.DomainProperty;
		}
	}
	
	
    public void UpdateView()
    {
        CSGlobalData.DomainProperty domainP = mDataHold as CSGlobalData.DomainProperty;
        if (domainP == null)
        {
            return;
        }
        if (mLastData != null && mLastData == domainP)
        {
            return;
        }
        mLastData = domainP;

        // The local player's row uses live title, head and level data instead of the entry's. It
        // also shows the me-hint marker and uses a white rank font of size 25, against black 20
        // for other rows.
        if (domainP.ID == PublicHolder.Instance.GlobalData.myId)
        {
            TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(PublicHolder.Instance.GlobalData.Title.Title, PublicHolder.Instance.GlobalData.bSpecialTitle);
            PSHead.DoAnim(PublicHolder.Instance.GlobalData.ninjaInUse.Suffix);
            TrMeHint.transform.localScale = Vector3.one;
            STRank.FontColor = Color.white;
            STRank.FontSize = 25;
            STNinjaLv.Text = PublicHolder.Instance.GlobalData.ninjaInUse.NinjaLevel.ToString();
            this.suffix = PublicHolder.Instance.GlobalData.ninjaInUse.Suffix;
        }
        else
        {
            TrMeHint.transform.localScale = Vector3.zero;
            STRank.FontColor = Color.black;
            STRank.FontSize = 20;
            TrYourTitle.GetComponent<CSTitleControl>().ShowTitle(domainP.Title, domainP.bSpecialTitleTag);
            PSHead.DoAnim(domainP.Suffix);
            STNinjaLv.Text = domainP.NinjaLevel.ToString();
            this.suffix = domainP.Suffix;
        }
        STCup.Text = domainP.Cup.ToString();
        // The button delegate is set again on each redraw because the row may now hold a different
        // entry.
        btnFriend.SetInputDelegate(ClickDomainInfo);
        STName.Text = domainP.Name;
        if (!string.IsNullOrEmpty(domainP.NextDistrictName))
        {
            STNextDistirct.Text = ("[" + domainP.NextDistrictName + "]");
            
        }
        else
        {
            STNextDistirct.Text = string.Empty;
        }

        int RankIndex = (int)domainP.Rank;

        // Ranks 1 to 3 show a medal, with frame rank-1 and no text; for example, rank 2 plays
        // frame 1. Ranks above 100 read "100+", and the others show the number.
        if (RankIndex <= 3)
        {
            this.PSGoodRank.transform.localScale = Vector3.one;
            this.PSGoodRank.DoAnim(RankIndex - 1);
            this.STRank.Text = string.Empty;
        }
        else
        {
            this.PSGoodRank.transform.localScale = Vector3.zero;
            if (RankIndex > 100)
            {
                this.STRank.Text = "100+";
            }
            else
            {
                this.STRank.Text = RankIndex.ToString();
            }
        }
    }



	#region ClickDomainInfo
	/// <summary>
	/// Only taps count. If another row's detail request is still pending, the tap is ignored;
	/// otherwise this entry claims sPendingEntry before the request starts.
	/// </summary>
	private void ClickDomainInfo(ref POINTER_INFO ptr)
	{
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if (DomainProperty != null)
			{
				if (DomainProperty.CharDetails == null)
				{
					if (sPendingEntry != null)
					{
						return;
					}
					sPendingEntry = DomainProperty;
					// A request the wait circle gives up on must not block later taps.
					CSCallBackEvent.singleCallBack.onNetworkTimeout -= ClearPendingEntry;
					CSCallBackEvent.singleCallBack.onNetworkTimeout += ClearPendingEntry;
					if (!PublicHolder.Instance.GlobalData.client.HeartBeat())
					{
						PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFriendBtnEntry;
						PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent += OnClickFriendBtnEntry;
						CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
						// Queued outgoing packages are dropped before the reconnect starts.
						PublicHolder.Instance.GlobalData.client.ClearAllSendPackages();
						PublicHolder.Instance.GlobalData.EnableServer(false);
					}
					else
					{
						this.OnClickFriendBtnEntry(true);
					}
				}
				else
				{
					CSNinja.singleNinja.ClickDomainInfo(DomainProperty);
				}
			}
		}
	}

	#region OnClickFriendBtn
	/// <summary>
	/// Continues after an optional reconnect and requests the tapped entry's details by its ID. On
	/// failure the wait circle is simply hidden.
	/// </summary>
	private void OnClickFriendBtnEntry(bool isSuccess)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.NetStatusChangedEvent -= OnClickFriendBtnEntry;
		if (isSuccess)
		{
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
			PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event += OnClickFriendBtn;
			CSCallBackEvent.singleCallBack.isShowWaitCircle = true;
			PublicHolder.Instance.GlobalData.client.GetPlayerDetailInfo(sPendingEntry.ID);
		}
		else
		{
			ClearPendingEntry();
		}
	}

	/// <summary>
	/// Static so that it can serve as the timeout handler without a row instance; it also removes
	/// itself from that event.
	/// </summary>
	private static void ClearPendingEntry()
	{
		CSCallBackEvent.singleCallBack.onNetworkTimeout -= ClearPendingEntry;
		sPendingEntry = null;
	}
	
	/// <summary>
	/// The pending entry is taken and cleared before parsing, so a new tap works as soon as the
	/// reply arrives. Row 0 of tab is a flat list of strings. It holds four cells per ninja kind
	/// (index, level, weapon id, weapon level), then dragon levels starting at cell 28, then the
	/// cup count at cell 33.
	/// </summary>
	private void OnClickFriendBtn(bool isSuccess, DataFormat.Table tab)
	{
		CSCallBackEvent.singleCallBack.isHideWaitCircle = true;
		PublicHolder.Instance.NetworkCallback.Callback_GetPlayerDetailInfo_Event -= OnClickFriendBtn;
		CSGlobalData.DomainProperty entry = sPendingEntry;
		ClearPendingEntry();
		if (isSuccess&&tab!=null&&entry!=null) 
		{
			MobileClient.TableManager tableManager = MobileClient.SystemEnv.GetInstance().GetManager<MobileClient.TableManager>();
			var WeaponTable = tableManager.GetTable<MobileClient.WeaponTable>();
			WeaponLocalizationWrapper weaponTableItem;
			List<CSGlobalData.FriendDetail> FriendDetail = new List<CSGlobalData.FriendDetail>();
			List<ViewDragonInfoData> list = new List<ViewDragonInfoData>();
			CSGlobalData.CharacterDetails charDetails = null;
			uint NinjaIndex = 0;
			int NinjaLevel = 0;
			uint WeaponId = 0;
			uint WeaponLevel = 0;
			uint myCup = 0;
			int weaponPlus = 0;
			int iAdd = 0;
			// Kind j reads cells j*4 to j*4+3, shifted by iAdd. For example, kind 1 reads cells 4
			// to 7, and a kind at or past OriginalNinjaKind reads 6 cells further on.
			for (int j = 0; j < PublicHolder.Instance.GlobalData.NinjaKind; j++)
			{
				if (j >= PublicHolder.Instance.GlobalData.OriginalNinjaKind)
				{
					iAdd = 6;
				}
				if (!uint.TryParse((string)tab.Value[0][j * 4+iAdd], out NinjaIndex))
				{
					NinjaIndex = (uint)0;
				}
				// A ninja index of 0 marks a ninja that is not owned, and the slot is skipped.
				// Unreadable cells fall back to level 0, the default weapon template id, and
				// weapon level 1.
				if (NinjaIndex > 0u)
				{
					if (!int.TryParse((string)tab.Value[0][j * 4 + 1+iAdd], out NinjaLevel))
					{
						NinjaLevel = 0;
					}
					if (!uint.TryParse((string)tab.Value[0][j * 4 + 2+iAdd], out WeaponId))
					{
						WeaponId = (uint)PublicHolder.Instance.GlobalData.weaponTemp_Default.id;
					}
					if (!uint.TryParse((string)tab.Value[0][j * 4 + 3+iAdd], out WeaponLevel))
					{
						WeaponLevel = (uint)1;
					}
					// The weapon's star count comes from its weapon-table record.
					weaponTableItem=new WeaponLocalizationWrapper(WeaponTable.GetRecordByKey(WeaponId));
					weaponPlus= weaponTableItem.Star;
					FriendDetail.Add(new CSGlobalData.FriendDetail((uint)j, NinjaIndex, NinjaLevel, WeaponId, WeaponLevel,weaponPlus));
				}
			}
			uint DragonLevel = 0;
			// Reads DragonKind-1 dragon levels; each positive level adds an entry with the
			// zero-based dragon index.
			for (int i = 0; i < PublicHolder.Instance.GlobalData.DragonKind - 1; i++)
			{
                if (!uint.TryParse((string)tab.Value[0][28 + i], out DragonLevel))
				{
					DragonLevel = (uint)0;
				}
				if (DragonLevel > 0)
				{
					ViewDragonInfoData item = new ViewDragonInfoData
					{
						DragonIndex = (uint)i,
						DragonLevel = DragonLevel
					};
					list.Add(item);
				}
			}
            if (!uint.TryParse((string)tab.Value[0][33],out myCup))
			{
				myCup = (uint)0;
			}
			// The details are cached on the entry, so later taps on it skip the request.
			charDetails = new CSGlobalData.CharacterDetails(FriendDetail, list, myCup);
			entry.CharDetails = charDetails;
			CSNinja.singleNinja.ClickDomainInfo(entry);
		}
	}
	#endregion
	#endregion
}
