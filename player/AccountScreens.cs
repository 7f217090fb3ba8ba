// Scene "Game": the account screens (the Facebook link under the settings, the exit dialog, force quit, online
// notice, offer wall, achievements) and the ninja-war prefabs (choose, match, end, result, error, share).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class AccountScreens {
		static readonly Type[] Widgets = { typeof(DynamicSpriteText), typeof(DynamicImage), typeof(uGUISpriteLibrary), typeof(CSReuseablePicture),
			typeof(CCNumericSprite), typeof(Text), typeof(Image), typeof(CanvasGroup), typeof(RectTransform) };
		static uGUISpriteFont Font;

		public static void Build(CSBtnManager btn, uGUISpriteFont font) {
			Font = font;
			FacebookUIController fb = Screen(W.Add<FacebookUIController>("Facebook", GameObject.Find("SettingsUI").transform));
			fb.overwriteDisplayObject.SetActive(false);
			fb.disconnectDisplayObject.SetActive(false);
			GameObject.Find("ExitDialog").GetComponent<CustomExitDialog>().dialogPrefab = Prefab<CustomExitDialog>("ExitDialogPopup").gameObject;
			W.Obj("Button_Dojo", btn.transform);
			GameObject.Find("CallBackEvent").GetComponent<CSCallBackEvent>().TrNetConnectedBoard.SetActive(false);
			// The continue board is made by a death in a run, none is in the scene: a destroyed one, which the engine
			// stand-in leaves in place and the code's checks take for none.
			UnityEngine.Object.DestroyImmediate(btn.csNinja.theContinueBoard = new GameObject("ContinueBoard"));
			CSForceQuit quit = Prefab<CSForceQuit>("ForceQuit");
			quit.contents = Array.ConvertAll(new[] { 0, 1, 2, 3 }, i => new AutoLocalizedString("ForceQuit" + i));
			btn.forceQuitPrefab = quit.gameObject;
			btn.csNinja.ObjOnlineNotice = Prefab<CSOnlineNotice>("OnlineNotice").gameObject;
			Screen(W.Add<CSOfferWall>("OfferWall", btn.transform));
			W.Add<ShowAchievementUI>("Achievements", btn.transform);

			GameObject share = Prefab<CSShareLogic>("ShareFriend").gameObject;
			// The captured frame: corners in front of the main camera.
			Vector3 front = GameObject.Find("Main Camera").transform.position + Vector3.forward * 10f;
			share.GetComponent<CSShareLogic>().pivotLowerLeft.position = front - Vector3.one;
			share.GetComponent<CSShareLogic>().pivotUpperRight.position = front + Vector3.one;
			NinjaWarResult result = Prefab<NinjaWarResult>("NinjaWarResult");
			result.ObjShareFriend = btn.csNinja.sharePicturePrefab = share;
			// The board the history button opens with the next war of the history (its own prefab: a link to the board's own
			// prefab would point at the board itself once it is made).
			NinjaWarResult detail = Prefab<NinjaWarResult>("NinjaWarResultDetail");
			detail.ObjShareFriend = share;
			detail.ObjNinjaWarResult = result.gameObject;
			result.ObjNinjaWarResult = detail.gameObject;
			CSNinjaWars wars = Prefab<CSNinjaWars>("NinjaWars");
			wars.ObjNinjaWarError = Prefab<CsNinjaWarError>("NinjaWarError").gameObject;
			CSNinjaWarEnd end = Prefab<CSNinjaWarEnd>("NinjaWarEnd");
			end.ObjNinjaWarResult = result.gameObject;
			btn.ObjNinjaWarsInterface = Prefab<CSNinjaWarsChoose>("NinjaWarsInterface").gameObject;
			btn.ObjNinjaWars = wars.gameObject;
			btn.ObjNinjaWarsEnd = end.gameObject;
		}

		static T Prefab<T>(string name) where T : MonoBehaviour {
			GameObject go = W.Obj(name);
			go.AddComponent<RectTransform>();
			T c = Screen(go.AddComponent<T>());
			Headless.RegisterPrefab(name, c.gameObject);
			return c;
		}

		// Blank widgets, titles on the title holders, animations on the animated parts, renderers on the pictures.
		static T Screen<T>(T c) where T : MonoBehaviour {
			W.Blanks(c, 16, Widgets);
			foreach (string f in new[] { "TrMyTitle", "TrCoTitle" }) {
				Transform t = (Transform)typeof(T).GetField(f)?.GetValue(c);
				if (t != null) W.Blanks(t.gameObject.AddComponent<CSTitleControl>(), 16, Widgets);
			}
			foreach (string f in new[] { "TrVsLogo", "MyResult" }) {
				Component t = (Component)typeof(T).GetField(f)?.GetValue(c);
				if (t != null) t.gameObject.AddComponent<Animation>();
			}
			foreach (CSReuseablePicture p in c.GetComponentsInChildren<CSReuseablePicture>(true)) p.gameObject.AddComponent<Renderer>();
			foreach (DynamicSpriteText t in c.GetComponentsInChildren<DynamicSpriteText>(true)) t.spriteFontAsset = Font;
			return c;
		}
	}
}
