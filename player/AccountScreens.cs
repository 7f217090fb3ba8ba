// Scene "Game": the account and ninja-war screens: the Facebook link under the settings, the ninja-war prefabs
// (choose, match, end, result, error) and the share screen the result opens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class AccountScreens {
		static readonly Type[] Widgets = { typeof(DynamicSpriteText), typeof(DynamicImage), typeof(uGUISpriteLibrary), typeof(CSReuseablePicture),
			typeof(CCNumericSprite), typeof(Text), typeof(Image), typeof(CanvasGroup), typeof(RectTransform) };

		public static void Build(CSBtnManager btn, SettingsUIController settings) {
			Screen(W.Add<FacebookUIController>("Facebook", settings.transform));
			GameObject share = Prefab<CSShareLogic>("ShareFriend").gameObject;
			share.GetComponent<CSShareLogic>().pivotUpperRight.position = new Vector3(200f, 200f, 0f);
			GameObject error = Prefab<CsNinjaWarError>("NinjaWarError").gameObject;
			NinjaWarResult result = Prefab<NinjaWarResult>("NinjaWarResult");
			result.ObjShareFriend = share;
			CSNinjaWars wars = Prefab<CSNinjaWars>("NinjaWars");
			wars.ObjNinjaWarError = error;
			CSNinjaWarEnd end = Prefab<CSNinjaWarEnd>("NinjaWarEnd");
			end.ObjNinjaWarResult = result.gameObject;
			btn.ObjNinjaWarsInterface = Prefab<CSNinjaWarsChoose>("NinjaWarsInterface").gameObject;
			btn.ObjNinjaWars = wars.gameObject;
			btn.ObjNinjaWarsEnd = end.gameObject;
		}

		static T Prefab<T>(string name) where T : MonoBehaviour {
			T c = Screen(W.Add<T>(name));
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
			return c;
		}
	}
}
