/*
 * Sets the attached Image's sprite by reward type: 0, 1 and 2 pick spr2, spr106 and spr201, and
 * any other value, negatives included, picks spr1.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmergencyRewardSprite : MonoBehaviour {

    public Sprite spr2;
    public Sprite spr106;
    public Sprite spr201;
    public Sprite spr1;

    public void SetEmerSprite(int rewardType)
    {
        switch (rewardType)
        {
            case 0: GetComponent<Image>().sprite = spr2;break;
            case 1: GetComponent<Image>().sprite = spr106; break;
            case 2: GetComponent<Image>().sprite = spr201; break;
            default:
                GetComponent<Image>().sprite = spr1; break;
        }
    }
}
