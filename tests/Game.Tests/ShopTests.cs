/*
 * Drives the shop screens end to end. LogIn writes a fresh server state file holding the logged-in
 * account, starts the in-process game server and its HTTP web services on free loopback ports, and
 * passes their locations to the game through environment variables. It then registers the player
 * scenes and clicks through guest login to the menu. Each test calls screen methods by object path
 * and name, lets engine time pass through Until and Player.Program.Wait, and checks the client's
 * bank, energy or reward data, or the server's state file read back by Account. A buy clicked
 * before Unibiller.CompletePurchase is called for its product ends in the failure toast; after
 * that call it goes through.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using Xunit;

// The shop's jobs through the player's scenes, the real screens and the in-process server with its web services.
[Collection("engine")]
public class ShopTests : IDisposable {
	/// <summary>
	/// Receipt for every store purchase made through the screens; PostReceipt uses fresh GUIDs
	/// instead, since the server credits a given receipt only once.
	/// </summary>
	const string Receipt = "{\"json\":\"{}\",\"signature\":\"\"}";
	GameServer.Server server;
	HttpListener web;
	string state;

	/// <summary>
	/// Read through PublicHolder on each use, so it follows the holder built by the current login,
	/// not one from an earlier test.
	/// </summary>
	CSGlobalData Data { get { return PublicHolder.Instance.GlobalData; } }

	// A returning guest (tutorial passed) with these account fields (and any more accounts), logged in to the main menu.
	void LogIn(string fields, string more = "") {
		Headless.Reset();
		// Static that outlives a test, set back so back-button handling starts as on a new launch.
		AndroidBackButtonHandler.enableBackButton = true;
		// A unique temp directory per test keeps each login's server state and game data apart.
		string dir = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		state = Path.Combine(dir, "state.json");
		// The first account's SnId is this device's identifier, the account that guest login
		// returns to. The fields text is spliced after a comma and before the closing brace, so it
		// must be a non-empty field list, and the more text must begin with a comma. For example,
		// LogIn with "Jade":20 makes the account end in "NextWeaponInst":2,"Jade":20}.
		File.WriteAllText(state, "[{\"Id\":100001,\"SnId\":\"" + SystemInfo.deviceUniqueIdentifier + "\",\"Nickname\":\"Me\",\"NicknameSets\":1,"
			+ "\"NinjaLevels\":[1,0,0,0,0,0,0,0,0],\"DragonLevels\":[1,0,0,0,0],\"Passed\":[0],\"NotPassed\":[],\"Coin\":1000,"
			+ "\"EnergySince\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ",\"Weapons\":[{\"InstId\":1,\"WeaponId\":501,\"Level\":1}],"
			+ "\"NextWeaponInst\":2," + fields + "}" + more + "]");
		// The data directory and state path are set before the server starts, and the ports before
		// the scenes are registered.
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		server = GameServer.Server.Start(0);
		// HttpListener prefixes need an explicit port, so a TcpListener on port 0 gets a free one
		// from the OS and is stopped again to leave that port for ServeWebServices.
		TcpListener free = new TcpListener(IPAddress.Loopback, 0);
		free.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
		free.Stop();
		web = server.ServeWebServices(url);
		Environment.SetEnvironmentVariable("GAME_WEBSERVICES_URL", url);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null));
		Player.Program.Click("LoadingCamera", "ClickGuestLogin", null);
		// Login counts as done once the ninja, the callback singleton and the purchased-jade
		// reward data all exist, since tests use each of them right away.
		Assert.True(Until(() => CSNinja.singleNinja != null && Data.PurchasedJadeRewards != null && CSCallBackEvent.singleCallBack != null));
		Player.Program.Wait(1f);
	}

	/// <summary>
	/// The environment variables are cleared so a later test does not pick up this test's
	/// directory, ports or web services address.
	/// </summary>
	public void Dispose() {
		if (web != null) web.Stop();
		if (server != null) server.Stop();
		foreach (string name in new[] { "GAME_DATA_DIR", "GAME_SERVER_STATE", "GAME_SERVER_PORT", "GAME_WEBSERVICES_URL" })
			Environment.SetEnvironmentVariable(name, null);
	}

	/// <summary>
	/// Polls the condition between 0.1 s engine waits and gives up after the given wall-clock
	/// seconds; a condition that is already true returns at once without advancing the engine.
	/// </summary>
	static bool Until(Func<bool> done, double seconds = 20) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Player.Program.Wait(0.1f);
		}
		return true;
	}

	static void Click(string obj, string method) {
		Player.Program.Click(obj, method, null);
		Player.Program.Wait(0.1f);
	}

	// The last toast shown.
	static string Toast() {
		CSReceivedWord w = UnityEngine.Object.FindObjectOfType<CSReceivedWord>();
		return w == null ? null : w.messageText.text;
	}

	/// <summary>
	/// Parses the state file anew on each call, so it sees what the server last saved; First throws
	/// if no account has the id.
	/// </summary>
	JsonElement Account(uint id) {
		return JsonDocument.Parse(File.ReadAllText(state)).RootElement.EnumerateArray().First(p => p.GetProperty("Id").GetUInt32() == id);
	}

	[Fact]
	public void EnergyPurchaseFailsUnpaidAPaidOneResyncsAndARiceBallRefills() {
		LogIn("\"Energy\":1,\"Jade\":20");
		CSBtnManager.singleBtnManager.ClickShowSoul();
		Click("LowRankEnergy(Clone)", "ClickMoneyBuyEntergy");
		Assert.Equal("Selected item is not a valid purchasable item. Failed to purchase.", Toast());
		// Client energy is reset, so reading 1 again after the paid buy shows the value was
		// re-read from the server rather than counted up locally.
		Data.Energy.Reset("0", "0");
		Unibiller.CompletePurchase("sms_energy5", Receipt);
		Click("LowRankEnergy(Clone)", "ClickMoneyBuyEntergy");
		Assert.True(Until(() => Data.Energy.Energy == 1));
		// Without Fame the rice ball costs no jade here: energy goes from 1 to 6 and the 20 jade
		// stay, unlike at Fame 40 below.
		Click("LowRankEnergy(Clone)", "ClickFunTuanBtn");
		Assert.True(Until(() => Data.Energy.Energy == 6));
		Assert.Equal(20ul, Data.Bank.Jades);
	}

	[Fact]
	public void EnergyGoesToAFriendOnceAndARefusalIsKept() {
		LogIn("\"Friends\":[{\"Id\":100002}]", ",{\"Id\":100002,\"SnId\":\"pal\",\"Nickname\":\"Pal\",\"Friends\":[{\"Id\":100001}]}");
		CSNinja.singleNinja.UpdateFriendList();
		Func<LeaderboardFriendCell[]> cells = () => UnityEngine.Object.FindObjectsOfType(typeof(LeaderboardFriendCell)).Cast<LeaderboardFriendCell>().Where(c => c.Data != null).ToArray();
		Assert.True(Until(() => cells().Length == 2));
		LeaderboardFriendCell pal = cells().First(c => c.Data.id == 100002), me = cells().First(c => c.Data.id == 100001);
		pal.ClickSendEnergyBtn();
		// The second send is refused, as the single message saved for 100002 shows.
		pal.ClickSendEnergyBtn();
		// Depth of the back-button stack before the popup opens; rejecting the popup must bring it
		// back to exactly this depth.
		int backEvents = AndroidBackButtonHandler.Instance.eventStack?.Count ?? 0;
		me.ClickSendEnergyBtn();
		Player.Program.Wait(0.1f);
		Click("AcceptEnergy(Clone)", "ClickRejectEnergy");
		Assert.Equal(backEvents, AndroidBackButtonHandler.Instance.eventStack.Count);
		Assert.True(Until(() => Account(100001).GetProperty("RejectEnergy").GetBoolean()));
		JsonElement[] got = Account(100002).GetProperty("Messages").EnumerateArray().ToArray();
		Assert.Single(got);
		Assert.Equal((int)MsgType.Energy, got[0].GetProperty("Type").GetInt32());
		Assert.Equal(100001u, got[0].GetProperty("Sender").GetUInt32());
	}

	[Fact]
	public void JadePurchaseFailsUnpaidAndAPaidOneIsCreditedDoubleThroughTheReceiptPost() {
		LogIn("\"Jade\":20");
		Click("BtnManager", "ClickShowJade");
		Click("Jade(Clone)", "ClickShowJade");
		Click("Jade(Clone)", "ClickBuyView0");
		Assert.Equal("$0.99", GameObject.Find("Jade(Clone)").GetComponent<CSBuyDialog>().STBuyJadeCost.Text);
		Click("Jade(Clone)", "ClickConfirmBuyJade");
		Assert.Equal("Selected item is not a valid purchasable item. Failed to purchase.", Toast());
		Assert.Equal(20ul, Data.Bank.Jades);
		Unibiller.CompletePurchase("com.zenvalor_na.nmd2.jade_001", Receipt);
		// Cleared by hand after the failed attempt so the next confirm click is handled.
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		Click("Jade(Clone)", "ClickConfirmBuyJade");
		// The first buy of the pack doubles: 20 plus twice 60 gives 140, while the purchase total
		// counts the 60 bought.
		Assert.True(Until(() => Data.Bank.Jades == 140));
		Assert.Equal(60, Data.PurchasedJadeRewards.TotalJade);
	}

	[Fact]
	public void JadeBuysCoinsAtTheTablesRateDoubleOnTheDaysFirstAndNotWithoutTheJade() {
		LogIn("\"Jade\":250");
		// Each exchange in the store opened anew: the success panel closes the page and the store.
		foreach (string pack in new[] { "ClickBuyView1", "ClickBuyView1" }) {
			// Cleared each round so the store button responds after the previous exchange's
			// success panel.
			CSBtnManager.singleBtnManager.isBtnNotWork = false;
			Click("BtnManager", "ClickShowCoins");
			Click("Silver(Clone)", "ClickShowCoins");
			Click("Silver(Clone)", pack);
			Click("Silver(Clone)", "ClickConfirmChangeCoin");
			Player.Program.Wait(1f);
			Click("Silver(Clone)", "ClickBuySuccess");
		}
		// Each exchange through View1 costs 100 jade, taking 250 down to 50, and gives 11000
		// coins, doubled to 22000 on the day's first exchange.
		Assert.Equal(50ul, Data.Bank.Jades);
		Assert.Equal(1000ul + 22000 + 11000, Data.Bank.Coins);
		CSBtnManager.singleBtnManager.isBtnNotWork = false;
		Click("BtnManager", "ClickShowCoins");
		Click("Silver(Clone)", "ClickBuyView2");
		Click("Silver(Clone)", "ClickConfirmChangeCoin");
		// View2 costs more than the 50 jade left, so the BuyCoin popup opens and no jade is taken.
		Assert.True(Until(() => GameObject.Find("BuyCoin(Clone)") != null));
		Assert.Equal(50ul, Data.Bank.Jades);
	}

	[Fact]
	public void PurchaseRewardTiersAreTakenOnceEachInTurn() {
		LogIn("\"Jade\":20,\"PurchasedJade\":60");
		Click("BtnManager", "ClickShowJade");
		Click("Jade(Clone)", "ClickShowJade");
		Click("PurchasedJadeReward(Clone)", "ClickAcceptBtn");
		// 60 purchased jade reach the first tier, worth 10000 coins on top of the 1000 held.
		Assert.True(Until(() => Data.Bank.Coins == 11000));
		Assert.Equal(1, Data.PurchasedJadeRewards.AcceptTag);
		Click("PurchasedJadeReward(Clone)", "ClickAcceptBtn");
		Player.Program.Wait(1f);
		// A second accept pays nothing: the server records one tier taken and the coins stay at
		// 11000.
		Assert.Equal(1, Account(100001).GetProperty("JadeBonusTaken").GetInt32());
		Assert.Equal(11000ul, Data.Bank.Coins);
	}

	// The receipt post as the buy dialog sends it, then the bank as the game reads it back.
	ulong PostReceipt(string receipt, bool paid) {
		// A paid post first completes the store purchase and starts it through the IAP manager.
		// Both kinds then post the receipt straight to the web service and re-read the bank once
		// the reply arrives.
		if (paid) {
			Unibiller.CompletePurchase("com.zenvalor_na.nmd2.jade_001", receipt);
			NA_IAPManager.Instance.PurchaseIAP("com.zenvalor_na.nmd2.jade_001");
		}
		bool done = false;
		HttpServiceAction.googlePlayPurchaseAction(Data.myId, "com.zenvalor_na.nmd2.jade_001", receipt, false, "", "0.99", w => done = true);
		Assert.True(Until(() => done));
		Data.SyncBankInfoFromServer();
		Player.Program.Wait(1f);
		return Data.Bank.Jades;
	}

	[Fact]
	public void OnlyAPaidReceiptIsCreditedOnlyOnceAndOnlyTheFirstBuyOfAPackDoubles() {
		LogIn("\"Jade\":20");
		string[] receipts = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
		// An unpaid receipt leaves 20; the first paid one doubles to 140; the same receipt again
		// credits nothing; a second paid receipt adds 60 undoubled, giving 200.
		Assert.Equal(20ul, PostReceipt(receipts[0], false));
		Assert.Equal(140ul, PostReceipt(receipts[1], true));
		Assert.Equal(140ul, PostReceipt(receipts[1], false));
		Assert.Equal(200ul, PostReceipt(receipts[2], true));
	}

	[Fact]
	public void FromLevelFiveARiceBallCostsTwentyJadeAndWithoutThemTheJadeStoreIsOffered() {
		LogIn("\"Energy\":1,\"Jade\":30,\"Fame\":40");
		Click("BtnManager", "ClickShowSoul");
		Click("Energy(Clone)", "ClickFunTuanBtn");
		// At Fame 40 a rice ball costs 20 jade: energy goes from 1 to 6 and jade from 30 to 10.
		Assert.True(Until(() => Data.Energy.Energy == 6));
		Assert.Equal(10ul, Data.Bank.Jades);
		// The page closed and the store opened anew.
		Click("Energy(Clone)", "ClickCloseBuyEnergy");
		Click("BtnManager", "ClickShowSoul");
		Click("Energy(Clone)", "ClickFunTuanBtn");
		// With 10 jade left the second rice ball is refused, the jade store opens and energy stays
		// at 6.
		Assert.NotNull(GameObject.Find("BuyCoin(Clone)"));
		Assert.Equal(6, Data.Energy.Energy);
	}

	[Fact]
	public void TimeLimitGiftButtonFetchesTheShopPackageAndShowsTheGiftButton() {
		LogIn("\"Jade\":20");
		// Synced while the menu was hidden (as in a run), the gift waits for the button.
		GameObject menu = CSBtnManager.singleBtnManager.menuContainerBottomRoot.gameObject;
		// Hiding the menu while isSyncTimeGift is set and showing it again must not create the
		// gift button; only ClickTimeLimitGift fetches the package and shows it.
		menu.SetActive(false);
		CSNinja.singleNinja.isSyncTimeGift = true;
		menu.SetActive(true);
		Player.Program.Wait(1f);
		Assert.Null(GameObject.Find("TimeLimitGiftBtn(Clone)"));
		Click("BtnManager", "ClickTimeLimitGift");
		Assert.True(Until(() => GameObject.Find("TimeLimitGiftBtn(Clone)") != null));
		Assert.True(Data.AllTimerGift.GetEndTimeGiftTime() > DateTime.Now.AddDays(2));
	}

	// A player who names the ninja at the start: past the start popups the gift syncs (FuncId 94); its button stays while the
	// server's offer lasts (ending 30 s after the start here), opens the offer's window, which closes, and goes at the end.
	[Fact]
	public void TimeLimitGiftButtonShowsTheServersOfferUntilItEnds() {
		// PackageOffered lies 3 × 86400 s minus 30 s in the past, so an offer lasting three days
		// has 30 s left.
		LogIn("\"Nickname\":\"\",\"NicknameSets\":0,\"PackageOffered\":" + (DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 3 * 86400 + 30));
		GameObject.Find("Container_NameNinja").GetComponent<CSNameNinja>().STUserName.text = "Hanzo";
		Player.Program.Wait(0.1f);
		Click("Container_NameNinja", "ClickNameBoardOK");
		Assert.True(Until(() => GameObject.Find("DailyRewardPopup(Clone)") != null));
		Click("DailyRewardPopup(Clone)", "ClickConfirmGetReward");
		Assert.True(Until(() => GameObject.Find("TimeLimitGiftBtn(Clone)") != null));
		Player.Program.Wait(3f);
		Click("TimeLimitGiftBtn(Clone)", "ClickTimeLimitGift");
		CSTimeLimitInterface window = UnityEngine.Object.FindObjectOfType<CSTimeLimitInterface>();
		Assert.Equal("Starter Package", window.STTitle.Text);
		Assert.Equal("1", window.STLeftCount.Text);
		Click("TimeLimitInterface(Clone)", "ClickCloseTimeGift");
		Assert.Null(UnityEngine.Object.FindObjectOfType<CSTimeLimitInterface>());
		// Waits up to 40 s, more than the 30 s the offer had at login, for the button to go.
		Assert.True(Until(() => GameObject.Find("TimeLimitGiftBtn(Clone)") == null, 40));
		Assert.True(Data.LimitGift.CheckIfTimeUp());
	}
}
