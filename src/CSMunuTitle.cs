/*
 * Holds only inspector-set references for a title menu: fame labels and title transforms, reward
 * objects, score and gold labels with their new counterparts, an area scroll list with disabled
 * and enabled button arrays, relocation controls and a time-left label. No behavior is defined
 * here.
 */
using UnityEngine;
using System.Collections.Generic;


public class CSMunuTitle : MonoBehaviour {
	public Vector3 vPosOnCamera;

	public SpriteText STCurFame;
	public Transform TrCurTitle;

	public Transform TrNextWindow;
	public SpriteText STNextFame;
	public Transform TrNextTitle;

	public GameObject[] ObjTitleReward;
	GameObject theReward;
	public Transform TrTitleReward;

	public SpriteText STScore;	
	public SpriteText STGold;
	public SpriteText STScoreNew;	
	public SpriteText STGoldNew;

	public CCScrollList SLArea;

	public Transform[] TrBtnDis;
	public Transform[] TrBtnEn;

	public SpriteText[] STAreaNames;

	List<GameObject> ListBtns;

	public SpriteText STEnterRankHint;

	public Transform TrAllBarBtns;

	public GameObject[]ObjBtns;

	public Transform TrBtnRelocate;
	public Transform TrClickLocate;
	public Transform TrCancelLocate;
	public Transform TrLocateLogo;
	public Transform TrLocateBtnInBar;
	public Transform TrLocation;

	public Transform HeadBanner;

	public float yValue;

	public SpriteText STTimeLeft;

}
