/*
 * Two xunit classes check the collection rules against a local GameServer seeded with one player.
 * CollectionTests edits its player me and writes it to a temp file that the server loads when
 * Start runs. It then sends requests through the game's ClientAssistant and reads the replies
 * through a bare CSNetWorkCallBack; Ask hooks the reply event by reflection and steps the headless
 * engine until an answer comes. CollectionJobTests instead logs a guest into the full game through
 * the player's scenes and clicks through the real weapon, chest, fish, ninja and mount screens. It
 * compares the client's global data with the record the server saves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using ClientProvider;
using DataFormat;
using GameServer;
using UnityEngine;
using Xunit;

// The rules of weapons, lotteries, fish, ninjas and dragons: requests sent by the game's ClientAssistant to the server
// stand-in, replies read back through CSNetWorkCallBack, the server seeded with one player.
[Collection("engine")]
public class CollectionTests : IDisposable {
	/// <summary>
	/// xunit builds a new instance for each test, so every test starts from this player; it must be
	/// edited before Start, which serializes it once.
	/// </summary>
	GameServer.Player me = new GameServer.Player { Id = 100001, SnId = "t", Coin = 10000, Jade = 1000, Energy = 5 };
	Server server;
	ClientAssistant client;
	CSNetWorkCallBack callback;
	/// <summary>
	/// GetTempFileName already creates the empty file; Dispose deletes it.
	/// </summary>
	string file = Path.GetTempFileName();

	void Start() {
		Headless.Reset();
		// IncludeFields makes the serializer write public fields as well as properties.
		File.WriteAllText(file, JsonSerializer.Serialize(new List<GameServer.Player> { me }, new JsonSerializerOptions { IncludeFields = true }));
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", file);
		server = Server.Start(0);
		// Cleared once the server has started, so the variable does not carry over to other tests
		// in the process.
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", null);
		GameObject go = new GameObject("PublicHolder");
		// A bare holder whose network callback is the component that Ask listens on.
		go.AddComponent<PublicHolder>().NetworkCallback = callback = go.AddComponent<CSNetWorkCallBack>();
		client = new ClientAssistant();
		// The client connects over loopback to the port the server picked.
		client.Enable("127.0.0.1", server.Port);
	}

	public void Dispose() {
		server?.Stop();
		client?.Disable();
		File.Delete(file);
	}

	// The reply row to the request, as the game's listener of that event gets it (null for a refusal by signal).
	string[] Ask(string evt, Action<ClientAssistant> send) {
		// The event name is built from evt, so evt must match a Callback_..._Event of
		// CSNetWorkCallBack exactly; otherwise e is null.
		EventInfo e = typeof(CSNetWorkCallBack).GetEvent("Callback_" + evt + "_Event");
		// Null until the handler runs; after that it holds the success signal.
		bool? ok = null;
		Table got = null;
		CSNetWorkCallBack.CallbackDelegate h = (s, t) => { ok = s; got = t; };
		e.AddEventHandler(callback, h);
		send(client);
		// At most 500 rounds of a 4 ms sleep and a 0.02 s engine step, about 2 seconds of real
		// time, ending at the first reply.
		for (int i = 0; i < 500 && ok == null; i++) { Thread.Sleep(4); Headless.Step(0.02f); }
		// Removed so that later Asks on the same event do not write into this call's variables.
		e.RemoveEventHandler(callback, h);
		// The reply's first row on success; null on a refusal or when no reply came in time.
		return ok == true ? got.Value[0] : null;
	}

	/// <summary>
	/// Meant for requests whose refusals come as a code in the row; a refusal by signal would make
	/// Ask return null here.
	/// </summary>
	string Code(string evt, Action<ClientAssistant> send) { return Ask(evt, send)[0]; }

	[Fact]
	public void UpgradeCountsAWeaponMaterialByPropertyAndRefusesSpentEquippedOrMaxed() {
		// Inst 1 is the equipped upgrade target, 2 a free weapon of another property, 3 equipped
		// on ninja 1, and 4 already at level 10; there is one hammer 201.
		me.Weapons.Add(new GameServer.Weapon { InstId = 1, Role = 0, WeaponId = 501, Level = 1 });
		me.Weapons.Add(new GameServer.Weapon { InstId = 2, Role = -1, WeaponId = 505, Level = 1 });
		me.Weapons.Add(new GameServer.Weapon { InstId = 3, Role = 1, WeaponId = 502, Level = 1 });
		me.Weapons.Add(new GameServer.Weapon { InstId = 4, Role = -1, WeaponId = 501, Level = 10 });
		me.Items[201] = 1;
		Start();
		// Hammer 201 (same property: 50 x 1.5) and a free Snow Sword (other property: 20 x 0.6): 87 exp from level 1.
		Assert.Equal(new[] { "0", "9800", "1", "501", "3", "27" }, Ask("StrengthenWeapon", c => c.StrengthenWeapon(me.Id, 1, 2, 201, 1, 2, 0, 0, 0, 0, 0, 0)));
		// The same request without a hammer count, after the hammer and weapon 2 were spent, is
		// refused.
		Assert.Equal("-1", Code("StrengthenWeapon", c => c.StrengthenWeapon(me.Id, 1, 2, 201, 0, 0, 0, 0, 0, 0, 0, 0)));
		// Weapon 3 is equipped, so it cannot serve as material.
		Assert.Equal("-1", Code("StrengthenWeapon", c => c.StrengthenWeapon(me.Id, 1, 1, 3, 0, 0, 0, 0, 0, 0, 0, 0)));
		// Weapon 4 is maxed, so it cannot be upgraded.
		Assert.Equal("-1", Code("StrengthenWeapon", c => c.StrengthenWeapon(me.Id, 4, 1, 3, 0, 0, 0, 0, 0, 0, 0, 0)));
	}

	[Fact]
	public void EvolveRefusesBelowMaxOrShortOfMaterialAndEquipReturnsTheOldWeapon() {
		me.Weapons.Add(new GameServer.Weapon { InstId = 1, Role = 0, WeaponId = 501, Level = 9 });
		me.Weapons.Add(new GameServer.Weapon { InstId = 2, Role = -1, WeaponId = 501, Level = 10 });
		me.Weapons.Add(new GameServer.Weapon { InstId = 3, Role = -1, WeaponId = 502, Level = 1 });
		Start();
		// Weapon 1 is at level 9, below max.
		Assert.Equal("-1", Code("EvolveWeapon", c => c.EvolveWeapon(me.Id, 1, 2, 0, 0)));
		// Weapon 2 is at max, but 3 is not enough material for it.
		Assert.Equal("-1", Code("EvolveWeapon", c => c.EvolveWeapon(me.Id, 2, 3, 0, 0)));
		// Equipping weapon 2 on ninja 0 replies with both weapons: 2 now in use and 1 sent back.
		Assert.Equal(new[] { "0", "2", "0", "501", "10", "0", "1", "255", "501", "9", "0" }, Ask("SelectWeapon", c => c.SelectWeapon(me.Id, 0, 1, 2)));
	}

	[Fact]
	public void ChestsTakeKeysFirstThenTheRisingCoinPrice() {
		// One each of keys 108 and 109, and 200 jade.
		me.Items[108] = 1;
		me.Items[109] = 1;
		me.Jade = 200;
		Start();
		// The first coin chest takes a key, so coins stay at 10000; the next two cost 2000 and
		// then 4000 (10000 to 8000 to 4000).
		Assert.Equal(new[] { "10000", "0" }, Ask("GoodLuckWithCoin", c => c.GoodLuckWithCoin(me.Id)).Skip(1).Take(2));
		Assert.Equal("8000", Ask("GoodLuckWithCoin", c => c.GoodLuckWithCoin(me.Id))[1]);
		Assert.Equal("4000", Ask("GoodLuckWithCoin", c => c.GoodLuckWithCoin(me.Id))[1]);
		// The jade chest takes the other key and leaves jade at 200, so the ten-chest draw for
		// jade is refused.
		Assert.Equal(new[] { "200", "0" }, Ask("GoodLuckWithJade", c => c.GoodLuckWithJade(me.Id)).Skip(1).Take(2));
		Assert.Equal("-1", Code("GoodLuckMultiplyTenWithJade", c => c.GoodLuckMultiplyTenWithJade(me.Id)));
	}

	[Fact]
	public void FishRefusalsKeepTheBalance() {
		me.Items[4] = 9;
		Start();
		// With 9 fish the draw is refused, and the reply still shows 9.
		Assert.Equal(new[] { "-1", "9" }, Ask("GoodLuckWithFish", c => c.GoodLuckWithFish(me.Id)));
		string[] offers = Ask("CT_GetExchangableItemList", c => c.CT_GetExchangableItemList(me.Id));
		// The first offer is refused with this balance, and so is an offer id that does not exist.
		Assert.Equal("-1", Code("CT_ExchangeItemByFish", c => c.CT_ExchangeItemByFish(me.Id, 0, uint.Parse(offers[0]))));
		Assert.Equal("-1", Code("CT_ExchangeItemByFish", c => c.CT_ExchangeItemByFish(me.Id, 0, 9999)));
	}

	[Fact]
	public void NinjasRefuseLockedMaxedOrUnpaid() {
		// Ninja 0 at level 60 and 399 jade.
		me.NinjaLevels[0] = 60;
		me.Jade = 399;
		Start();
		// Ninja 3 is locked, levelling ninja 0 at 60 is refused, and unlocking ninja 3 is refused
		// with 399 jade; each refusal comes as a signal, so Ask returns null.
		Assert.Null(Ask("SelectNinja", c => c.SelectNinja(me.Id, 3)));
		Assert.Null(Ask("OperateNinja", c => c.OperateNinja(me.Id, 0)));
		Assert.Null(Ask("UnlockNinja", c => c.UnlockNinja(me.Id, 3)));
	}

	[Fact]
	public void DragonsRefuseUnpaidUnfedAndRepeatedFeeds() {
		// Dragon 0 at level 1, with 299 jade and 2 energy.
		me.DragonLevels[0] = 1;
		me.Jade = 299;
		me.Energy = 2;
		Start();
		Assert.Equal("-1", Code("UnlockDragon", c => c.UnlockDragon(me.Id, 1)));
		Assert.Equal("-1", Code("OperateDragon", c => c.OperateDragon(me.Id, 0)));
		// The reward is refused with -2 before any feed; the first feed passes, a second is
		// refused with -2, and the reward is then refused with -1.
		Assert.Equal("-2", Code("GetDragonFeedReward", c => c.GetDragonFeedReward(me.Id, 0)));
		Assert.Equal("0", Code("FeedDragon", c => c.FeedDragon(me.Id, 0)));
		Assert.Equal("-2", Code("FeedDragon", c => c.FeedDragon(me.Id, 0)));
		Assert.Equal("-1", Code("GetDragonFeedReward", c => c.GetDragonFeedReward(me.Id, 0)));
	}
}

// The jobs of weapons, chests, fish lottery, ninjas and mounts run through the player's scenes, the real screens and the server stand-in.
[Collection("engine")]
public class CollectionJobTests : IDisposable {
	/// <summary>
	/// Replaced when the weapon-guide test restarts the server.
	/// </summary>
	Server server;
	/// <summary>
	/// The state file that Saved reads; it stays set in GAME_SERVER_STATE, so a restarted server
	/// loads the same record.
	/// </summary>
	string state;

	// The player's record as the server saved it.
	GameServer.Player Saved() {
		// Only one player is saved, so the first entry is that player.
		return JsonSerializer.Deserialize<List<GameServer.Player>>(File.ReadAllText(state), new JsonSerializerOptions { IncludeFields = true })[0];
	}

	// Logs in as the guest whose account the server already holds (tutorial passed), on the main menu.
	CSGlobalData Menu(Action<GameServer.Player> seed = null) {
		// Each call resets the engine and starts a fresh folder and server.
		Headless.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "coll-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// SnId is this device's id, so the guest login finds this account; Passed holds 0, so the
		// first tutorial counts as done.
		GameServer.Player p = new GameServer.Player { Id = 100001, SnId = SystemInfo.deviceUniqueIdentifier, Nickname = "T", Coin = 100000, Jade = 2000,
			Energy = 5, Passed = new List<int> { 0 } };
		p.NinjaLevels[0] = p.DragonLevels[0] = 1;
		p.Weapons.Add(new GameServer.Weapon { InstId = 1, Role = 0, WeaponId = 501, Level = 1 });
		// The next weapon made gets inst 10, which the chest and guide tests look up.
		p.NextWeaponInst = 10;
		// The seed runs after the defaults, so it can change any of them.
		seed?.Invoke(p);
		state = Path.Combine(dir, "state.json");
		File.WriteAllText(state, JsonSerializer.Serialize(new[] { p }, new JsonSerializerOptions { IncludeFields = true }));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		server = Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		// global:: names the Player namespace, since using GameServer makes Player also mean
		// GameServer.Player.
		global::Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
		global::Player.Program.Click("LoadingCamera", "ClickGuestLogin", null);
		// The coin text marks the menu as shown; one more second lets it settle.
		Assert.True(Until(() => CSNinja.singleNinja != null && GameObject.Find("Ninja/coinText") != null, 30));
		global::Player.Program.Wait(1f);
		return PublicHolder.Instance.GlobalData;
	}

	static bool Until(Func<bool> done, double seconds) {
		var clock = System.Diagnostics.Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			global::Player.Program.Wait(0.1f);
		}
		return true;
	}

	/// <summary>
	/// Each click is followed by 1.5 s so the screen and any server reply can land before the next
	/// step.
	/// </summary>
	static void Click(string obj, string method, string arg = null) {
		global::Player.Program.Click(obj, method, arg);
		global::Player.Program.Wait(1.5f);
	}

	public void Dispose() {
		server?.Stop();
	}

	/// <summary>
	/// Path of the menu's top container, under which the weapon, character and mount screens
	/// appear.
	/// </summary>
	const string Top = "BtnManager/menuContainerTopRoot/";

	[Fact]
	public void WeaponScreensUpgradeTheEquippedWeaponToItsMaxAndEvolveIt() {
		CSGlobalData g = Menu(p => {
			p.Items[201] = 3;
			p.Weapons[0].Level = 9;
			p.Weapons.Add(new GameServer.Weapon { InstId = 2, Role = -1, WeaponId = 501, Level = 1 });
			p.Weapons.Add(new GameServer.Weapon { InstId = 3, Role = -1, WeaponId = 505, Level = 15 });
			p.Weapons.Add(new GameServer.Weapon { InstId = 4, Role = -1, WeaponId = 505, Level = 1 });
		});
		// Taken before the weapon screen opens, as the baseline for the back-button stack.
		int backEvents = AndroidBackButtonHandler.Instance.eventStack?.Count ?? 0;
		Click("BtnManager", "ClickNewWeapon");
		// Back from the all-weapons view by the Back key: the weapon screen's back handler is on the stack once.
		Click(Top + "WeaponSystem(Clone)", "ClickAllWeapon");
		// Escape from the all-weapons view must leave exactly one weapon-screen handler on the
		// stack.
		global::Player.Program.Command(new[] { "key", "escape" });
		global::Player.Program.Wait(1.5f);
		Assert.Equal(backEvents + 1, AndroidBackButtonHandler.Instance.eventStack.Count);
		Click(Top + "WeaponSystem(Clone)", "BtnUpgrade");
		// Taps the first listed weapon three times, spending hammers on the level-9 weapon.
		for (int i = 0; i < 3; i++) Click(Top + "WeaponUpgrade(Clone)", "OnTap", "0");
		Click(Top + "WeaponUpgrade(Clone)", "BtnUpgrade");
		global::Player.Program.Wait(3f);
		Assert.Equal(10, g.GetBanWeaponTempByInstID(1).curLevel);
		// The upgrade to level 10 costs 300 coins: 100000 to 99700.
		Assert.Equal(99700ul, g.Bank.Coins);
		Click(Top + "WeaponUpgrade(Clone)", "BtnBack");
		Click(Top + "WeaponSystem(Clone)", "BtnEvolute");
		Click(Top + "WeaponEvolute(Clone)", "BtnEvolute");
		global::Player.Program.Wait(4f);
		// Evolving turns 501 into 502, spends inst 2 and costs 1000 coins (99700 to 98700).
		Assert.Equal(502, g.GetBanWeaponTempByInstID(1).id);
		Assert.DoesNotContain(g.list_BanWeaponTemp, t => t.instID == 2);
		Assert.Equal(98700ul, g.Bank.Coins);
		// The other weapon tapped on the evolve screen is the one evolved.
		Click(Top + "WeaponEvolute(Clone)", "OnTap", "0");
		Click(Top + "WeaponEvolute(Clone)", "BtnEvolute");
		global::Player.Program.Wait(4f);
		// Weapon 3, a 505 at level 15, becomes 506 for 3000 coins (98700 to 95700); with inst 4
		// spent too, the saved list holds just two weapons.
		Assert.Equal(506, g.GetBanWeaponTempByInstID(3).id);
		Assert.Equal(95700ul, g.Bank.Coins);
		Assert.Equal(new[] { (502, 10), (506, 15) }, Saved().Weapons.Select(w => (w.WeaponId, w.Level)));
		// Back to the weapon screen and closed: no handler of it stays on the back-button stack.
		Click(Top + "WeaponEvolute(Clone)", "BtnBack");
		Click(Top + "WeaponSystem(Clone)", "BtnBack");
		// Closing both screens leaves the stack as it was before the weapon screen opened.
		Assert.Equal(backEvents, AndroidBackButtonHandler.Instance.eventStack.Count);
	}

	// A chest's weapon, then another weapon spent on an upgrade (the count unchanged): the ninja's weapon list shows the
	// drawn weapon, not the spent one.
	[Fact]
	public void TheNinjasWeaponListShowsAChestWeaponAfterAnotherIsSpentOnAnUpgrade() {
		Menu(p => p.Weapons.Add(new GameServer.Weapon { InstId = 2, Role = -1, WeaponId = 505, Level = 5 }));
		Click("BtnManager", "ClickNewWeapon");
		Click(Top + "WeaponSystem(Clone)", "BtnCat");
		// The coin chest draws a new weapon, which gets inst 10.
		Click("Store/Chest/WeaponLottery(Clone)", "ClickCoinLottery");
		global::Player.Program.Wait(2f);
		Click("Store", "ClickCloseStore");
		Click(Top + "WeaponSystem(Clone)", "BtnUpgrade");
		// Taps inst 2 by its index in the upgrade list rather than by a fixed slot.
		Click(Top + "WeaponUpgrade(Clone)", "OnTap", BanWeaponUpgrade.Instance.list_Weapon.FindIndex(w => w.banWeaponTemp.instID == 2).ToString());
		Click(Top + "WeaponUpgrade(Clone)", "BtnUpgrade");
		global::Player.Program.Wait(3f);
		Click(Top + "WeaponUpgrade(Clone)", "BtnBack");
		Click(Top + "WeaponSystem(Clone)", "BtnBack");
		Click("BtnManager", "ClickCharacter");
		Click(Top + "CharacterMenu(Clone)", "ClickChangeWeapon");
		CSCharacterWeapon arms = GameObject.Find("BtnManager/altCanvas/CharacterWeapon(Clone)").GetComponent<CSCharacterWeapon>();
		// Inst 2 was spent, so the list holds 1 and the drawn 10.
		Assert.Equal(new ulong[] { 1, 10 }, arms.weaponList.Datas.Select(t => t.instID).OrderBy(i => i));
	}

	// A new player at level 3: the guide's reward gives the Snow Sword, coins and hammers, the guide leads to its
	// upgrade with a hammer; the next start's finish panel pays; a second take of either is refused.
	[Fact]
	public void WeaponGuideRewardLeadsToAnUpgradeAndTheFinishPaysOnce() {
		CSGlobalData g = Menu(p => { p.Fame = 10; p.WeaponGuide = true; p.LoginRewardDay = Players.Today(); });
		Assert.True(Until(() => GameObject.Find("NewWeaponReward(Clone)") != null, 10));
		Click("NewWeaponReward(Clone)", "ClickCloseBtn");
		// The reward adds the Snow Sword as inst 10 (505), 2000 coins on top of 100000, and 5 iron
		// hammers.
		Assert.Equal((505, 102000ul, 5), (g.GetBanWeaponTempByInstID(10).id, g.Bank.Coins, (int)g.Treasure.TreasureAmount(TreasureName.Hammer_Iron)));
		const string arms = "BtnManager/altCanvas/CharacterWeapon(Clone)", guide = "BtnManager/altCanvas/WeaponGuide(Clone)/targetObjectContainer/";
		Click("BtnManager", "ClickCharacter");
		// Step 1's text and arrow on the ninja menu's change-weapon button, step 3's on the equip button once the Snow Sword is picked.
		CSWeaponGuide steps = CSNinja.singleNinja.theNewWeaponGuide.GetComponent<CSWeaponGuide>();
		Assert.Equal((1, "CSWIN_WORDS_IN_WEAPON_GUIDE_002", true), ((int)steps.step, steps.middleText.text, steps.animationContainer.gameObject.activeSelf));
		Assert.NotNull(GameObject.Find(guide + "changeWeaponButton"));
		Click(Top + "CharacterMenu(Clone)", "ClickChangeWeapon");
		Click(guide + "CharacterWeaponCell(Clone)", "ClickChangeWeapon");
		Assert.Equal((3, "CSWIN_WORDS_IN_WEAPON_GUIDE_004", true), ((int)steps.step, steps.topText.text, steps.animationContainer.gameObject.activeSelf));
		Assert.NotNull(GameObject.Find(guide + "equipButton"));
		Click(arms, "ClickEquipWeapon");
		Click(arms, "ClickGoToWeaponView");
		Click(Top + "WeaponUpgrade(Clone)", "OnTap", "0");
		Click(Top + "WeaponUpgrade(Clone)", "BtnUpgrade");
		global::Player.Program.Wait(3f);
		// One hammer takes inst 10 to level 2 and moves the guide to step 7.
		Assert.Equal((2, 7), (g.GetBanWeaponTempByInstID(10).curLevel, (int)CSNinja.singleNinja.theNewWeaponGuide.GetComponent<CSWeaponGuide>().step));
		// The next start, on the saved state: the saved guest logs in by itself (a new launch, the guide's static unset).
		server.Stop();
		Headless.Reset();
		CSWeaponGuide.menuTutorialInProgress = false;
		// A new server on the same state file, whose new port is published before the scenes
		// register.
		server = Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		global::Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("NewWeaponFinish(Clone)") != null, 40));
		Click("NewWeaponFinish(Clone)", "ClickFinishBtn");
		g = PublicHolder.Instance.GlobalData;
		// The finish panel pays 50 jade on top of 2000 and one silver key.
		Assert.Equal((2050ul, 1), (g.Bank.Jades, (int)g.Treasure.TreasureAmount(TreasureName.Key_Silver)));
		// Both panels shown again: the server refuses.
		g.isNewWeaponGuide = true;
		Click("Ninja", "UpdateRankCompetition");
		Click("NewWeaponReward(Clone)", "ClickCloseBtn");
		(g.isNewWeaponGuide, g.isNewWeaponFinish) = (false, true);
		Click("Ninja", "UpdateRankCompetition");
		Click("NewWeaponFinish(Clone)", "ClickFinishBtn");
		GameServer.Player s = Saved();
		// The saved record: two weapons, coins at 101900 after the 100-coin upgrade, and jade
		// still at 2050.
		Assert.Equal((2, 101900ul, 2050ul, 9, false, false), (s.Weapons.Count, s.Coin, s.Jade, s.Items[201], s.WeaponGuide, s.WeaponGuideDone));
	}

	[Fact]
	public void MountScreenUnlocksRidesLevelsAndFeedsADragon() {
		// Twenty each of items 1001 and 1002 for levelling and feeding.
		Menu(p => { p.Items[1001] = 20; p.Items[1002] = 20; });
		Click("BtnManager", "ClickDragon");
		Click(Top + "MountMenu(Clone)", "ClickDragon2");
		Click(Top + "MountMenu(Clone)", "ClickChooseDragon");
		Click(Top + "MountMenu(Clone)", "ClickBeastLevelUp");
		Click(Top + "MountMenu(Clone)", "ClickFeedDragon");
		Click(Top + "MountMenu(Clone)", "ClickDragonBackToShop");
		CSGlobalData g = PublicHolder.Instance.GlobalData;
		// The green dragon is chosen and levelled to 2 for 300 jade (2000 to 1700); the feed costs
		// 2 energy (5 to 3).
		Assert.Equal(DragonName.GreenDragon, g.DragonInuse);
		Assert.Equal(2, g.DragonList[2].Level);
		Assert.Equal(1700ul, g.Bank.Jades);
		Assert.True(g.DragonList[2].HasFeed);
		Assert.Equal(3, g.Energy.Energy);
	}

	[Fact]
	public void NinjaScreenUnlocksLevelsArmsAndChoosesANinjaAndSyncsOnClose() {
		CSGlobalData g = Menu(p => p.Weapons.Add(new GameServer.Weapon { InstId = 2, Role = -1, WeaponId = 505, Level = 1 }));
		Click("BtnManager", "ClickCharacter");
		CSCharacterControl menu = CSBtnManager.singleBtnManager.theObjCharacter.GetComponent<CSCharacterControl>();
		// Scrolls to ninja 1, and the drag end makes it the ninja on show.
		menu.characterList.ScrollToIndex(1);
		Click(Top + "CharacterMenu(Clone)", "OnCharacterListDragEnd");
		Click(Top + "CharacterMenu(Clone)", "ClickUnlockNinja");
		Click(Top + "CharacterMenu(Clone)", "ClickLevelUp");
		Click(Top + "CharacterMenu(Clone)", "ClickChooseNinja");
		// The unlock and level-up together cost 8050 coins (100000 to 91950).
		Assert.Equal(91950ul, g.Bank.Coins);
		Click(Top + "CharacterMenu(Clone)", "ClickShowDetail");
		Assert.Contains("Run Like The Wind", GameObject.Find("BtnManager/altCanvas/CharacterDetail(Clone)").GetComponent<CSCharacterDetail>().characterSkill.text);
		Click(Top + "CharacterMenu(Clone)", "ClickChangeWeapon");
		CSCharacterWeapon arms = GameObject.Find("BtnManager/altCanvas/CharacterWeapon(Clone)").GetComponent<CSCharacterWeapon>();
		arms.ShowWeaponInfo(g.GetBanWeaponTempByInstID(2).ToBanWeapon());
		Click("BtnManager/altCanvas/CharacterWeapon(Clone)", "ClickEquipWeapon");
		// Owner 1 means inst 2 is now on ninja 1.
		Assert.Equal(1, g.GetBanWeaponTempByInstID(2).owner);
		Click(Top + "CharacterMenu(Clone)", "ClickCloseCharacter");
		global::Player.Program.Wait(2f);
		Assert.Null(GameObject.Find(Top + "CharacterMenu(Clone)"));
		Assert.Equal(NinjaName.AJMD, g.ninjaInUse.NinjaName);
		GameServer.Player p = Saved();
		// After the close, the saved record has ninja 1 in use at level 2, the same coins, and
		// weapon 2 on role 1.
		Assert.Equal((1, 2, 91950ul, 1), (p.NinjaInUse, p.NinjaLevels[1], p.Coin, p.Weapons[1].Role));
	}

	[Fact]
	public void FishStoreBuysFishDrawsAndExchanges() {
		CSGlobalData g = Menu();
		Click("BtnManager", "ClickLotteryOnMenu");
		CSLottery fish = CSBtnManager.singleBtnManager.storeMenu.lottery;
		Assert.True(fish.gameObject.activeInHierarchy);
		Click("Store/Lottery/Lottery", "ClickBuyFishGift1");
		// Gift 1 gives 100 fish for 10 jade.
		Assert.Equal(100ul, g.Bank.Fishs);
		Assert.Equal(1990ul, g.Bank.Jades);
		Click("Store/Lottery/Lottery", "ClickLotteryBtn");
		global::Player.Program.Wait(3f);
		// One draw costs 30 fish.
		Assert.Equal(70ul, g.Bank.Fishs);
		GameServer.Player p = Saved();
		// Each exchange entry holds an item id and a count; the slot taken is one offering item
		// 1001 or 103.
		int slot = p.Exchange.FindIndex(o => o[0] == 1001 || o[0] == 103);
		Click("Store/Lottery/Lottery", "ClickExchangeItemBtn" + (slot + 1));
		Assert.Equal(p.Exchange[slot][1] - 1, Saved().Exchange[slot][1]);
		// The count offered drops by one, and the fish drop by 10 for item 1001 or by 20 for item
		// 103.
		Assert.Equal(70ul - (p.Exchange[slot][0] == 1001 ? 10ul : 20ul), g.Bank.Fishs);
		// Short of fish, the ten-fish draw's dialog opens the fish packs; then it shows the ten items drawn, and closes.
		Click("Store/Lottery/Lottery", "Click10LotteryBtn");
		Click("BtnManager/altCanvas/BuyFish(Clone)", "ClickBuyFishDialog");
		Click("BtnManager/altCanvas/FishGift(Clone)", "ClickBuyFishGift2");
		Click("BtnManager/altCanvas/LotteryResult(Clone)", "ClickAcceptBtn");
		// The record before the ten-fish draw, kept to compare against.
		p = Saved();
		Click("Store/Lottery/Lottery", "Click10LotteryBtn");
		global::Player.Program.Wait(2f);
		GameServer.Player q = Saved();
		// The drawn items are every non-fish item whose count rose, once per unit, plus the
		// weapons added past the old list's end.
		IEnumerable<int> got = q.Items.Where(i => i.Key != 4).SelectMany(i => Enumerable.Repeat(i.Key, i.Value - p.Items.GetValueOrDefault(i.Key)))
			.Concat(q.Weapons.Skip(p.Weapons.Count).Select(w => w.WeaponId));
		var ten = UnityEngine.Object.FindObjectsOfType(typeof(CS10LotterRewardItem)).Cast<CS10LotterRewardItem>().ToList();
		// Their picture ids must match the shown rewards' sprites, compared sorted since the order
		// can differ; each of the ten shows x1.
		Assert.Equal(got.Select(id => BanDataManager.Instance.GetItem(id).PictrueID).OrderBy(n => n), ten.Select(i => i.itemImage.spriteName).OrderBy(n => n));
		Assert.Equal(Enumerable.Repeat("x1", 10), ten.Select(i => i.itemQuantity.Text));
		// The exchange's result is still open beside it.
		Click("Store/LotteryResult(Clone)#2", "ClickAcceptBtn");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(CS10LotterRewardItem)));
	}

	[Fact]
	public void ChestStoreDrawsWeaponsAndOpensTheCatalogue() {
		CSGlobalData g = Menu();
		Click("BtnManager", "ClickNewWeapon");
		Click(Top + "WeaponSystem(Clone)", "BtnCat");
		const string chest = "Store/Chest/WeaponLottery(Clone)";
		Click(chest, "ClickCoinLottery");
		global::Player.Program.Wait(2f);
		// A coin draw costs 2000 coins.
		Assert.Equal(98000ul, g.Bank.Coins);
		Click(chest, "ClickJadeLottery10");
		global::Player.Program.Wait(2f);
		// The ten-draw costs 280 jade (2000 to 1720); 1 + 1 + 10 weapons make 12, in the client
		// and in the saved record.
		Assert.Equal(1720ul, g.Bank.Jades);
		Assert.Equal(12, g.list_BanWeaponTemp.Count);
		Assert.Equal(12, Saved().Weapons.Count);
		Click(chest, "ClickAllWeapon");
		// The catalogue lists 41 weapons and hides the chest until its back button is clicked.
		Assert.Equal(41, BanAllWeapon.Instance.list_AllWeapon.Count);
		Assert.False(GameObject.Find(chest));
		Click(Top + "BanAllWeapon(Clone)", "BtnBack");
		Assert.True(GameObject.Find(chest));
	}
}
