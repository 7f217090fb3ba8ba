// The run's level objects, built by CSEnemyInit by kind (src/Data/LevelData.txt), and the ninja's body that meets them.
using System;
using System.Reflection;
using UnityEngine;

namespace Player {
	public static class RunPrefabs {
		static readonly string[] Kinds = { "enemy", "small", "coin", "item_fire", "item_thunder", "item_water", "item_roll", "item_boost",
			"item_bigCoin", "item_autoCoin", "item_upgradeTool", "tutorialHint" };

		public static void Wire(CSNinja ninja, CSBtnManager btn) {
			// The pre-run menu: the feedback button sits in its own container; the play button's energy art fades.
			btn.feedbackButton = (uGUIPanelTweener)W.Blank("feedbackButton", W.Obj("FeedbackContainer", btn.transform).transform, typeof(uGUIPanelTweener));
			// The rest of the six pre-run boost slots.
			ninja.preGameShopIsUsingImages = W.Many<UnityEngine.UI.Image>("preGameShopIsUsingImages", ninja.transform, 6);
			ninja.preGameShopBuyButtons = W.Many<Transform>("preGameShopBuyButtons", ninja.transform, 6);
			ninja.preGameShopIsUsingBkgs = W.Many<Transform>("preGameShopIsUsingBkgs", ninja.transform, 6);
			// The egg's reward flies to its place.
			btn.treasureRewardTreasureContainer.gameObject.AddComponent<CSTreasureMove>();
			// The ninja jumps from the menu (which shakes on landing) into the run.
			btn.TrNinja = ninja.transform;
			btn.TrMenu = W.Obj("TrMenu", btn.transform).transform;
			btn.TrMenu.gameObject.AddComponent<Animation>();
			// The ninja's parts that play clips in a run.
			foreach (string f in new[] { "PSHintInHand", "Anim_FriendNinja", "summaryPerformanceRoot", "NinjaWing",
				"TrSteveAokiRocket", "TrSteveAokiRaft", "TrMonkeyCloud", "TrAnim_SkillOutlook", "TrAnim_SkillName", "summaryBestScoreImage" }) {
				FieldInfo fi = typeof(CSNinja).GetField(f, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				object v = fi.GetValue(ninja);
				if (v == null) fi.SetValue(ninja, v = W.Blank(f, ninja.transform, fi.FieldType));
				GameObject go = v as GameObject ?? ((Component)v).gameObject;
				if (go.GetComponent<Animation>() == null) go.AddComponent<Animation>();
			}
			btn.playButtonEnergy = W.Add<Animation>("playButtonEnergy", btn.transform);
			btn.playButtonEnergy.gameObject.AddComponent<CanvasGroup>();
			btn.playButtonEnergy.gameObject.AddComponent<UnityEngine.UI.Image>();
			// The upper line the ninja runs on and lands back on after a jump (the code's -32: boost end, customer ninja).
			ninja.flUpYvalue = -32f;
			ninja.NinjaColider = ninja.gameObject.AddComponent<CapsuleCollider>();
			ninja.NinjaColider.radius = 5f;
			ninja.NinjaColider.height = 60f;
			// Fields the run itself fills (a shield, a buff, the continue board...) start empty, as unset inspector fields do;
			// a destroyed object keeps the engine from giving them a blank.
			GameObject none = new GameObject("unset");
			UnityEngine.Object.DestroyImmediate(none);
			foreach (string f in new[] { "FireBuff", "TheWaterBlade", "theContinueBoard", "theHornCD", "theNewWeaponGuide", "theObjLimitBtn", "theProShield" })
				typeof(CSNinja).GetField(f).SetValue(ninja, none);
			foreach (string f in new[] { "TheBuyFish", "theAddFriend", "theDailyMission", "theObjCharacter", "theObjDragon" })
				typeof(CSBtnManager).GetField(f).SetValue(btn, none);
			ninja.skillUpgrade.ninja = ninja;
			// The continue board (a slot per continue ninja, CSGlobalData.iContinueNinjaNum) and the score board's continue panel.
			ninja.revivalMenuPrefab = Board<CSContinueNinjaLogic>("revivalMenu", 7);
			ninja.summaryFriendInfoPrefab = Board<CSContinueInfo>("summaryFriendInfo", 0);
			// The score board shows once the finish is answered.
			ninja.summaryRoot = (RectTransform)W.Blank("summaryRoot", ninja.transform, typeof(RectTransform));
			ninja.summaryRoot.gameObject.SetActive(false);
			ninja.summaryScoreDetailPrefab = Board<CSScoreDetail>("summaryScoreDetail", 0);
			// The popup of a score that passes a rival of the league or a friend; its friends' block plays the pass clip.
			ninja.passFriendPrefab = Board<CSPassFriendLogic>("passFriend", 1);
			ninja.passFriendPrefab.GetComponent<CSPassFriendLogic>().friendsContainer.gameObject.AddComponent<Animation>();
			ninja.xpGainedPrefab = Board<CSLevelUpLogic>("xpGained", 0);
			// The new title after a level-up: its picture from a library of the ten titles (CSGlobalData.strTitleName), a reward per title.
			ninja.newTitlePrefab = ninja.ObjNewTitle = Board<CSNewTitle>("NewTitle", 16);
			CSTitleControl title = ninja.newTitlePrefab.GetComponent<CSNewTitle>().titleControl = (CSTitleControl)W.Blank("titleControl", ninja.newTitlePrefab.transform, typeof(CSTitleControl));
			title.titleLibrary = new uGUISpriteLibrary();
			for (int i = 0; i < 10; i++) title.titleLibrary.sprites.Add(new uGUISpriteLibrary.uGUISpriteLibraryEntry { id = i.ToString(), sprite = new Sprite() });
			ninja.EnemyToScore = Asset("EnemyToScore", typeof(CSEnemyToScore));
			ninja.p_coinTrail = Asset("coinTrail", typeof(CSCoin_Trail));
			// What the skill balls and revivals bring: the screen clear, the guard blade after a revival, the thunder shield, the ice sword, the magnet's coin follower; the dragons that carry to a new scene.
			ninja.protectShield = Asset("protectShield", typeof(CSFollowPos), typeof(CSProShield));
			ninja.protectShield.GetComponent<CSProShield>().ObjThuLine = Asset("ThuLine", typeof(LineRenderer));
			ninja.ObjIceSword = Asset("IceSword", typeof(CSFollowPos), typeof(IceBladeController), typeof(CSIceSword));
			ninja.ObjIceSword.GetComponent<IceBladeController>().ObjIceBlade = Asset("IceBlade", typeof(CSIceBlade));
			ninja.dragonProgressBarPrefab = Board<CSChangeBGCD>("dragonProgressBar", 1);
			ninja.dragonProgressBarPrefab.GetComponent<CSChangeBGCD>().starAnimation.gameObject.AddComponent<Animation>();
			W.With<CSOnEnable>(new[] { ninja.ObjCloud }, GameScene.Widgets);
			W.With<CSCloudControl>(new[] { ninja.ObjCloud }, GameScene.Widgets);
			ninja.ObjClearScreen = Asset("ClearScreen", typeof(CSClearScreen));
			ninja.ObjClearScreen_Fire = Asset("ClearScreen_Fire", typeof(CSClearScreen));
			ninja.ObjClearScreen_Music = Asset("ClearScreen_Music", typeof(CSClearScreen));
			ninja.protectExp = Asset("protectExp", typeof(CSClearScreen));
			ninja.ZhenYuan = Asset("ZhenYuan", typeof(CSFollowPos), typeof(ParticleEmitter), typeof(CSBlade_WuMingDao));
			ninja.ObjCoinFollow = Asset("12CoinFollow", typeof(CSFollowPos));
			W.With<CSDragonMove>(ninja.Transporter, GameScene.Widgets);
			W.With<Animation>(ninja.AnimTransporter);
			ninja.csEnemy.Prefabs = Array.ConvertAll(Kinds, Prefab);
			// A tutorial's hints and results: made by the run from its prefab (and destroyed at the menu). Its sentences, one
			// shown at a time, are the tutorial sheet's words; the two pass conditions move in one container.
			CSTutorialHint hint = Board<CSTutorialHint>("TutorialHint", 16).GetComponent<CSTutorialHint>();
			hint.gameObject.AddComponent<CSOnEnable>();
			hint.animation.gameObject.AddComponent<Animation>();
			hint.passConditionContainer1.parent = hint.passConditionContainer2.parent = W.Obj("passCondition", hint.transform).transform;
			AutoLocalizedStringArray words = new AutoLocalizedStringArray("TUTORIAL_TEXT", "Gameplay Tutorial", hint.textContainers.Length);
			for (int i = 0; i < words.Length; i++) {
				W.Add<UnityEngine.UI.Text>("Text", hint.textContainers[i]).gameObject.AddComponent<LocalizedText>().localizedString = words.array[i];
				hint.textContainers[i].gameObject.SetActive(false);
			}
			hint.runningProgressPrefab = Board<CSRunningProgress>("runningProgress", 16);
			hint.runningProgressPrefab.GetComponent<CSRunningProgress>().progressBar = W.Add<ProgressBar>("progressBar", hint.runningProgressPrefab.transform);
			hint.firstPassTutorialPrefab = Board<CSFirstPassTutorial>("firstPassTutorial", 0);
			hint.titleExamResultPrefab = Board<CSTitleExamResult>("titleExamResult", 0);
			ninja.gameplayTutorialPrefab = hint.gameObject;
			// The camera follows the ninja; the level's objects come in at the view's right edge.
			ninja.csCamera.TargetNinja = ninja.transform;
			ninja.csCamera.offsetX = 100f;
			ninja.csCamera.smoothTime = 5;
			ninja.csEnemy.TrFixTarget = W.Obj("FixTarget", ninja.csCamera.transform).transform;
			ninja.csEnemy.TrFixTarget.localPosition = new Vector3(240f, 0f, 0f);
			// The world the run scrolls: two strips of ground lines in the lines' container (the level's objects go there too).
			ninja.TrLinesContainer = W.Obj("LinesContainer").transform;
			ninja.TrLines = new Transform[2];
			for (int i = 0; i < 2; i++) {
				CSLineMove line = W.Add<CSLineMove>("Lines" + i, ninja.TrLinesContainer);
				line.allLines = new GameObject[0];
				line.TrNinja = ninja.transform;
				line.flStartX = 960f;
				line.flEndX = 720f;
				ninja.TrLines[i] = line.transform;
			}
		}

		static GameObject Asset(string name, params Type[] components) {
			GameObject go = (GameObject)W.Blank(name, null, typeof(GameObject));
			foreach (Type t in components) W.Blanks(go.AddComponent(t), 1, GameScene.Widgets);
			Headless.RegisterPrefab(name, go);
			return go;
		}

		// A screen prefab: a UI object with the component, its unset fields blank UI objects and its arrays that many.
		static GameObject Board<T>(string name, int size) where T : Component {
			GameObject go = (GameObject)W.Blank(name, null, typeof(GameObject));
			W.Blanks(go.AddComponent<T>(), size, GameScene.Widgets);
			uGUISpriteFont font = new uGUISpriteFont();
			for (char ch = ' '; ch <= '~'; ch++) font.characters.Add(new uGUISpriteFont.uGUISpriteCharacter { id = ch.ToString(), sprite = new Sprite() });
			foreach (DynamicSpriteText t in go.GetComponentsInChildren<DynamicSpriteText>(true)) t.spriteFontAsset = font;
			Headless.RegisterPrefab("Run/" + name, go);
			return go;
		}

		// An enemy kills (saw), a small one chases (spider); items are picked up by their tag; coins are pulled in by distance;
		// a tutorial hint (CSEndObject, its fields from the level) is met in any lane and hides its marker.
		static GameObject Prefab(string kind) {
			GameObject go = new GameObject(kind);
			go.tag = kind == "enemy" ? "enemy_saw" : kind == "small" ? "enemy_spider" : kind;
			if (kind == "coin") go.AddComponent<CSCoin>();
			else {
				if (kind == "enemy" || kind == "small") go.AddComponent<CSEnemy>();
				if (kind == "item_upgradeTool") go.AddComponent<CSItem_useful>();
				BoxCollider c = go.AddComponent<BoxCollider>();
				c.isTrigger = true;
				c.size = new Vector3(20f, kind == "tutorialHint" ? 1000f : 30f, 200f);
				if (kind == "tutorialHint") go.AddComponent<CSEndObject>().TrTutorialHint = W.Obj("marker", go.transform).transform;
			}
			Headless.RegisterPrefab("Run/" + kind, go);
			return go;
		}
	}
}
