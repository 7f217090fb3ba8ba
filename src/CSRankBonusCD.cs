/*
 * Counts down to GlobalData.NextOpenCompetitionTime in a text label, recomputed every 20th frame.
 * Once that time has passed, it asks CSNinja to read the competition reward and deactivates
 * itself.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CSRankBonusCD : MonoBehaviour {
    public Text STCDTimeLeft;

    void Update()
    {
        if (Time.frameCount % 20 == 0)
        {
            TimeSpan _theTimeDiffSeconds = PublicHolder.Instance.GlobalData.NextOpenCompetitionTime - DateTime.Now;
            string _timeLeft = string.Empty;
            // An hour or more shows hours and zero-padded minutes, e.g. 1 h 5 min gives 1, word 2,
            // 05, word 3; under an hour it shows minutes and padded seconds, and under a minute
            // only padded seconds.
            if (_theTimeDiffSeconds.TotalHours >= 1)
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
                // Past due: the label is set empty, and Update stops running because the object is
                // now inactive.
                print(" rank bonus cd read competition reward");
                CSNinja.singleNinja.ReadCompetitionReward();
                gameObject.SetActive(false);
            }
            STCDTimeLeft.text = _timeLeft;
        }
	}
}
