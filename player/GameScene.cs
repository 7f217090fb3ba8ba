// Scene "Game" (build index 1): the ninja, the menu buttons and the screens.
using System;
using UnityEngine;

namespace Player {
	public static class GameScene {
		// The game's own UI widgets on the screens' objects: blank ones where the builder links none.
		public static readonly Type[] Widgets = { typeof(DynamicSpriteText), typeof(DynamicImage), typeof(uGUISpriteLibrary), typeof(NotificationControl),
			typeof(uGUIPanelTweener), typeof(CSReuseablePicture), typeof(CCScrollList), typeof(ScrollRectWithEvents) };

		static readonly System.Collections.Generic.List<Component> added = new System.Collections.Generic.List<Component>();

		static T Add<T>(string name) where T : Component {
			T c = W.Add<T>(name);
			added.Add(c);
			return c;
		}

		// A scroll list with its cell prefab.
		static L List<L, C, D>(string name) where L : UIList<C, D> where C : UICell<C, D> {
			L list = Add<L>(name);
			list.cellSize = new Vector2(600f, 100f);
			list.mask = W.Obj("mask", list.transform).AddComponent<RectTransform>();
			list.mask.sizeDelta = new Vector2(600f, 500f);
			GameObject cell = W.Obj(typeof(C).Name);
			cell.AddComponent<RectTransform>();
			added.Add(cell.AddComponent<C>());
			Headless.RegisterPrefab(typeof(C).Name, cell);
			typeof(UIList<C, D>).GetField("cellPrefab", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(list, cell.GetComponent<C>());
			return list;
		}

		public static void Build() {
			Add<CSCallBackEvent>("CallBackEvent");
			GameObject camGo = W.Obj("Main Camera");
			camGo.tag = "MainCamera";
			camGo.AddComponent<Camera>();
			CSMainCamera cam = camGo.AddComponent<CSMainCamera>();
			cam.TrUICamera = W.Add<Camera>("UICamera").transform;
			cam.MatBackground = new Material[0];
			// Touches reach the ninja through the UI event system and the screen-wide collider in front of the camera: past its
			// near plane (-1000, CSMainCamera) and before the level's objects, so a touch's ray meets it first.
			W.Add<UnityEngine.EventSystems.EventSystem>("EventSystem");
			BoxCollider area = W.Add<BoxCollider>("ScreenArea", camGo.transform);
			area.gameObject.tag = "screenArea";
			area.transform.localPosition = new Vector3(0f, 0f, -500f);
			area.size = new Vector3(100000f, 100000f, 1f);
			CSNinja ninja = Add<CSNinja>("Ninja");
			ninja.gameObject.AddComponent<Renderer>();
			ninja.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			ninja.NinjaAnim = W.Add<SmoothMoves.BoneAnimation>("NinjaAnim", ninja.transform);
			ninja.NinjaAnim.gameObject.AddComponent<Animation>();
			foreach (string bone in new[] { "head", "body", "arm2", "point", "run", "skirt", "sword" }) W.Obj(bone, ninja.NinjaAnim.transform);
			CSBtnManager btn = Add<CSBtnManager>("BtnManager");
			UnityEngine.Object.FindObjectOfType<CSCallBackEvent>().csBtnManager = btn;
			ninja.csCamera = cam;
			ninja.csEnemy = Add<CSEnemyInit>("EnemyInit");
			ninja.csBtnManager = btn;
			ninja.leaderboardFriendsList = List<LeaderboardFriendsScrollList, LeaderboardFriendCell, CSGlobalData.FriendProperty>("LeaderboardFriends");
			ninja.leaderboardRankedScrollList = List<LeaderboardRankedScrollList, LeaderboardRankedCell, CSGlobalData.CompetitionProperty>("LeaderboardRanked");
			ninja.skillUpgrade = Add<CSSkillUpgarde>("SkillUpgrade");
			ninja.characterDataContainer = Add<CSCharacterData>("CharacterData");
			// One price and one badge per pre-run boost (ListOpenCost).
			ninja.preGameShopPrices = W.Many<DynamicSpriteText>("preGameShopPrices", ninja.transform, 6);
			ninja.preGameShopNotifications = W.Many<NotificationControl>("preGameShopNotifications", ninja.transform, 6);
			btn.csNinja = ninja;
			btn.storeMenu = Add<Store>("Store");
			btn.jadeBuyDialog = Add<JadeBuyDialog>("JadeBuyDialog");
			Add<CSAudioControl>("AudioControl");
			Add<CSReceiveRewardDialog>("ReceiveRewardDialog");
			Add<CSMsgControl>("MsgControl");
			Add<SettingsUIController>("SettingsUI");
			Add<DojoUIController>("DojoUI");
			Add<CustomExitDialog>("ExitDialog");
			Add<MountUIController>("MountUI");
			// The settings' rename opens the name board.
			GameObject.Find("SettingsUI").GetComponent<SettingsUIController>().ObjNameNinja = Add<CSNameNinja>("Container_NameNinja");
			Add<CSEnergyControl>("EnergyControl");
			CollectionScreens.Build(btn);
			ShopScreens.Build(btn);
			added.Add(cam);
			added.AddRange(SocialScreens.Build(ninja, btn));
			// Unlinked arrays get 16 blank elements: more than any fixed index the code reads (9 ninjas, 6 dragons, titles).
			foreach (Component c in added) W.Blanks(c, 16, Widgets);
			// One black cover for the menu and the run (the button manager fades it in, the ninja out); the pause countdown in its container.
			btn.theBlack = ninja.theBlack;
			btn.pauseMenuCountdown.transform.parent = btn.pauseMenuCountdownContainer.transform;
			ninja.theSelectedTrailRender.gameObject.AddComponent<TrailRenderer>();
			W.With<CSLineMove>(ninja.TrLines, Widgets);
			W.With<CSNinjaShadowBehaviour>(ninja.theShadow, Widgets);
			foreach (Transform line in ninja.TrLines) line.GetComponent<CSLineMove>().parBG0 = Prefabs.ParBG0;
			ninja.PSHintInHand.gameObject.AddComponent<Animation>();
			// The menu's title, shown again on the way back from the Dojo.
			W.With<CSTitleControl>(new[] { ninja.menuTitle }, Widgets);
			W.With<CSNinjaCustomer>(new[] { ninja.TrFriendNinja }, Widgets);
			// The friend ninja's bone animation is the one its CSNinjaCustomer plays (its Animation comes with the run's parts).
			ninja.Anim_FriendNinja = ninja.TrFriendNinja.GetComponent<CSNinjaCustomer>().Anim_Customer;
			// Sprite-font texts get a font holding every printable character.
			uGUISpriteFont font = new uGUISpriteFont();
			for (char ch = ' '; ch <= '~'; ch++) font.characters.Add(new uGUISpriteFont.uGUISpriteCharacter { id = ch.ToString(), sprite = new Sprite() });
			foreach (Component c in added)
				foreach (DynamicSpriteText t in c.GetComponentsInChildren<DynamicSpriteText>(true)) t.spriteFontAsset = t.spriteFontAsset ?? font;
			RunPrefabs.Wire(ninja, btn);
			added.Clear();
			AccountScreens.Build(btn, font);
		}
	}
}
