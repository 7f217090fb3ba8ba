using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a run's enemies, coins and items. SetGame takes a game string (the part of a CSLevelData
/// game before '@', or a tutorial's game): group indices split by ','; CSLevelData's group holds
/// level indices split by ','; a level is "length|kind:x:y[:arg...];...", x being the run distance
/// from the level's start and y the lane (0 ground, 1 low air, 2 high air). Levels are laid end to
/// end. An object is built from the prefab in Prefabs named like its kind once the run comes near,
/// just right of TrFixTarget (the right edge of the view), under the ninja's line container.
/// Extra args: a CSEnemy_Blade's or CSBamboo's height, a CSItem_useful's tool tag, a CSEndObject's
/// tutorial hint fields. When the last object of the game is built (tutorial aside) the dragon is
/// called for a new scene; building starts the game over in the sky (the ride's gold), and when
/// that ends the dragon flies down and the game starts over in the new scene.
/// </summary>
public class CSEnemyInit : MonoBehaviour {
	public static Queue<GameObject> qCoinTrail = new Queue<GameObject>();

	public Transform TrFixTarget;
	public Transform TrFallPoint;
	public GameObject[] Prefabs;
	public SpriteText STDistance;
	public bool isInitPredefine;
	/// <summary>Run distance at which the current pass of the game starts.</summary>
	public float totalPosAdd;

	const float SpawnAhead = 10f, WorldPerDistance = 20f, LaneHeight = 40f;
	List<float> entryX = new List<float>();
	List<string[]> entries = new List<string[]>();
	List<GameObject> built = new List<GameObject>();
	int iNext;
	float fRun, fGameLength;
	bool isIniting, isInitUpgradeTool, isSceneCalled;

	public void SetGame(string _game) {
		entryX.Clear();
		entries.Clear();
		fGameLength = 0f;
		foreach (string group in _game.Split(',')) {
			int g;
			if (!int.TryParse(group, out g)) continue;
			foreach (string level in CSLevelData.Instance.GetGroup(g).Split(',')) {
				int l;
				if (!int.TryParse(level, out l)) continue;
				string[] parts = CSLevelData.Instance.GetLevel(l).Split('|');
				float length, x, y;
				if (parts.Length < 2 || !float.TryParse(parts[0], out length)) continue;
				foreach (string item in parts[1].Split(';')) {
					string[] e = item.Trim().Split(':');
					if (e.Length >= 3 && float.TryParse(e[1], out x) && float.TryParse(e[2], out y)) {
						entryX.Add(fGameLength + x);
						entries.Add(e);
					}
				}
				fGameLength += length;
			}
		}
		iNext = 0;
		fRun = 0f;
		isSceneCalled = false;
		isInitPredefine = true;
	}

	public void StartInitEnemy() {
		isIniting = true;
		if (iNext >= entries.Count && entries.Count > 0 && PublicHolder.Instance.GlobalData.theGameMode != GameMode.Tutorial) {
			iNext = 0;
			totalPosAdd = fRun;
			isSceneCalled = false;
		}
	}

	public void EndInitEnemy() {
		isIniting = false;
	}

	public void StartInitUpgradeTool() {
		isInitUpgradeTool = true;
	}

	public void EndInitAllStuff() {
		isIniting = false;
		isInitPredefine = false;
		isInitUpgradeTool = false;
		foreach (GameObject g in built) {
			if (g != null) Destroy(g);
		}
		built.Clear();
	}

	void Update() {
		if (!isIniting || !isInitPredefine || PublicHolder.Instance.GlobalData.theGameState != GameState.Gaming) return;
		CSGlobalData gd = PublicHolder.Instance.GlobalData;
		// The same distance CSNinja adds to flDistance each frame.
		fRun += (CSNinja.singleNinja.flmoveFactor * 50f - (100f - gd.flmoveRate * gd.flBaseMoveRate)) * CSNinja.adjustDeltaTime * 0.05f;
		while (iNext < entries.Count && totalPosAdd + entryX[iNext] - fRun <= SpawnAhead) {
			Build(entries[iNext], (totalPosAdd + entryX[iNext] - fRun) * WorldPerDistance);
			iNext++;
		}
		if (iNext >= entries.Count && entries.Count > 0 && !isSceneCalled && gd.theGameMode != GameMode.Tutorial) {
			isSceneCalled = true;
			if (!CSNinja.isChangingBG) CSNinja.singleNinja.GoToNewScene(Mathf.Max(1, (int)(totalPosAdd + fGameLength - fRun)));
			else {
				// The game built in the sky (the dragon gold) ends the ride: the dragon flies down, and the game goes on in the new scene.
				CSNinja.singleNinja.ObjCloud.GetComponent<CSCloudControl>().DragonFlyDownForNewScene();
				StartInitEnemy();
			}
		}
	}

	void Build(string[] e, float x) {
		if (e[0] == "item_upgradeTool" && !isInitUpgradeTool) return;
		GameObject prefab = Array.Find(Prefabs, p => p.name == e[0]);
		if (prefab == null) {
			Debug.LogWarning("no level prefab named " + e[0]);
			return;
		}
		float y = CSNinja.singleNinja.flUpYvalue + float.Parse(e[2]) * LaneHeight;
		GameObject g = Instantiate(prefab, new Vector3(TrFixTarget.position.x + x, y, 0f), Quaternion.identity);
		g.transform.parent = CSNinja.singleNinja.TrLinesContainer;
		built.RemoveAll(b => b == null);
		built.Add(g);
		string[] args = new string[e.Length - 3];
		Array.Copy(e, 3, args, 0, args.Length);
		int arg = 0;
		bool hasArg = args.Length > 0 && int.TryParse(args[0], out arg);
		CSEnemy_Blade blade = g.GetComponent<CSEnemy_Blade>();
		if (blade != null && hasArg) blade.Height = arg;
		CSItem_useful tool = g.GetComponent<CSItem_useful>();
		if (tool != null) tool.iToolTag = hasArg ? arg : UnityEngine.Random.Range(0, 8);
		CSBamboo bamboo = g.GetComponent<CSBamboo>();
		if (bamboo != null) {
			if (hasArg) bamboo.Height = arg;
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
