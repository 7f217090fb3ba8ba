// The screens of nickname, rewards, codes, missions, messages, friends, ranking, titles and dojo: their
// prefabs, lists and the text fields their code writes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class SocialScreens {
		static readonly Type[] Texts = { typeof(Text), typeof(AutoLocalizedString) };
		/// <summary>
		/// Every component passed through Texted during one Build. Build replaces it with a fresh
		/// list, so Texted, Prefab and List only work inside Build; before the first call the list
		/// is null and Add would throw.
		/// </summary>
		static List<Component> all;

		// The screens' components, for the scene's widget blanks.
		public static List<Component> Build(CSNinja ninja, CSBtnManager btn) {
			all = new List<Component>();
			// The name, message and dojo screens already live in the scene and are found by name,
			// so that scene must exist and be active first. GameObject.Find returning null would
			// make GetComponent throw.
			Texted(GameObject.Find("Container_NameNinja").GetComponent<CSNameNinja>());
			ninja.dailyRewardPopup = Prefab<CS7DaysReward>("DailyRewardPopup");
			btn.dailyBonusPrefab = Prefab<CS7DaysReward>("DailyBonus");
			// One reward dialog prefab serves both the activity code screen and every event cell
			// (see the cell callback below).
			GameObject reward = Prefab<CSRewardDialog>("RewardDialog");
			reward.GetComponent<CSRewardDialog>().ObjRewardTreasure = Prefab<CSRewardTreasure>("RewardTreasure");
			reward.GetComponent<CSRewardDialog>().ObjRewardWeapon = Prefab<CSRewardWeapon>("RewardWeapon");
			btn.activityCodePrefab = Prefab<CSActivityCode>("ActivityCode");
			btn.activityCodePrefab.GetComponent<CSActivityCode>().rewardPrefab = reward;
			CSMsgControl msg = Texted(GameObject.Find("MsgControl").GetComponent<CSMsgControl>());
			msg.SLMsg = List<MessageScrollList, MessageListCell, CSGlobalData.MsgUnit>("MessageList", msg.transform);
			msg.ObjReward = Texted(W.Add<MessageRewardDialog>("MessageReward", msg.transform));
			// Texted returns its argument, so ConvertAll keeps the same four objects while
			// blanking and recording each.
			msg.ObjReward.ObjRewardTreasures = Array.ConvertAll(W.Many<MessageTreasureReward>("Treasure", msg.ObjReward.transform, 4), Texted);
			msg.ObjReward.ObjRewardWeapons = Array.ConvertAll(W.Many<MessageWeaponReward>("Weapon", msg.ObjReward.transform, 4), Texted);
			btn.addFriendPrefab = Prefab<CSAddFriend>("AddFriend");
			GameObject[] bars = new GameObject[8];
			for (int i = 0; i < bars.Length; i++) bars[i] = Prefab<ProgressBar>("FriendBonus" + i);
			btn.addFriendPrefab.GetComponent<CSAddFriend>().rewardPrefabs = bars;
			ninja.friendCharacterInfoScreenPrefab = Prefab<CSFriendWindow>("FriendWindow");
			CSFriendWindow window = ninja.friendCharacterInfoScreenPrefab.GetComponent<CSFriendWindow>();
			// Blanks with size 16 first turns an unset weaponStars array into 16 blank transforms.
			// The callback then swaps each for a new "star" child, keeping the length, so the card
			// ends with 16 stars.
			window.characterScrollList = List<CharacterInfoScrollList, CharacterInfoCell, CSGlobalData.FriendDetail>("CharacterList", window.transform,
				card => card.weaponStars = Array.ConvertAll(card.weaponStars, t => W.Obj("star", card.transform).transform));
			ninja.dailyRankingPopup = Prefab<CSRankBonus>("RankingPopup");
			DojoUIController dojo = Texted(GameObject.Find("DojoUI").GetComponent<DojoUIController>());
			dojo.SLTitleMission = List<DojoMissionScrollList, DojoMissionDailyCell, CSGlobalData.TutorialProperty>("DojoMissions", dojo.transform);
			dojo.SLTutorial = List<DojoTutorialScrollList, DojoMissionTutorialCell, CSGlobalData.TutorialProperty>("DojoTutorials", dojo.transform);
			btn.dailyMissionPrefab = Prefab<CSDailyMission>("DailyMission");
			CSDailyMission missions = btn.dailyMissionPrefab.GetComponent<CSDailyMission>();
			// The callback runs once, on the single cell prefab, before List stores it as the
			// list's cell prefab.
			missions.eventList = List<EventScrollList, EventCell, CSGlobalData.ActivityUnit>("EventList", missions.transform, cell => {
				cell.ObjReward = reward;
				cell.activityProgressContainer = Texted(W.Add<ProgressBar>("ActivityProgress", cell.progressContainer));
			});
			missions.taskProgress = Texted(W.Add<ProgressBar>("TaskProgress", missions.transform));
			// The stored value is the Image added beside the DynamicImage, not the DynamicImage
			// itself.
			missions.normalRewardPreviewImage = Texted(W.Add<DynamicImage>("NormalRewardPreview", missions.transform)).gameObject.AddComponent<Image>();
			missions.emergencyRewardPreviewImage = Texted(W.Add<EmergencyRewardSprite>("EmergencyRewardPreview", missions.transform)).gameObject.AddComponent<Image>();
			missions.normalRewardContainer = W.Add<Animation>("NormalRewardContainer", missions.transform).transform;
			btn.titleSubmenuPrefab = Prefab<CSNinjaTitle>("NinjaTitle");
			CSNinjaTitle title = btn.titleSubmenuPrefab.GetComponent<CSNinjaTitle>();
			title.fameProgressBar = Texted(W.Add<ProgressBar>("FameProgress", title.transform));
			ninja.STFriend = W.Add<SpriteText>("STFriend", ninja.transform);
			ninja.STFriend.gameObject.AddComponent<Renderer>();
			return all;
		}

		/// <summary>
		/// Size 16 means any unset array of engine objects or widgets gets 16 blank elements.
		/// Returning c lets calls chain.
		/// </summary>
		static T Texted<T>(T c) where T : Component {
			all.Add(c);
			return W.Blanks(c, 16, Texts);
		}

		/// <summary>
		/// Unlike ShopScreens.Prefab, only the screen component is blanked, not the MonoBehaviours
		/// of its children.
		/// </summary>
		static GameObject Prefab<T>(string name) where T : Component {
			GameObject go = W.Obj(name);
			go.AddComponent<RectTransform>();
			Texted(go.AddComponent<T>());
			Headless.RegisterPrefab(name, go);
			return go;
		}

		// A scroll list with its cell prefab.
		static L List<L, C, D>(string name, Transform parent, Action<C> cell = null) where L : UIList<C, D> where C : UICell<C, D> {
			L list = Texted(W.Add<L>(name, parent));
			// A 600 by 500 mask over 600 by 100 cells leaves room for five cells (500 / 100).
			list.cellSize = new Vector2(600f, 100f);
			list.mask = W.Obj("mask", list.transform).AddComponent<RectTransform>();
			list.mask.sizeDelta = new Vector2(600f, 500f);
			// The cell prefab is registered under its type's name, for example "EventCell".
			C c = Prefab<C>(typeof(C).Name).GetComponent<C>();
			if (cell != null) cell(c);
			// cellPrefab is a non-public field declared on the generic base. Reflection on
			// typeof(L) would not return a base class's private field, so the lookup goes through
			// UIList<C, D>.
			typeof(UIList<C, D>).GetField("cellPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(list, c);
			return list;
		}
	}
}
