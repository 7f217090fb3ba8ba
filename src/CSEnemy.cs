using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An enemy built by CSEnemyInit: listed in GlobalData (tags with spider/ball/bat/dart in
/// AllSmallEnemys, others in AllEnemys), scrolls with the world during play, answers the
/// DestroySelf (killed) and RemoveFromList (cleared) messages. Plain enemies use it as is.
/// </summary>
public class CSEnemy : MonoBehaviour {
	protected Transform myTrans;

	List<GameObject> MyList {
		get {
			string t = tag;
			bool small = t.Contains("spider") || t.Contains("ball") || t.Contains("bat") || t.Contains("dart");
			return small ? PublicHolder.Instance.GlobalData.AllSmallEnemys : PublicHolder.Instance.GlobalData.AllEnemys;
		}
	}

	protected virtual void Start() {
		myTrans = transform;
		MyList.Add(gameObject);
	}

	protected virtual void Update() {
		if (PublicHolder.Instance.GlobalData.theGameState == GameState.Gaming) {
			Move();
		}
		if (myTrans.position.x < Camera.main.transform.position.x - 300f || PublicHolder.Instance.GlobalData.theGameState == GameState.Menu) {
			RemoveFromList();
		}
	}

	protected virtual void Move() {
		myTrans.position += Vector3.right * CSNinja.adjustDeltaTime * (100f - PublicHolder.Instance.GlobalData.flBaseMoveRate * PublicHolder.Instance.GlobalData.flmoveRate);
	}

	public void DestroySelf() {
		CSAudioControl.singleAudio.PlayEnemyDead();
		RemoveFromList();
	}

	public void RemoveFromList() {
		PublicHolder.Instance.GlobalData.HideEnemy(gameObject);
		Destroy(gameObject);
	}

	void OnDestroy() {
		if (PublicHolder.Instance.GlobalData != null) {
			PublicHolder.Instance.GlobalData.AllEnemys.Remove(gameObject);
			PublicHolder.Instance.GlobalData.AllSmallEnemys.Remove(gameObject);
		}
	}

	/// <summary>Kills every listed enemy that is on screen (left of TrFixTarget) and passes the test.</summary>
	public static void KillOnScreen(System.Func<GameObject, bool> test, int energy) {
		KillIn(PublicHolder.Instance.GlobalData.AllSmallEnemys, test, energy, false);
		KillIn(PublicHolder.Instance.GlobalData.AllEnemys, test, energy, true);
	}

	static void KillIn(List<GameObject> list, System.Func<GameObject, bool> test, int energy, bool isEnemy) {
		float right = CSNinja.singleNinja.csEnemy.TrFixTarget.position.x;
		for (int i = list.Count - 1; i >= 0; i--) {
			GameObject e = list[i];
			if (e != null && e.activeSelf && e.transform.position.x < right && test(e)) {
				CSNinja.singleNinja.EnemyTurnToEnergy(e.transform.position, energy, isEnemy);
				e.SendMessage("DestroySelf");
			}
		}
	}
}
