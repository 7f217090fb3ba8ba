/*
 * Shows a reward preview panel that sits in front of the main camera. Start parents it to the
 * camera, ShowWhatWillReward fills up to four item slots and a separate amount label, and
 * ClickCancel hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class RShowForAppCheck : MonoBehaviour {

    public CSReuseablePicture[] ItemAnima;
    public SpriteText[] ItemNum;
    public GameObject MainFrame;

	// Use this for initialization
	void Start () {
        // Parenting to the camera makes the panel move with the view; the local position is then
        // measured from the camera.
        this.transform.parent = Camera.main.transform;
        this.transform.localPosition = new Vector3(-14.0f, -1.0f, 127.0f);
	}

	// Update is called once per frame
	void Update () {

    }

    public void ClickCancel()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs at least four ItemAnima entries and five ItemNum entries, since indices 0 to 4 are
    /// used.
    /// </summary>
    public void ShowWhatWillReward(Dictionary<int, int> _dic, int rmb)
    {
        int j;
        for (j = 0; j < 4; j++)
        {
            ItemAnima[j].gameObject.SetActive(false);
            ItemNum[j].gameObject.SetActive(false);
        }
        ItemNum[4].gameObject.SetActive(false);
        int __i = 0;
        // Entries fill slots 0, 1, 2… in the dictionary's enumeration order. For example, {7: 2}
        // animates slot 0 with 7 and shows "x2". Slots left unfilled stay hidden from the loop
        // above.
        foreach (KeyValuePair<int, int> kv in _dic)
        {
            ItemAnima[__i].DoAnim(kv.Key);
            ItemNum[__i].Text = "x" + kv.Value.ToString();
            ItemAnima[__i].gameObject.SetActive(true);
            ItemNum[__i].gameObject.SetActive(true);
            __i++;
        }
        // Slot 4 holds only the rmb amount, without the "x" prefix.
        ItemNum[4].Text = rmb.ToString();
        ItemNum[4].gameObject.SetActive(true);
    }
}
