// The run's level objects, built by CSEnemyInit by kind (src/Data/LevelData.txt), and the ninja's body that meets them.
using System;
using UnityEngine;

namespace Player {
	public static class RunPrefabs {
		static readonly string[] Kinds = { "enemy", "small", "coin", "item_fire", "item_thunder", "item_water", "item_roll", "item_boost",
			"item_bigCoin", "item_autoCoin", "item_upgradeTool" };

		public static void Wire(CSNinja ninja) {
			ninja.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			ninja.gameObject.AddComponent<BoxCollider>().size = new Vector3(20f, 40f, 200f);
			ninja.csEnemy.Prefabs = Array.ConvertAll(Kinds, Prefab);
		}

		// An enemy kills (saw), a small one chases (spider); items are picked up by their tag; coins are pulled in by distance.
		static GameObject Prefab(string kind) {
			GameObject go = new GameObject(kind);
			go.tag = kind == "enemy" ? "enemy_saw" : kind == "small" ? "enemy_spider" : kind;
			if (kind == "coin") go.AddComponent<CSCoin>();
			else {
				if (kind == "enemy" || kind == "small") go.AddComponent<CSEnemy>();
				if (kind == "item_upgradeTool") go.AddComponent<CSItem_useful>();
				BoxCollider c = go.AddComponent<BoxCollider>();
				c.isTrigger = true;
				c.size = new Vector3(20f, 30f, 200f);
			}
			Headless.RegisterPrefab("Run/" + kind, go);
			return go;
		}
	}
}
