// The prefabs the scenes link and the ones the code loads from Resources by name.
using UnityEngine;
using UnityEngine.UI;

namespace Player {
	public static class Prefabs {
		public static GameObject Swrve, QuickLoading, ServerBtn, ParBG0;

		/// <summary>
		/// Fills the four shared fields that LoadingScene and GameScene read, so Register must run
		/// before those builds or their links stay null. The last three prefabs are only registered
		/// under the paths the game loads by name.
		/// </summary>
		public static void Register() {
			Swrve = Prefab("SwrvePrefab_Android", typeof(SwrveComponent));
			QuickLoading = Prefab("QuickLoading", typeof(CSQuickLoadingYixin));
			W.Blanks(QuickLoading.GetComponent<CSQuickLoadingYixin>(), 16);
			ServerBtn = Prefab("ServerBtn", typeof(CSServerBtn));
			ServerBtn.GetComponent<CSServerBtn>().serverName = W.Add<Text>("Name", ServerBtn.transform);
			ParBG0 = Prefab("parBG0", typeof(CSParBG0));
			// Loaded from Resources by name.
			W.Blanks(Prefab("Ban/BanUIController", typeof(BanUIController)).GetComponent<BanUIController>(), 16, GameScene.Widgets);
			Prefab(SimpleDialog.ResourcesPath, typeof(SimpleDialog));
			Prefab("12CoinFollow", typeof(CSFollowPos));
		}

		/// <summary>
		/// Each prefab is a new object with a RectTransform and the given component, registered
		/// under its path, which is also its name.
		/// </summary>
		static GameObject Prefab(string path, System.Type component) {
			GameObject go = new GameObject(path);
			go.AddComponent<RectTransform>();
			go.AddComponent(component);
			Headless.RegisterPrefab(path, go);
			return go;
		}
	}
}
