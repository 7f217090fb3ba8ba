/*
 * Shows one treasure reward: an icon looked up by the id as a string, and a label of the form
 * "description x count".
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageTreasureReward : MonoBehaviour {

    public Image PSTreasure;
    public uGUISpriteLibrary treasureImageLibrary;
    public Text STTreasureNum;

    public void ShowTreasure(int _index, int _num)
    {
        PSTreasure.sprite = treasureImageLibrary.GetSpriteByID(_index + string.Empty);
        // The id is cast to TreasureName to fetch its description. A count of 3 reads
        // "<description> x 3".
        STTreasureNum.text = PublicHolder.Instance.GlobalData.GetDesByRewardName((TreasureName)_index) + " x " + _num.ToString();
    }
}
