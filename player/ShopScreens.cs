// The shop's screens: the buy dialog's jade and silver pages and the energy refill in the store's tabs, and
// the prefabs the shop screens open (purchase rewards, first exchange, low-rank energy, short currency and fish, energy refusal,
// time-limited gift button), built as the other screens (blank widgets).
using System;
using System.Linq;
using UnityEngine;

namespace Player {
	public static class ShopScreens {
		static readonly Type[] Widgets = GameScene.Widgets.Concat(new[] { typeof(CCTipsHint), typeof(CCNumericSprite), typeof(CSSkillProgress) }).ToArray();

		public static void Build(CSBtnManager btn) {
			GameObject reward = Prefab<CSPurchasedJadeReward>("PurchasedJadeReward"), firstChange = Prefab<CSFirstChangeCoin>("FirstChangeCoin");
			foreach (StoreType page in new[] { StoreType.Jade, StoreType.Silver }) {
				// The pages destroy themselves when done: each tab makes its page from the page's prefab when opened.
				CSBuyDialog b = W.Obj(page.ToString()).AddComponent<CSBuyDialog>();
				// Six packs, three tab buttons.
				b.PSBuyOutLook = W.Many<PackedSprite>("PSBuyOutLook", b.transform, 6);
				b.STBuyNum = W.Many<SpriteText>("STBuyNum", b.transform, 6);
				b.STBuyCost = W.Many<SpriteText>("STBuyCost", b.transform, 6);
				b.PSBuyBtnState = W.Many<PackedSprite>("PSBuyBtnState", b.transform, 3);
				b.ObjPurchasedJadeReward = reward;
				b.ObjFirstChangeCoin = firstChange;
				W.Blanks(b, 16, Widgets);
				Headless.RegisterPrefab(page.ToString(), b.gameObject);
				btn.storeMenu.tabs[(int)page].AddComponent<StoreTab>().page = b.gameObject;
			}
			btn.storeMenu.tabs[(int)StoreType.Energy].AddComponent<StoreTab>().page = Prefab<CSEnergyControl>("Energy");
			btn.lowRankEnergyPrefab = Prefab<CSEnergyControl>("LowRankEnergy");
			btn.lowRankEnergyPrefab.GetComponent<CSEnergyControl>().isPrefab = true;
			btn.insufficientCurrencyPrefab = Prefab<CSBuyCoin>("BuyCoin");
			// The not-enough-fish dialog shows as made (ShowBuyCoin(3) fills nothing): its text, its buy and close buttons.
			btn.insufficientFishPrefab = Prefab<CSBuyCoin>("BuyFish");
			CSBuyCoin buyFish = btn.insufficientFishPrefab.GetComponent<CSBuyCoin>();
			buyFish.descriptionText = W.Add<UnityEngine.UI.Text>("descriptionText", buyFish.transform);
			buyFish.descriptionText.text = "Not enough fish. Buy some?";
			W.Button("BuyBtn", buyFish.transform, "Buy", true);
			W.Button("CloseBtn", buyFish.transform, "Close", true);
			btn.csNinja.acceptEnergyPrefab = Prefab<CSAcceptEnergy>("AcceptEnergy");
			btn.csNinja.ObjLimitBtn = Prefab<CSTimeLimitGift>("TimeLimitGiftBtn");
			btn.csNinja.ObjLimitBtn.GetComponent<CSTimeLimitGift>().ObjLimitGiftInterface = Prefab<CSTimeLimitInterface>("TimeLimitInterface");
			// The energy on the play button (ShowFanTuan).
			btn.playButtonEnergy = W.Add<Animation>("playButtonEnergy", btn.transform);
			btn.playButtonEnergy.gameObject.AddComponent<CanvasGroup>();
			btn.playButtonEnergy.gameObject.AddComponent<UnityEngine.UI.Image>();
		}

		// A prefab holding the screen, its fields and its widgets' fields blanked.
		static GameObject Prefab<T>(string name) where T : Component {
			GameObject go = W.Obj(name);
			go.AddComponent<RectTransform>();
			W.Blanks(go.AddComponent<T>(), 16, Widgets);
			foreach (MonoBehaviour m in go.GetComponentsInChildren<MonoBehaviour>(true)) W.Blanks(m, 16, Widgets);
			Headless.RegisterPrefab(name, go);
			return go;
		}
	}

	// A store tab: shown, it makes its page (the buy dialog moves itself under the camera); closing it removes the page,
	// and a page that closed itself closes the store.
	public class StoreTab : MonoBehaviour {
		public GameObject page;
		GameObject shown;
		bool made;

		void OnEnable() {
			made = false;
		}

		void Update() {
			if (!made) {
				made = true;
				shown = (GameObject)Instantiate(page);
				shown.transform.parent = transform;
			} else if (shown == null) transform.parent.GetComponent<Store>().ClickCloseStore();
		}

		void OnDisable() {
			Destroy(shown);
		}
	}
}
