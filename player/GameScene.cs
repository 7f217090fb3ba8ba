// Scene "Game" (build index 1): the ninja, the menu buttons and the screens.
using System;
using UnityEngine;

namespace Player {
	public static class GameScene {
		// The game's own UI widgets on the screens' objects: blank ones where the builder links none.
		static readonly Type[] Widgets = { typeof(DynamicSpriteText), typeof(DynamicImage), typeof(uGUISpriteLibrary), typeof(NotificationControl),
			typeof(uGUIPanelTweener), typeof(CSReuseablePicture), typeof(CCScrollList) };

		static readonly System.Collections.Generic.List<Component> added = new System.Collections.Generic.List<Component>();

		static T Add<T>(string name) where T : Component {
			T c = W.Add<T>(name);
			added.Add(c);
			return c;
		}

		public static void Build() {
			GameObject camGo = W.Obj("Main Camera");
			camGo.AddComponent<Camera>();
			CSMainCamera cam = camGo.AddComponent<CSMainCamera>();
			CSNinja ninja = Add<CSNinja>("Ninja");
			CSBtnManager btn = Add<CSBtnManager>("BtnManager");
			ninja.csCamera = cam;
			ninja.csEnemy = Add<CSEnemyInit>("EnemyInit");
			ninja.csBtnManager = btn;
			ninja.leaderboardFriendsList = Add<LeaderboardFriendsScrollList>("LeaderboardFriends");
			ninja.leaderboardRankedScrollList = Add<LeaderboardRankedScrollList>("LeaderboardRanked");
			ninja.skillUpgrade = Add<CSSkillUpgarde>("SkillUpgrade");
			ninja.characterDataContainer = Add<CSCharacterData>("CharacterData");
			ninja.csTutorialHint = Add<CSTutorialHint>("TutorialHint");
			btn.csNinja = ninja;
			btn.storeMenu = Add<Store>("Store");
			btn.jadeBuyDialog = Add<JadeBuyDialog>("JadeBuyDialog");
			Add<CSAudioControl>("AudioControl");
			Add<CSCallBackEvent>("CallBackEvent");
			Add<CSReceiveRewardDialog>("ReceiveRewardDialog");
			Add<CSMsgControl>("MsgControl");
			Add<SettingsUIController>("SettingsUI");
			Add<DojoUIController>("DojoUI");
			Add<CustomExitDialog>("ExitDialog");
			Add<MountUIController>("MountUI");
			Add<CSNameNinja>("Container_NameNinja");
			Add<CSEnergyControl>("EnergyControl");
			added.Add(cam);
			foreach (Component c in added) W.Blanks(c, Widgets);
			added.Clear();
		}
	}
}
