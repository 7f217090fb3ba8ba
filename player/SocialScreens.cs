// The screens of issue 14 (nickname, rewards, codes, missions, messages, friends, ranking, titles, dojo): their
// prefabs and the text fields their code writes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class SocialScreens {
		static readonly Type[] Texts = { typeof(Text), typeof(AutoLocalizedString) };

		// The screens' components, for the scene's widget blanks.
		public static List<Component> Build(CSNinja ninja, CSBtnManager btn) {
			List<Component> all = new List<Component>();
			all.Add(Texted(GameObject.Find("Container_NameNinja").GetComponent<CSNameNinja>()));
			ninja.dailyRewardPopup = Prefab<CS7DaysReward>("DailyRewardPopup", all);
			btn.dailyBonusPrefab = Prefab<CS7DaysReward>("DailyBonus", all);
			GameObject reward = Prefab<CSRewardDialog>("RewardDialog", all);
			reward.GetComponent<CSRewardDialog>().ObjRewardTreasure = Prefab<CSRewardTreasure>("RewardTreasure", all);
			reward.GetComponent<CSRewardDialog>().ObjRewardWeapon = Prefab<CSRewardWeapon>("RewardWeapon", all);
			btn.activityCodePrefab = Prefab<CSActivityCode>("ActivityCode", all);
			btn.activityCodePrefab.GetComponent<CSActivityCode>().rewardPrefab = reward;
			return all;
		}

		static T Texted<T>(T c) where T : Component {
			return W.Blanks(c, 0, Texts);
		}

		static GameObject Prefab<T>(string name, List<Component> all) where T : Component {
			GameObject go = W.Obj(name);
			go.AddComponent<RectTransform>();
			all.Add(Texted(go.AddComponent<T>()));
			Headless.RegisterPrefab(name, go);
			return go;
		}
	}
}
