// The screens of the weapons, chests, fish lottery, ninjas and mounts: the prefabs the menu opens, built as
// the other screens (blank widgets), with the game's own sub-components, list cells and linked screens filled in.
using System;
using System.Reflection;
using UnityEngine;

namespace Player {
	// The lists' row layout (a horizontal layout group in the game's prefabs).
	public class RowLayout : UnityEngine.UI.LayoutGroup { }

	public static class CollectionScreens {
		static uGUISpriteFont font;

		public static void Build(CSBtnManager btn) {
			font = new uGUISpriteFont();
			for (char ch = ' '; ch <= '~'; ch++) font.characters.Add(new uGUISpriteFont.uGUISpriteCharacter { id = ch.ToString(), sprite = new Sprite() });
			// The screens hide the menu with the feedback button's container (not the button manager).
			btn.feedbackButton = (uGUIPanelTweener)W.Blank("feedbackButton", W.Obj("feedbackContainer", btn.transform).transform, typeof(uGUIPanelTweener));
			GameObject all = Prefab<BanAllWeapon>("BanAllWeapon").gameObject;
			GameObject lottery = Prefab<CSWeaponLotteryInterface>("WeaponLottery", l => {
				l.ObjBanAllWeapon = all;
				CSWeaponLotteryResult result = (CSWeaponLotteryResult)W.Blank("lotteryResult", l.transform, typeof(CSWeaponLotteryResult));
				result.weaponLotteryInterface = l;
				result.chestRewardItemPrefab = Prefab<CSWeaponLotteryItem>("ChestRewardItem").gameObject;
				result.TrSilverParent = W.Add<Animation>("TrSilverParent", result.transform).transform;
				result.TrGoldParent = W.Add<Animation>("TrGoldParent", result.transform).transform;
				l.lotteryResultContainer = Fill(result, 2).transform;
			}).gameObject;
			Prefab<BanUIController>("Ban/BanUIController", b => {
				b.prefab_WeaponSystem = Prefab<BanWeaponSystem>("WeaponSystem", s => s.ObjBanAllWeapon = all).gameObject;
				b.prefab_WeaponUpgrade = Prefab<BanWeaponUpgrade>("WeaponUpgrade", u => u.cellPrefab = Prefab<WeaponListCell>("UpgradeCell").gameObject).gameObject;
				b.prefab_WeaponEvolute = Prefab<BanWeaponEvolute>("WeaponEvolute", e => e.cellPrefab = Prefab<WeaponListCell>("EvoluteCell").gameObject).gameObject;
				b.prefab_DialogView = Prefab<BanDialogView>("DialogView").gameObject;
				b.prefab_WeaponInfoView = Prefab<BanWeaponInfoView>("WeaponInfoView").gameObject;
				b.prefab_EvoluteFXView = Prefab<BanEvoluteFXView>("EvoluteFXView").gameObject;
				b.prefab_lotteryView = lottery;
			});
			// The new players' weapon guide: its reward panel (back takes it, as Close), its finish panel (back finishes),
			// the guide's arrow and dialog, and the menu buttons its steps 0, 10 and 11 point at (ninja menu, classic mode, play).
			btn.csNinja.ObjNewWeaponReward = GuidePanel("NewWeaponReward", 3, "ClickCloseBtn", "Take");
			btn.csNinja.ObjNewWeaponFinish = GuidePanel("NewWeaponFinish", 2, "ClickFinishBtn", "Finish");
			CSWeaponGuide guide = W.Add<CSWeaponGuide>("WeaponGuide");
			guide.gameObject.AddComponent<RectTransform>();
			guide.targetObjectContainer = W.Obj("targetObjectContainer", guide.transform).AddComponent<RectTransform>();
			guide.animationContainer = W.Obj("animationContainer", guide.transform).AddComponent<RectTransform>();
			guide.arrowAnimation = W.Add<Animation>("arrow", guide.animationContainer);
			guide.dialogContainer = W.Obj("dialogContainer", guide.transform).AddComponent<RectTransform>();
			guide.topText = W.Add<UnityEngine.UI.Text>("topText", guide.dialogContainer);
			guide.middleText = W.Add<UnityEngine.UI.Text>("middleText", guide.dialogContainer);
			guide.bottomText = W.Add<UnityEngine.UI.Text>("bottomText", guide.dialogContainer);
			Headless.RegisterPrefab("WeaponGuide", guide.gameObject);
			btn.csNinja.weaponTutorialPrefab = guide.gameObject;
			btn.gameModesButtonContainer = (uGUIPanelTweener)W.Blank("gameModesButtonContainer", btn.transform, typeof(uGUIPanelTweener));
			btn.playButtonNormal = W.Button("playButtonNormal", btn.transform, "Play").transform;
			btn.csNinja.weaponTutorialObjects = new[] { W.Button("characterButton", btn.transform, "Ninja", true).transform,
				W.Button("normalModeButton", btn.gameModesButtonContainer.transform, "Classic", true).transform, btn.playButtonNormal };
			// The screens' replies end with a toast.
			UnityEngine.Object.FindObjectOfType<CSReceiveRewardDialog>().ObjReceivedWord = Prefab<CSReceivedWord>("ReceivedWord").gameObject;
			// Made when first opened: unset (a destroyed object, so that no builder fills it).
			GameObject none = new GameObject("none");
			UnityEngine.Object.DestroyImmediate(none);
			btn.theObjCharacter = btn.theObjDragon = none;
			// The ninja menu's change-weapon button and the weapon screen's equip button (the guide's steps 1 and 3 point at them).
			btn.characterMenuPrefab = Prefab<CSCharacterControl>("CharacterMenu", c => {
				c.changeWeaponButton = W.Button("changeWeaponButton", c.transform, "Weapon", true).transform;
				c.characterWeaponPrefab = Prefab<CSCharacterWeapon>("CharacterWeapon", w => w.equipButton = W.Button("equipButton", w.transform, "Equip").transform).gameObject;
				c.characterDetailPrefab = Prefab<CSCharacterDetail>("CharacterDetail").gameObject;
				c.unlockArchimedesPrefab = Prefab<CSUnlockArchimedes>("UnlockArchimedes").gameObject;
			}).gameObject;
			btn.mountMenuPrefab = Prefab<MountUIController>("MountMenu", m => {
				m.dragonLibrary = new uGUISpriteLibrary();
				for (int i = 0; i < 5; i++) m.dragonLibrary.sprites.Add(new uGUISpriteLibrary.uGUISpriteLibraryEntry { id = i.ToString(), sprite = new Sprite() });
			}).gameObject;
			btn.ObjPurchasedHint = Prefab<CSPurchasedHint>("PurchasedHint").gameObject;
			// The mounts' level-up plays on the ninja's transporters.
			btn.csNinja.AnimTransporter = W.Many<SmoothMoves.BoneAnimation>("AnimTransporter", btn.csNinja.transform, 5);
			foreach (SmoothMoves.BoneAnimation a in btn.csNinja.AnimTransporter) a.gameObject.AddComponent<Animation>();
			btn.storeMenu.tabs = new GameObject[Enum.GetValues(typeof(StoreType)).Length];
			for (int i = 0; i < btn.storeMenu.tabs.Length; i++) btn.storeMenu.tabs[i] = W.Obj(((StoreType)i).ToString(), btn.storeMenu.transform, false);
			CSLottery fish = W.Add<CSLottery>("Lottery", btn.storeMenu.tabs[(int)StoreType.Lottery].transform);
			// The result: its accept button, and a ten-fish draw's items (one reward item each, under lotteryResult10).
			fish.ObjExchangeResult = fish.ObjLotteryResult = Prefab<CSLotteryResult>("LotteryResult", r => {
				r.acceptButton = W.Button("acceptButton", r.transform, "OK", true).gameObject.AddComponent<RectTransform>();
				r.Obj10LotterReward = Prefab<CS10LotterRewardItem>("10LotterRewardItem").gameObject;
			}).gameObject;
			// The fish packs (the page's and the not-enough-fish dialog's buy button); a pack bought shows in the result.
			btn.purchaseFishPrefab = Prefab<CSFishGift>("FishGift", g => g.ObjExchangeResult = fish.ObjLotteryResult).gameObject;
			fish.CatAnim = W.Add<SmoothMoves.BoneAnimation>("CatAnim", fish.transform);
			fish.CatAnim.gameObject.AddComponent<Animation>();
			W.Obj("run", fish.CatAnim.transform);
			btn.storeMenu.lottery = Fill(fish, 3);
			UnityEngine.Object.Instantiate(lottery).transform.parent = btn.storeMenu.tabs[(int)StoreType.Chest].transform;
		}

		// A weapon guide panel: its back-button type and its button, named as the method it sends.
		static GameObject GuidePanel(string path, int backButtonType, string method, string label) {
			return Prefab<CSNewWeaponReward>(path, p => {
				p.backButtonType = backButtonType;
				W.Button(method, p.transform, label, true);
			}).gameObject;
		}

		static T Prefab<T>(string path, Action<T> links = null) where T : Component {
			GameObject go = W.Obj(path);
			go.AddComponent<RectTransform>();
			T c = go.AddComponent<T>();
			links?.Invoke(c);
			Fill(c, 3);
			Headless.RegisterPrefab(path, go);
			return c;
		}

		// The builder's blanks, then blank game components (filled likewise) in the unset fields typed as one; a list gets a
		// mask, a cell size and a cell prefab.
		static T Fill<T>(T c, int depth) where T : Component {
			W.Blanks(c, 16, GameScene.Widgets);
			foreach (DynamicSpriteText t in c.GetComponentsInChildren<DynamicSpriteText>(true)) t.spriteFontAsset = t.spriteFontAsset ?? font;
			for (Type t = c.GetType(); t != null && t.Assembly == typeof(CSNinja).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					Type ft = f.FieldType;
					if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || f.GetValue(c) != null) continue;
					if (ft == typeof(UnityEngine.UI.LayoutGroup)) {
						f.SetValue(c, W.Obj(f.Name, c.transform).AddComponent<RowLayout>());
					} else if (ft == typeof(RectTransform)) {
						RectTransform r = W.Obj(f.Name, c.transform).AddComponent<RectTransform>();
						r.sizeDelta = new Vector2(600f, 500f);
						f.SetValue(c, r);
					} else if (ft == typeof(Animation)) {
						f.SetValue(c, W.Add<Animation>(f.Name, c.transform));
					} else if (depth > 0 && typeof(Component).IsAssignableFrom(ft) && ft.Assembly == typeof(CSNinja).Assembly && !ft.IsAbstract) {
						bool cell = f.Name == "cellPrefab";
						GameObject go = W.Obj(cell ? ft.Name : f.Name, cell ? null : c.transform);
						go.AddComponent<RectTransform>();
						f.SetValue(c, Fill(go.AddComponent(ft), depth - 1));
						if (cell) Headless.RegisterPrefab(ft.Name, go);
					}
				}
			FieldInfo size = c.GetType().GetField("cellSize");
			if (size != null && (Vector2)size.GetValue(c) == Vector2.zero) size.SetValue(c, new Vector2(600f, 100f));
			return c;
		}
	}
}
