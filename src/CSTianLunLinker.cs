/*
 * Chain strike that starts at the ninja and, every 0.03 seconds, jumps to the nearest enemy left
 * of the fixed target. Each jump draws a line from its last spot to that enemy, turns the enemy
 * into energy and removes it. This repeats until iMaxHitCount hops are used or no target is found,
 * and then the linker destroys itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CSTianLunLinker : MonoBehaviour {
	
	List<GameObject> CurrentEnemys;
	List<GameObject> AllTianLunLines;
	
	public GameObject ObjTianLunLine;
	public GameObject ObjFuwen;
	public int iMaxHitCount = 9;
    public AudioSource Au_TianLunShot;
	// Use this for initialization
	void Start () {
		CurrentEnemys = new List<GameObject>();
		AllTianLunLines = new List<GameObject>();
		
		transform.parent = Camera.main.transform;
		transform.position = CSNinja.singleNinja.transform.position;
		TianLunLinkAllEnemy();
		if(PublicHolder.Instance.GlobalData.isSoundEffect)
		{
        	Instantiate(Au_TianLunShot);
		}
	}
	
	/// <summary>
	/// 连接所有的允许被连接的铁围山的野人
	/// </summary>
	private void TianLunLinkAllEnemy()
	{
		// Each call spends one hop, so a count of 3 gives three strikes and the fourth call ends
		// the chain.
		if (iMaxHitCount > 0) {
			iMaxHitCount--;
			if (PublicHolder.Instance.GlobalData.AllEnemys.Count > 0) {
				for (int i = 0; i < PublicHolder.Instance.GlobalData.AllEnemys.Count; i++) {
					if (PublicHolder.Instance.GlobalData.AllEnemys[i] != null && PublicHolder.Instance.GlobalData.AllEnemys[i].activeSelf)
					{
						Vector3 EP = PublicHolder.Instance.GlobalData.AllEnemys[i].transform.position;
						// Only enemies whose x is less than the fixed target's x are added to
						// CurrentEnemys.
						if(EP.x<CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
						{
							CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllEnemys[i]);
						}
					}
				}
			}

			if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Count > 0) {
				for (int i = 0; i < PublicHolder.Instance.GlobalData.AllSmallEnemys.Count; i++) {
					if (PublicHolder.Instance.GlobalData.AllSmallEnemys[i] != null && PublicHolder.Instance.GlobalData.AllSmallEnemys[i].activeSelf)
					{
						Vector3 EP = PublicHolder.Instance.GlobalData.AllSmallEnemys[i].transform.position;
						if(EP.x<CSNinja.singleNinja.csEnemy.TrFixTarget.position.x)
						{
							CurrentEnemys.Add(PublicHolder.Instance.GlobalData.AllSmallEnemys[i]);
						}
					}
				}
			}

			if (CurrentEnemys.Count > 0) {
				// Sorting by distance to the ninja puts the nearest candidate first; null or
				// inactive entries are skipped.
				CurrentEnemys.Sort(new CurrentEnemySortByDistance());
				for (int i = 0; i < CurrentEnemys.Count; i++) {
					if(CurrentEnemys[i] == null || !CurrentEnemys[i].activeInHierarchy) continue;
					if(ObjFuwen!=null) {
						GameObject currObjFuwen = Instantiate(ObjFuwen) as GameObject;
						currObjFuwen.transform.position = CurrentEnemys[i].transform.position;
					}
					
					
					GameObject currObjTianLunLine = Instantiate(ObjTianLunLine) as GameObject;
					currObjTianLunLine.GetComponent<LineRenderer>().SetPosition(0, transform.position);
					currObjTianLunLine.GetComponent<LineRenderer>().SetPosition(1, new Vector3(CurrentEnemys[i].transform.position.x, CurrentEnemys[i].transform.position.y, CSNinja.singleNinja.transform.position.z));
					// The linker moves onto the struck enemy so the next line starts there.
					transform.position = CurrentEnemys[i].transform.position;
					// The third argument to EnemyTurnToEnergy is true for large enemies and false
					// for small ones, and RemoveFromList is sent to the enemy itself.
					if (PublicHolder.Instance.GlobalData.AllEnemys.Contains(CurrentEnemys[i])) {
						CSNinja.singleNinja.EnemyTurnToEnergy(CurrentEnemys[i].transform.position, 3, true, false);
						CurrentEnemys[i].gameObject.SendMessage("RemoveFromList");
					}
					if (PublicHolder.Instance.GlobalData.AllSmallEnemys.Contains(CurrentEnemys[i])) {
						CSNinja.singleNinja.EnemyTurnToEnergy(CurrentEnemys[i].transform.position, 3, false, false);
						CurrentEnemys[i].gameObject.SendMessage("RemoveFromList");
					}
					
					// After one strike the method schedules itself and returns, so each call
					// strikes a single enemy.
					Invoke("TianLunLinkAllEnemy", 0.03f);
					return;
				}
				
				Destroy(gameObject);
			} else {
				// With no candidates, pending repeats are cancelled and the linker removes itself.
				CancelInvoke();
				Destroy(gameObject);
			}
		} else {
			Destroy(gameObject);
		}
	}
	
	public class CurrentEnemySortByDistance : IComparer<GameObject> {
		/// <summary>
		/// Compares each object's distance to the ninja; a null on either side counts as equal.
		/// </summary>
		public int Compare(GameObject _left, GameObject _right){
			if (_left == null || _right == null) return 0;
			return Mathf.Abs(Vector3.Distance(_left.transform.position, CSNinja.singleNinja.transform.position)).CompareTo(Mathf.Abs(Vector3.Distance(_right.transform.position, CSNinja.singleNinja.transform.position)));
		}
	}
}
