using UnityEngine;

public class CCScrollTest : MonoBehaviour
{
	//Object of Asyncued ScrollList Item
	public CCListItem	CCItemPrefab;
	
	//ScrollList Instance
	public CCScrollList	TestList;
	
	//CloseCircle Case: Amount of data may be more than the count of visable item in the view.(Such as : MailList,LeaderBoardList )// 
	public int	ReserveCount = 50;
	
	// Use this for initialization
	void Start()
	{
		// Fills the list with ReserveCount string items "0".."49" by default, more than fit in
		// view, to exercise item reuse while scrolling.
		for(int i = 0; i < ReserveCount; i ++){
			TestList.AddData(i.ToString());
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
}
