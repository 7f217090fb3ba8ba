using System.Collections.Generic;
using System.Text;
using UnityEngine;
using GameProto;

public static class BanTools {
	// Materials are the items that have a strengthen-material record; their counts live in the
	// treasure store.
	public static bool IsMaterial(int id) {
		return BanDataManager.Instance.GetMaterial(id) != null;
	}

	// A weapon's owner is a ninja index; any other value (127 for none) means unowned.
	public static bool HasOwner(int owner) {
		return PublicHolder.Instance.GlobalData.IsNinjaIndexCorrect(owner);
	}

	public static GameObject CreateObject(Object prefab) {
		return Object.Instantiate(prefab) as GameObject;
	}

	public static GameObject CreateObject(Object prefab, Vector3 position, Quaternion rotation) {
		return Object.Instantiate(prefab, position, rotation) as GameObject;
	}

	// Value at process (0 to 1) of the way from "from" to "to".
	public static float ProcessValue(float from, float to, float process) {
		return from + (to - from) * process;
	}

	public static string Serialize(List<MaterialData> list) {
		StringBuilder sb = new StringBuilder();
		foreach(MaterialData data in list)
			sb.Append("[" + data.id + "," + data.weaponId + "," + data.weaponLv + "]");
		return sb.ToString();
	}
}
