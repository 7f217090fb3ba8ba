/*
 * Shows a reward popup. ShowRewardFromTab parses row 0 of a server table and applies currency,
 * weapon, treasure and fame changes to global data. It also collects displayable rewards and sends
 * analytics events. ShowReward lays out up to four reward cards in rewardContainers. If there are
 * no rewards, only the content text is shown, and when that text is empty the dialog destroys
 * itself. The Android back handler is registered once per dialog, tracked by didAddBackEvent.
 * CloseDialog applies any pending fame and title, then destroys the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DataFormat;

public class CSRewardDialog : MonoBehaviour
{
	public Text titleText;
	public Text contentText;
	public Text longContentText;
	public GameObject ObjRewardWeapon;
	public GameObject ObjRewardTreasure;
	public Transform[] rewardContainers = new Transform[0];

	/// <summary>
	/// Maps a reward id to its display value, which is the count for treasures and the level for
	/// weapons.
	/// </summary>
	private Dictionary<int, int> DicReward = new Dictionary<int, int>();
	private bool isFameAdd;
	/// <summary>
	/// Fame and title strings, applied in CloseDialog once a fame reward (id 3) has been displayed.
	/// </summary>
	private string sFame;
	private string sTitle;

	private bool didAddBackEvent;

	public void ShowRewardFromTab(Table tab, string _content)
	{
		// Registered before parsing; it is removed again if the dialog later destroys itself
		// for empty content.
		AndroidBackButtonHandler.Instance.AddEvent(CloseDialog);
		didAddBackEvent = true;

		DicReward.Clear();
		// These defaults come from fields 3 and 4, and a later id 3 group overwrites them.
		sFame = tab.Value[0][3];
		sTitle = tab.Value[0][4];
		int _idx = 0;
		int _num = 0;
		
		#region Analytics Key Support
		Dictionary< string, string > analyticsDictionary = new Dictionary< string,  string >();
		analyticsDictionary.Add("event", "transaction");
		analyticsDictionary.Add("event_type", "system_reward");
		analyticsDictionary.Add("event_subtype", AnalyticsEventVariables.systemActionSubtype);

		int rewardCount = 1;
		int analytic_gainedSilver = 0;
		int analytic_gainedJade = 0;
		int analytic_gainedFish = 0;
		int analytic_gainedXP = 0;
		
		// Field 3 also feeds xp_change, which is reported only when it parses as a positive
		// number.
		int.TryParse(tab.Value[0][3], out analytic_gainedXP);

		// After index 0 the fields come in groups of four: the id at i, a count at i+1, then i+2
		// and i+3, whose meaning depends on the id. A group is read only if its id parses and all
		// four fields exist. Example: with FieldCount 7 only the group at 1 is read, because the
		// group at 5 would need field 8.
		for(int i = 1; i < tab.FieldCount; i += 4)
		{
			if( int.TryParse(tab.Value[0][i], out _idx) && i + 3 < tab.FieldCount )
			{
				if(PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(_idx))
				{
					ulong _weaponUID = 0;
					// For weapons, field i+2 is the unique id and field i+3 the level, which
					// defaults to 1. A group whose unique id does not parse is skipped entirely.
					if(!ulong.TryParse(tab.Value[0][i + 2], out _weaponUID))
					{
						continue;
					}
					int nLv = 1; 
					if(!int.TryParse(tab.Value[0][i + 3], out nLv)){
						nLv = 1;
					}
					PublicHolder.Instance.GlobalData.list_BanWeaponTemp.Add(new BanWeaponTemp(_idx, nLv, _weaponUID));
					AddRewardToDic(_idx, nLv);
				}
				else if(System.Enum.IsDefined(typeof(TreasureName), (TreasureName)_idx))
				{
					// Only a positive count at i+1 puts the treasure into the displayed rewards
					// and the item list. The bank, fame and treasure updates below run even when
					// this check fails.
					if( int.TryParse(tab.Value[0][i + 1], out _num) && _num > 0 )
					{
						AddRewardToDic(_idx, _num);

						string analyticsType;
						if(!IDToEnglishDatabase.database.TryGetValue(_idx, out analyticsType))
						{
							analyticsType = "id" + _idx;
						}

						// Silver, jade and fish get their item entries below, using the change in
						// bank balance rather than the parsed count.
						if(_idx != 2 && _idx != 1 && _idx != 4) // not coin, jade or fish
						{
							analyticsDictionary.Add("item_" + rewardCount + "_gained", analyticsType);
							analyticsDictionary.Add("item_" + rewardCount + "_gained_qty", _num.ToString());
							rewardCount++;
						}
					}

					if(_idx == 2)
					{
						// The gain is the balance after the reset with field i+3 minus the balance
						// before it. Example: 100 coins before and 150 after log a quantity of 50.
						int orgCoins = (int)PublicHolder.Instance.GlobalData.Bank.Coins;
						PublicHolder.Instance.GlobalData.Bank.ResetCoin(tab.Value[0][i + 3], true);
						int lastCoins = (int)PublicHolder.Instance.GlobalData.Bank.Coins;

						analyticsDictionary.Add("item_" + rewardCount + "_gained", "silver");
						analyticsDictionary.Add("item_" + rewardCount + "_gained_qty", (lastCoins - orgCoins).ToString());
						rewardCount++;

						analytic_gainedSilver += (lastCoins - orgCoins);
					}
					else if(_idx == 1)
					{
						int orgCoins = (int)PublicHolder.Instance.GlobalData.Bank.Jades;
						PublicHolder.Instance.GlobalData.Bank.ResetJade(tab.Value[0][i + 3], true);
						int lastCoins = (int)PublicHolder.Instance.GlobalData.Bank.Jades;

						analyticsDictionary.Add("item_" + rewardCount + "_gained", "jade");
						analyticsDictionary.Add("item_" + rewardCount + "_gained_qty", (lastCoins - orgCoins).ToString());
						rewardCount++;

						analytic_gainedJade += (lastCoins - orgCoins);
					}
					else if(_idx == 4)
					{
						int orgCoins = (int)PublicHolder.Instance.GlobalData.Bank.Fishs;
						PublicHolder.Instance.GlobalData.Bank.ResetFish(tab.Value[0][i + 3]);
						int lastCoins = (int)PublicHolder.Instance.GlobalData.Bank.Fishs;

						analyticsDictionary.Add("item_" + rewardCount + "_gained", "Goldfish");
						analyticsDictionary.Add("item_" + rewardCount + "_gained_qty", (lastCoins - orgCoins).ToString());
						rewardCount++;

						analytic_gainedFish += (lastCoins - orgCoins);
					}
					else if(_idx == 3)
					{
						// For id 3, field i+3 becomes the fame and field i+2 the title, replacing
						// the defaults.
						sFame = tab.Value[0][i + 3];
						sTitle = tab.Value[0][i + 2];
					}
					else
					{
						PublicHolder.Instance.GlobalData.Treasure.Reset(tab.Value[0][i], tab.Value[0][i + 3]);
					}
				}
			}
		}

		if(DicReward.Count > 0)
		{
			ShowReward(DicReward, sFame, sTitle, _content);
		}
		else
		{
			ShowContentInMiddle(_content);
		}

		// Analytic Event Send
		if(analytic_gainedSilver > 0)
		{
			analyticsDictionary.Add("sc1_change", analytic_gainedSilver.ToString());
		}
		if(analytic_gainedJade > 0)
		{
			analyticsDictionary.Add("hc1_change", analytic_gainedJade.ToString());
		}
		if(analytic_gainedFish > 0)
		{
			analyticsDictionary.Add("sc2_change", analytic_gainedFish.ToString());
		}
		if(analytic_gainedXP > 0)
		{
			analyticsDictionary.Add("xp_change", analytic_gainedXP.ToString());
		}

		// The friend id is added before both events below, so each event carries it. It is then
		// cleared so it is used only once.
		if(!string.IsNullOrEmpty(AnalyticsEventVariables.systemActionFriendID))
		{
			analyticsDictionary.Add("friend_id", AnalyticsEventVariables.systemActionFriendID);
			AnalyticsEventVariables.systemActionFriendID = string.Empty;
		}

		// The system reward event is sent only when a subtype is set, and the subtype is cleared
		// after sending.
		if(!string.IsNullOrEmpty(AnalyticsEventVariables.systemActionSubtype))
		{
			SwrveComponent.Instance.SDK.NamedEvent("transaction.system_reward." + AnalyticsEventVariables.systemActionSubtype, analyticsDictionary);
			AnalyticsEventVariables.systemActionSubtype = string.Empty;
		}

		if(!string.IsNullOrEmpty(AnalyticsEventVariables.activityID))
		{
			// The quest event reuses the same dictionary: it rewrites the event fields and drops
			// the subtype, so the item and currency entries are sent again under
			// gameplay.quest_claim.
			analyticsDictionary[ "event" ] = "gameplay";
			analyticsDictionary[ "event_type" ] = "quest_claim";
            analyticsDictionary.Remove( "event_subtype" );
			analyticsDictionary.Add("quest_id",  AnalyticsEventVariables.activityID);
			analyticsDictionary.Add("reward_claimed", "1");

			SwrveComponent.Instance.SDK.NamedEvent("gameplay.quest_claim", analyticsDictionary);

			AnalyticsEventVariables.activityID = string.Empty;
		}
		#endregion
	}

	private void AddRewardToDic(int _type, int _num)
	{
		
		// Later entries with an already-present id are ignored, so the first parsed value wins.
		if(!DicReward.ContainsKey(_type))
		{
			DicReward.Add(_type, _num);
		}
	}

	public void ShowReward(Dictionary<int, int> _dic, string _sfame, string _stitle, string _content)
	{
		// Skips registration when ShowRewardFromTab has already added the handler.
		if(!didAddBackEvent)
		AndroidBackButtonHandler.Instance.AddEvent(CloseDialog);
		didAddBackEvent = true;

		int nCount = _dic.Count;
		// At most four cards are shown. rewardContainers must hold at least that many entries, or
		// as many as there are rewards when there are fewer than four.
		nCount = Mathf.Clamp(nCount, 0, 4);
		
		sFame = _sfame;
		sTitle = _stitle;
		
		if(nCount > 0)
		{
			foreach(var ele in rewardContainers)
			{
				ele.gameObject.SetActive(false);
			}

			ShowCount(nCount);

			int startIdx = 0;
			foreach(KeyValuePair<int, int> element in _dic)
			{
				// An id 3 entry arms the fame and title update in CloseDialog.
				if(element.Key == 3)
				{
					isFameAdd = true;
				}

				GameObject ele = null;
				// Weapon ids get a weapon card showing the level, and every other id gets a
				// treasure card showing the count. Each card is stretched to fill its container.
				if(PublicHolder.Instance.GlobalData.IsWeaponIDCorrect(element.Key))
				{
					ele = Instantiate(ObjRewardWeapon) as GameObject;
					rewardContainers[startIdx].gameObject.SetActive(true);
					ele.transform.SetParent( rewardContainers[startIdx] );
					ele.transform.localPosition = new Vector2(0f, 0f);
                    ele.transform.localScale = Vector3.one;
					
					var tmpRect = ele.GetComponent<RectTransform>();
					tmpRect.anchoredPosition = Vector3.zero;
					tmpRect.offsetMin = tmpRect.offsetMax = Vector2.zero;
					ele.GetComponent<CSRewardWeapon>().ShowWeapon(element.Key, element.Value);
				}
				else
				{
					ele = Instantiate(ObjRewardTreasure) as GameObject;
					rewardContainers[startIdx].gameObject.SetActive(true);
					ele.transform.SetParent( rewardContainers[startIdx] );
					ele.transform.localPosition = new Vector2(0f, 0f);
                    ele.transform.localScale = Vector3.one;

					var tmpRect = ele.GetComponent<RectTransform>();
					tmpRect.anchoredPosition = Vector3.zero;
					tmpRect.offsetMin = tmpRect.offsetMax = Vector2.zero;
					ele.GetComponent<CSRewardTreasure>().ShowTreasure(element.Key, element.Value);
				}
				if(ele != null)
				{
					++startIdx;
					// Stops after the fourth card, even if the dictionary holds more entries.
					if(startIdx > 3)
					{
						break;
					}
				}
			}
		}
		else
		{
			ShowContentInMiddle( _content );
		}
	}

	private void ShowContentInMiddle(string _content)
	{
		if(!string.IsNullOrEmpty(_content))
		{
			longContentText.transform.localPosition = new Vector3(0f, -5, -5f);

			longContentText.text = _content;
		}
		else
		{
			// With no rewards and no text there is nothing to show, so the dialog removes its back
			// handler and destroys itself.
			if(didAddBackEvent)
			AndroidBackButtonHandler.Instance.RemoveLastEvent();
			didAddBackEvent = false;
			Destroy(gameObject);
		}
	}

	public void ShowTitleContent(string _title, string _content)
	{
		if(titleText != null)
		{
			titleText.text = _title;
		}
		if(contentText != null)
		{
			contentText.text = _content;
		}
	}

	private void ShowCount(int _count)
	{
		for(int i = 0; i < rewardContainers.Length; i ++)
		{
			if(i < _count)
			{
				rewardContainers[i].gameObject.SetActive(true);
			}
			else
			{
				rewardContainers[i].gameObject.SetActive(false);
			}
		}
	}

	public void CloseDialog()
	{
		if(didAddBackEvent)
		AndroidBackButtonHandler.Instance.RemoveLastEvent();

		// Fame and title are applied only if a fame card was shown and both strings are non-empty.
		// A true result from the update triggers the level-up call.
		if(isFameAdd)
		{
			if(!string.IsNullOrEmpty(sFame) && !string.IsNullOrEmpty(sTitle))
			{
				if(PublicHolder.Instance.GlobalData.Title.ResetTitleAndFame(sFame, sTitle))
				{
					CSNinja.singleNinja.InitLevelUp();
				}
			}
		}

		PublicHolder.Instance.GlobalData.Bank.OnChange();
		CSBtnManager.singleBtnManager.CheckMenuNewLogoState();

		Destroy(gameObject);
	}
}
