/*
 * A history panel attached to the main camera at vPosOnCamera. SetScrollList passes the entries to
 * the scroll list and hides the empty-list tip when there is at least one entry. The close handler
 * destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class NinjaWarHistory : MonoBehaviour {

    public Vector3 vPosOnCamera;
    public CCScrollList NinjaWarHistroy;
    public Transform histroyTips;
    void Start () {
        gameObject.transform.parent = Camera.main.transform;
        gameObject.transform.localPosition = vPosOnCamera;
	}

	void Update () {
	
	}
    void ClickCloseNinjaWarHistory()
    {
        if (gameObject != null) 
        {
            Destroy(gameObject);
        }
    }

    public void SetScrollList(List<CSGlobalData.NinjaWarHistoryDetail> historyDetail)
    {
        NinjaWarHistroy.SetDataSource(historyDetail);
        if (historyDetail.Count>0) 
        {
            histroyTips.gameObject.SetActive(false); 
        }
    }
}
