using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a run's enemies, coins and items from the level string (the part of a CSLevelData game
/// before '@', or a tutorial's game). The string is a list of entries split by ';', each
/// "name,x,y[,arg...]": name is the name of a prefab in Prefabs, x its distance in world units from
/// the start of the level, y its height. arg[0] is the height of a CSEnemy_Blade or CSBamboo or the
/// tool tag of a CSItem_useful; the args of a CSEndObject are its tutorial hint fields. An object is
/// built once the run has come within SpawnAhead of it, just right of TrFixTarget (the right edge
/// of the view), under the ninja's line container. The level repeats while building goes on.
/// </summary>
public class CSEnemyInit : MonoBehaviour {
	public static Queue<GameObject> qCoinTrail = new Queue<GameObject>();

	public Transform TrFixTarget;
	public Transform TrFallPoint;
	public GameObject[] Prefabs;
	public GameObject ObjUpgradeTool;
	public SpriteText STDistance;
	public bool isInitPredefine;
	/// <summary>World distance the run has moved on while building.</summary>
	public float totalPosAdd;

	const float SpawnAhead = 200f;
	List<string[]> entries = new List<string[]>();
	List<GameObject> built = new List<GameObject>();
	int iNext;
	float fLoopBase, fLevelLength, fToolPos = -1f;
	bool isIniting;

	public void SetGame(string _game) {
		entries.Clear();
		foreach (string s in _game.Split(';')) {
			string[] e = s.Trim().Split(',');
			float x, y;
			if (e.Length >= 3 && float.TryParse(e[1], out x) && float.TryParse(e[2], out y)) {
				entries.Add(e);
			}
		}
		entries.Sort((a, b) => float.Parse(a[1]).CompareTo(float.Parse(b[1])));
		fLevelLength = entries.Count > 0 ? float.Parse(entries[entries.Count - 1][1]) + 300f : 0f;
		iNext = 0;
		fLoopBase = 0f;
		isInitPredefine = true;
	}

	public void StartInitEnemy() {
		isIniting = true;
	}

	public void EndInitEnemy() {
		isIniting = false;
	}

	public void StartInitUpgradeTool() {
		fToolPos = totalPosAdd + UnityEngine.Random.Range(3000f, 8000f);
	}

	public void EndInitAllStuff() {
		isIniting = false;
		isInitPredefine = false;
		fToolPos = -1f;
		foreach (GameObject g in built) {
			if (g != null) Destroy(g);
		}
		built.Clear();
	}

	void Update() {
		if (!isIniting || PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming) return;
		CSNinja ninja = CSNinja.singleNinja;
		totalPosAdd += (ninja.flmoveFactor * 50f - (100f - PublicHolder.Instance.GlobalData.flmoveRate * PublicHolder.Instance.GlobalData.flBaseMoveRate)) * CSNinja.adjustDeltaTime;
		while (isInitPredefine && entries.Count > 0) {
			string[] e = entries[iNext];
			float x = fLoopBase + float.Parse(e[1]) - totalPosAdd;
			if (x > SpawnAhead) break;
			Build(e, x);
			if (++iNext >= entries.Count) {
				iNext = 0;
				fLoopBase += fLevelLength;
			}
		}
		if (fToolPos >= 0f && fToolPos - totalPosAdd <= SpawnAhead) {
			GameObject tool = Spawn(ObjUpgradeTool, fToolPos - totalPosAdd, ninja.flUpYvalue);
			tool.GetComponent<CSItem_useful>().iToolTag = UnityEngine.Random.Range(0, 8);
			fToolPos = -1f;
		}
	}

	GameObject Spawn(GameObject prefab, float x, float y) {
		GameObject g = (GameObject)Instantiate(prefab, new Vector3(TrFixTarget.position.x + x, y, 0f), Quaternion.identity);
		g.transform.parent = CSNinja.singleNinja.TrLinesContainer;
		built.RemoveAll(b => b == null);
		built.Add(g);
		return g;
	}

	void Build(string[] e, float x) {
		GameObject prefab = Array.Find(Prefabs, p => p.name == e[0]);
		if (prefab == null) {
			Debug.LogWarning("level object not found: " + e[0]);
			return;
		}
		GameObject g = Spawn(prefab, x, float.Parse(e[2]));
		string[] args = new string[e.Length - 3];
		Array.Copy(e, 3, args, 0, args.Length);
		int arg;
		if (args.Length > 0 && int.TryParse(args[0], out arg)) {
			CSEnemy_Blade blade = g.GetComponent<CSEnemy_Blade>();
			if (blade != null) blade.Height = arg;
			CSItem_useful tool = g.GetComponent<CSItem_useful>();
			if (tool != null) tool.iToolTag = arg;
		}
		CSBamboo bamboo = g.GetComponent<CSBamboo>();
		if (bamboo != null) {
			if (args.Length > 0 && int.TryParse(args[0], out arg)) bamboo.Height = arg;
			bamboo.TrTarget = CSNinja.singleNinja.transform;
			bamboo.TrFallPoint = TrFallPoint;
		}
		CSEndObject end = g.GetComponent<CSEndObject>();
		if (end != null) end.StrTutorialHint = args;
		if (g.GetComponent<CSCoin>() != null) CSNinja.singleNinja.CoinTotalNum++;
	}

	/// <summary>The nearest built enemy ahead of the ninja, for the tutorial's focus ring.</summary>
	public Transform GetTutorialFocus() {
		Transform best = null;
		float ninjaX = CSNinja.singleNinja.transform.position.x;
		foreach (GameObject g in built) {
			if (g != null && g.tag.Contains("enemy") && g.transform.position.x > ninjaX && (best == null || g.transform.position.x < best.position.x)) {
				best = g.transform;
			}
		}
		return best;
	}

	public void ShowDistance() {
		STDistance.Text = ((int)CSNinja.singleNinja.flDistance).ToString() + "m";
		STDistance.gameObject.SetActive(true);
	}

	public void HideDisMark() {
		STDistance.gameObject.SetActive(false);
	}
}
