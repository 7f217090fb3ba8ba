/*
 * Scrolls broadcast messages across a strip docked to the alternate canvas. OnEnable reparents the
 * strip and sets its height to 35; Start shows the first message; Update slides the text left at
 * speed units per second and checks every 60 frames whether it has fully passed. ShowBroadCast
 * walks ListOfBroadCast and destroys the strip when the list is empty or the pass counter reaches
 * 1.
 */
using UnityEngine;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CSBroadCast : MonoBehaviour {
	
	public Text message;
	private byte iBroadTime;
	private int iCurrentBroadCast;
	public int speed = 50;

	void OnEnable()
	{
		// 特殊挂接
		transform.SetParent(CSBtnManager.singleBtnManager.altCanvas);
		transform.localPosition = new Vector3(0f, 0f, 0f);
		transform.localScale = Vector3.one;
		
		RectTransform rect = GetComponent<RectTransform>();
		rect.anchoredPosition = Vector3.zero;
		rect.offsetMin = new Vector2(0, 1);
		rect.offsetMax = new Vector2(1, 1);
		rect.SetHeight(35);
	}

	// Use this for initialization
	void Start () {
		
		iBroadTime = 0;
		iCurrentBroadCast = 0;
		ShowBroadCast();
	}
	
	// Update is called once per frame
	void Update () {
		
		message.rectTransform.anchoredPosition -= new Vector2(Time.deltaTime * speed, 0);
		
		if(Time.frameCount % 60 == 0) {
			
			float textWidth = message.rectTransform.GetWidth();
			float offsetWidth = (CSBtnManager.singleBtnManager.mainCanvas.GetComponent<RectTransform>().GetWidth() - textWidth) * 0.5f;
			// The message is done once it has moved left past its own width plus half the leftover
			// canvas width.
			if(message.rectTransform.anchoredPosition.x <= -(textWidth + offsetWidth)) {
				ShowBroadCast();
			}
		}
		
	}
	
	private void ShowBroadCast()
	{
		// iBroadTime counts wraps of the list: with three messages the order is 0, 1, 2, then 0
		// again as the counter becomes 1, and the next call destroys the strip.
		if(PublicHolder.Instance.GlobalData.MsgSystem.ListOfBroadCast.Count > 0 &&
		   iBroadTime < 1) {
			
			if(iCurrentBroadCast >= PublicHolder.Instance.GlobalData.MsgSystem.ListOfBroadCast.Count) {
				
				iCurrentBroadCast = 0;
				iBroadTime++;
			}
			
			CSGlobalData.MsgUnit msgUnit = PublicHolder.Instance.GlobalData.MsgSystem.ListOfBroadCast[iCurrentBroadCast];
			message.text = msgUnit.MsgContent;
			float msgWidth = message.rectTransform.GetWidth();
			float msgOffsetWidth = (CSBtnManager.singleBtnManager.mainCanvas.GetComponent<RectTransform>().GetWidth() - msgWidth) * 0.5f;
			// Start position is the text width plus half the leftover canvas width, to the right.
			message.rectTransform.anchoredPosition = new Vector2(msgWidth + msgOffsetWidth, 0f);
			
			iCurrentBroadCast++;
		
		} else {
			
			DestroySelf();
		}
	}
	
	private void DestroySelf()
	{
		Destroy(this.gameObject);
	}
}
