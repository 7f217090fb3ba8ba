/*
 * An ice spike appears to grow upward by sliding its texture's vertical offset from 1 toward 0,
 * and its box collider is resized in step. While the game state is Gaming it drifts along x. It
 * destroys itself once it is far left of the camera or when the game stops. Enemy triggers are
 * either turned into energy or only destroyed, depending on their side of the enemy fix target.
 */
using System;
using UnityEngine;

public class CSIceBlade : MonoBehaviour
{
    public int DistanceGrow = 200;
    public Transform TrTarget;
    Transform myTrans;
    public BoxCollider myCollider;
    public GameObject theIce;
    public Texture2D[] picIce;
    public int PicIndex;
    public int Direction;
    bool isGrowing;
    public int   Height;
    bool isAlreadyGrow;
    public GameObject dieEffect;
    public Transform TrFallPoint;
    public Transform TrFollowTarget;
    public float disgap;
    public Transform TrNinja;
	// Use this for initialization
	void Start ()
    {
        isGrowing = true;
        myTrans = gameObject.transform;
        theIce.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 1);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (PublicHolder.Instance.GlobalData == null)
        {
            return;
        }

        if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming )
        {
            if (isGrowing)
            {
                Vector2 tempIceHeight = theIce.GetComponent<Renderer>().material.mainTextureOffset;
                // Growth continues while offset.y > 1 - Height*0.1. With Height 4 it stops at 0.6
                // or below; with Height 10 or more it runs until the offset drops below 0 and is
                // clamped to 0.
                if (tempIceHeight.y > 1f - Height * 0.1f)
                {


                    // The size scales with the visible fraction 1 - y, so at y = 0.6 the size is
                    // 24 by 76 with a center of 34. It uses the offset from before this frame's
                    // step, so it lags by one frame.
                    myCollider.size = new Vector3(60 * (1 - theIce.GetComponent<Renderer>().material.mainTextureOffset.y), 190 * (1 - theIce.GetComponent<Renderer>().material.mainTextureOffset.y), 0);
                    myCollider.center = new Vector3(0, 85 * (1 - theIce.GetComponent<Renderer>().material.mainTextureOffset.y), 0);

                    theIce.GetComponent<Renderer>().material.mainTextureOffset -= new Vector2(0, CSNinja.adjustDeltaTime * 6);
                    if (theIce.GetComponent<Renderer>().material.mainTextureOffset.y < 0)
                    {
                        isGrowing = false;

                       theIce.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
                    }
                }
                else
                {
                    isGrowing = false;
                }
            }
            // The speed is 100 minus flBaseMoveRate*flmoveRate per adjusted second, so it turns
            // leftward once that product exceeds 100.
            myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100 - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
        }

        // This check runs in every state, not only while Gaming.
        if(myTrans.position.x < Camera.main.transform.position.x-300 || PublicHolder.Instance.GlobalData.theGameState == GameState.Stop )
        {
            Destroy(gameObject);
        }
        
	}

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Contains("enemy") && !collider.tag.Contains("ninja"))
        {
            Debug.Log("enter collider!");
            // Enemies left of TrFixTarget become energy and are destroyed if still active. Others
            // are destroyed only if they are aim enemies with isChangeParent set.
            if (collider.transform.position.x < CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
            {
                CSNinja.singleNinja.EnemyTurnToEnergy(collider.transform.position, 3, false, false);
                if (collider.gameObject.activeSelf)
                {
                    collider.gameObject.SendMessage("DestroySelf");
                }
               
            }
            else
            {
				if (collider.tag.Contains("enemy_Aim"))
				{
					CSEnemy_flyBamAim tempAim = collider.GetComponent<CSEnemy_flyBamAim>();
					if (tempAim.isChangeParent)
					{
						collider.gameObject.SendMessage("DestroySelf");
					}
				}
            }
        }
    }
}
