/*
 * Shows the time left to GlobalData.NextCompetitionBonusTime, along with the player's current
 * league icon and name. Both are refreshed every 20th frame and once 0.2 seconds after Start. When
 * the countdown passes, it asks CSNinja to rebuild the rank competition and deactivates itself.
 * The click handler opens the ranking rules panel.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class CSRankNextBonusCD : MonoBehaviour
{
    public Text timeLeft;
    /// <summary>
    /// Instantiated full-screen under the menu root by ClickShowRankRewardNum.
    /// </summary>
    public GameObject rankingRulesPrefab;
    public GameObject rankImage;
    public Text rankText;
    /// <summary>
    /// UpdateRank indexes this from 0 to 7, so it needs at least eight sprites.
    /// </summary>
    public Sprite[] rankImages;

    private bool updated;

    void Start()
    {
        // The label stays empty until the delayed first UpdateRank runs.
        rankText.text = string.Empty;
        StartCoroutine(UpdateRankOnStart(0.2f));
    }

    void Update()
    {
        if (Time.frameCount % 20 == 0)
        {
            TimeSpan _theTimeDiffSeconds = PublicHolder.Instance.GlobalData.NextCompetitionBonusTime - DateTime.Now;
            UpdateRank();
            string _timeLeft = string.Empty;
            // A day or more shows only days and hours, e.g. 2 days 0 hours gives 2, word 5, 0,
            // word 2. Shorter times follow the other branches: hours with padded minutes, minutes
            // with padded seconds, then padded seconds alone.
            if (_theTimeDiffSeconds.TotalDays >= 1)
            {
                _timeLeft += _theTimeDiffSeconds.Days.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[5];
                if (_theTimeDiffSeconds.TotalHours >= 1)
                {
                    _timeLeft += _theTimeDiffSeconds.Hours.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[2];
                }
            }
            else if (_theTimeDiffSeconds.TotalHours >= 1)
            {
                _timeLeft += _theTimeDiffSeconds.Hours.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[2];
                _timeLeft += _theTimeDiffSeconds.Minutes.ToString().PadLeft(2, '0') + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[3];
            }
            else if (_theTimeDiffSeconds.TotalMinutes >= 1)
            {
                _timeLeft += _theTimeDiffSeconds.Minutes.ToString() + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[3];
                _timeLeft += _theTimeDiffSeconds.Seconds.ToString().PadLeft(2, '0') + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[4];
            }
            else if (_theTimeDiffSeconds.TotalSeconds >= 0)
            {
                _timeLeft += _theTimeDiffSeconds.Seconds.ToString().PadLeft(2, '0') + PublicHolder.Instance.WordsInNinja.StrWordsInRankBonus[4];
            }
            else
            {
                // Clears hasInitRankList before UpdateRankCompetition, then refreshes the league
                // display and deactivates; the label ends up empty.
                CSNinja.singleNinja.hasInitRankList = false;
                CSNinja.singleNinja.UpdateRankCompetition(); 
                UpdateRank();
                gameObject.SetActive(false);
            }
            timeLeft.text = _timeLeft;
        }
    }

    IEnumerator UpdateRankOnStart(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        UpdateRank();
        updated = true;
    }

    /// <summary>
    /// A click while the hint background TrRankNextCDBg is visible hides it and stores IsRankNextCD
    /// as 1 in PlayerPrefs.
    /// </summary>
    public void ClickShowRankRewardNum()
    {
        UpdateRank();
        if (CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.TrRankNextCDBg.gameObject.activeInHierarchy)
        {
            CSBtnManager.singleBtnManager.TrRankNextCDBg.gameObject.SetActive(false);
            PlayerPrefs.SetInt("IsRankNextCD", 1);
        }
        GameObject _theRankReward = (GameObject)Instantiate(rankingRulesPrefab);
        // Zeroing the offsets stretches the rules panel to fill menuRoot.
        _theRankReward.transform.SetParent(CSBtnManager.singleBtnManager.menuRoot.transform);
        _theRankReward.transform.localScale = Vector3.one;
        _theRankReward.transform.localPosition = Vector3.zero;
        RectTransform _rank = _theRankReward.GetComponent<RectTransform>();
        _rank.anchoredPosition = Vector3.zero;
        _rank.offsetMin = Vector2.zero;
        _rank.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Maps the pool type's enum name to a sprite and an English label; an unknown name gets sprite
    /// 0 and an empty label.
    /// </summary>
    public void UpdateRank()
    {
        string theCurrentLevel = PublicHolder.Instance.GlobalData.thePoolType.ToString();
        switch (theCurrentLevel)
        {
            case "Xinshou0":
                rankImage.GetComponent<Image>().sprite = rankImages[0];
                rankText.text = "Novice";
                break;
            case "Qingtong1":
                rankImage.GetComponent<Image>().sprite = rankImages[1];
                rankText.text = "Bronze";
                break;
            case "Baiyin2":
                rankImage.GetComponent<Image>().sprite = rankImages[2];
                rankText.text = "Silver";
                break;
            case "Huangjin3":
                rankImage.GetComponent<Image>().sprite = rankImages[3];
                rankText.text = "Gold";
                break;
            case "Baijin4":
                rankImage.GetComponent<Image>().sprite = rankImages[4];
                rankText.text = "Platinum";
                break;
            case "Heijin5":
                rankImage.GetComponent<Image>().sprite = rankImages[5];
                rankText.text = "Diamond";
                break;
            case "Zuanshi6":
                rankImage.GetComponent<Image>().sprite = rankImages[6];
                rankText.text = "Hero";
                break;
            case "Wangzhe7":
                rankImage.GetComponent<Image>().sprite = rankImages[7];
                rankText.text = "Master";
                break;
            default:
                rankImage.GetComponent<Image>().sprite = rankImages[0];
                rankText.text = string.Empty;
                break;
        }
    }
}
