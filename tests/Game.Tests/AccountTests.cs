/*
 * Runs the headless game through account, settings, notice, share, push, achievement, ad,
 * back-key, relogin and ninja-war flows against a local GameServer. Start writes the given
 * accounts as a JSON array to a fresh state file and passes the data dir, state file, sign-in user
 * and server port through environment variables. It then registers the player's scenes and waits
 * for the login buttons. Each step is a Click on a named object's method, and Until polls a
 * condition while the game advances in 0.1-second waits. Checks read both the client's global data
 * and the server's saved file through Account.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

// Facebook login and link, settings, share, notices, achievements, ads, back/exit/relogin, ninja wars.
[Collection("engine")]
public class AccountTests : IDisposable {
	/// <summary>
	/// The running server; the force-quit test stops it and starts a new one on the same port, so
	/// Dispose stops whichever one is current.
	/// </summary>
	GameServer.Server server;
	/// <summary>
	/// Path of the server's state file, set by Start and read again by Account on each call.
	/// </summary>
	string state;
	/// <summary>
	/// Looked up on every access, so it follows whatever global data the holder has now; it can be
	/// null before login, which AtMenu checks before reading myId.
	/// </summary>
	CSGlobalData Data { get { return PublicHolder.Instance.GlobalData; } }

	// Returning players (first tutorial passed, fields as JSON, see Acc); the sign-in stand-ins sign in as user.
	// Waits for the login buttons.
	void Start(string user, params string[] accounts) {
		Headless.Reset();
		Facebook.Unity.FB.LogOut();
		SocialManager.UseFacebook = false;
		// A new folder per test keeps each run's data dir and state file apart from those of
		// earlier tests in the same process.
		string dir = Path.Combine(Path.GetTempPath(), "account-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// The assignment also stores the path in state; with no accounts the file holds an empty
		// array.
		File.WriteAllText(state = Path.Combine(dir, "state.json"), "[" + string.Join(",", accounts) + "]");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		// A null user leaves the sign-in unanswered: the first two tests click a login with it
		// unset and still find the login buttons.
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", user);
		// Port 0 lets the server take a free port; the one it got is read back from server.Port.
		server = GameServer.Server.Start(0);
		// Set only after Start, since the port is not known before, and before the scenes are
		// registered.
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		Player.Scenes.Register();
		// The guest login button on the loading camera marks the loading screen as ready, within
		// 15 seconds.
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
	}

	// An account signed in as snId (snType 0: this device's guest).
	static string Acc(uint id, int snType, string snId = null, string more = "") {
		// Built by string concatenation, so more must begin with a comma to add fields. A guest
		// (snType 0) gets this device's id as its SnId, so the guest login on this machine finds
		// it; the nickname is N plus the id, as in the N100002 the tests compare.
		return "{\"Id\":" + id + ",\"SnType\":" + snType + ",\"SnId\":\"" + (snType == 0 ? SystemInfo.deviceUniqueIdentifier : snId) + "\",\"Nickname\":\"N" + id
			+ "\",\"NinjaLevels\":[1,0,0,0,0,0,0,0,0],\"DragonLevels\":[1,0,0,0,0],\"Coin\":1000,\"Energy\":5,\"Passed\":[0],\"Cup\":100,"
			+ "\"LoginRewardDay\":" + GameServer.Players.Today() + ",\"Weapons\":[{\"InstId\":1,\"WeaponId\":501,\"Level\":1}]" + more + "}";
	}

	/// <summary>
	/// Clicks a login button on the loading camera, then waits up to 30 seconds for the menu of
	/// account id.
	/// </summary>
	void LogIn(string button, uint id) {
		Click("LoadingCamera", button);
		Assert.True(Until(AtMenu(id), 30));
	}

	Func<bool> AtMenu(uint id) {
		// Returned as a function so Until evaluates it again on each poll; it needs the ninja,
		// global data with the expected id, and an active menu root.
		return () => CSNinja.singleNinja != null && Data != null && Data.myId == id && CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.menuRoot.gameObject.activeInHierarchy;
	}

	public void Dispose() {
		// Only the variables that some tests set are cleared here; the rest are overwritten by the
		// next Start.
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", null);
		Environment.SetEnvironmentVariable("GAME_SERVER_NOTICES", null);
		Environment.SetEnvironmentVariable("GAME_SWRVE_PUSH", null);
		if (server != null) server.Stop();
	}

	static void Click(string obj, string method) {
		Player.Program.Click(obj, method, null);
	}

	/// <summary>
	/// The condition is checked before each wait, so one already true returns at once without
	/// advancing the game. The limit is real time on the stopwatch, while each Wait advances the
	/// game by 0.1 s; a timeout returns false rather than throwing, and callers assert the result.
	/// </summary>
	static bool Until(Func<bool> done, double seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Player.Program.Wait(0.1f);
		}
		return true;
	}

	// The server's saved record of the account.
	JsonElement Account(uint id) {
		// Reads the file on each call to see the server's latest save; First throws when no record
		// has the id.
		return JsonDocument.Parse(File.ReadAllText(state)).RootElement.EnumerateArray().First(p => p.GetProperty("Id").GetUInt32() == id);
	}

	// A request through the game's own client; the reply's first row, or null on a refusal.
	string[] Ask(Action<CSNetWorkCallBack.CallbackDelegate> subscribe, Action send) {
		// An empty array means no reply yet; the handler replaces it with the reply's first row,
		// or with null on a refusal.
		string[] row = new string[0];
		// A successful reply without rows also gives an empty array, which Until treats as still
		// waiting until its 5 seconds run out.
		subscribe((ok, tab) => row = ok ? tab.Value.FirstOrDefault() ?? new string[0] : null);
		send();
		Assert.True(Until(() => row == null || row.Length > 0, 5));
		return row;
	}

	[Fact]
	public void FacebookLoginLeavesTheButtonsWhenCancelledAndOtherwiseUsesTheSignInsAccount() {
		// With no sign-in user the Facebook login stays on the buttons and saves no login type;
		// with fb1 set it lands on the existing account 100002.
		Start(null, Acc(100002, 1, "fb1"));
		Click("LoadingCamera", "ClickFacebookLogin");
		Player.Program.Wait(2);
		Assert.NotNull(GameObject.Find("LoadingCamera/FacebookLogin"));
		Assert.Equal("", PlayerPrefs.GetString("accountLoginType"));
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "fb1");
		LogIn("ClickFacebookLogin", 100002);
		Assert.Equal(1, Data.mySnType);
		Assert.Equal("facebook", PlayerPrefs.GetString("accountLoginType"));
	}

	[Fact]
	public void GooglePlusLoginLeavesTheButtonsWhenCancelledAndOtherwiseMovesTheDevicesGuestOntoTheSignIn() {
		// The device's guest 100001 is offered the transfer dialog and, once confirmed, its saved
		// SnId becomes gp1 with SnType 2.
		Start(null, Acc(100001, 0));
		Click("LoadingCamera", "ClickGooglePlusLogin");
		Player.Program.Wait(2);
		Assert.NotNull(GameObject.Find("LoadingCamera/GooglePlusLogin"));
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", "gp1");
		Click("LoadingCamera", "ClickGooglePlusLogin");
		Assert.True(Until(() => CSLoading.Instance.TrTypeOfDialog[(int)DialogType.TransferGuestToYixin].gameObject.activeInHierarchy, 10));
		LogIn("ClickTransferSure", 100001);
		Assert.Equal("gp1", Account(100001).GetProperty("SnId").GetString());
		Assert.Equal(2, Data.mySnType);
		Assert.Equal("googleplus", PlayerPrefs.GetString("accountLoginType"));
	}

	[Fact]
	public void GuestLinksToFacebookKeepsTheAccountThenUnlinks() {
		// Linking keeps id 100001 and saves SnId fbnew with Flag 1; disconnecting returns to the
		// login buttons and clears the login type.
		Start("fbnew", Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickSetting");
		Click("SettingsUI", "ClickFacebookLogin");
		Assert.True(Until(() => Data != null && Data.mySnType == 1 && AtMenu(100001)(), 30));
		Assert.Equal("fbnew", Account(100001).GetProperty("SnId").GetString());
		Assert.Equal(1, Account(100001).GetProperty("Flag").GetInt32());
		Click("SettingsUI", "ClickLogoutFacebook");
		Click("SettingsUI/Facebook", "ConfirmDisconnect");
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
		Assert.Equal("", PlayerPrefs.GetString("accountLoginType"));
	}

	[Fact]
	public void LinkingToAFacebookIdWithAnAccountOffersItAndSwitchesToIt() {
		// fb2 already belongs to 100002, so the overwrite prompt shows N100002; confirming
		// switches to it while the guest record keeps SnType 0.
		Start("fb2", Acc(100001, 0), Acc(100002, 1, "fb2"));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickSetting");
		Click("SettingsUI", "ClickFacebookLogin");
		FacebookUIController fb = FacebookUIController.Instance;
		Assert.True(Until(() => fb.overwriteDisplayObject.activeSelf, 10));
		Assert.Equal("N100002", fb.facebookName.text);
		Click("SettingsUI/Facebook", "Confirm");
		Assert.True(Until(AtMenu(100002), 30));
		Assert.Equal(0, Account(100001).GetProperty("SnType").GetInt32());
	}

	[Fact]
	public void SwitchingOntoATakenSignInOrFromNoAccountIsRefused() {
		Start("fb3", Acc(100001, 0), Acc(100002, 1, "fb3"));
		LogIn("ClickGuestLogin", 100001);
		CSNetWorkCallBack cb = PublicHolder.Instance.NetworkCallback;
		// Refused because fb3 already has account 100002.
		Assert.Equal("-1", Ask(h => cb.Callback_SwitchAccount_Event += h, () => Data.client.SwitchAccount(Data.DeviceInfo, 1, "fb3"))[0]);
		// Refused because the device id nobody has no account.
		Assert.Equal("-1", Ask(h => cb.Callback_SwitchAccount_Event += h, () => Data.client.SwitchAccount("nobody", 1, "fb4"))[0]);
		// CheckAccount gives 0 for a sign-in that has an account and -1 for one that has none.
		Assert.Equal("0", Ask(h => cb.Callback_CheckAccount_Event += h, () => Data.client.CheckAccount(1, "fb3"))[0]);
		Assert.Equal("-1", Ask(h => cb.Callback_CheckAccount_Event += h, () => Data.client.CheckAccount(1, "fb4"))[0]);
	}

	[Fact]
	public void SettingsAreKeptAndTheEnergyReminderGoesToTheServerOnClose() {
		Start(null, Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickSetting");
		// Each toggle is clicked once, and the close comes last because the reminder should reach
		// the server on close.
		foreach (string m in new[] { "ClickChangeMusicOnOffState", "ClickChangeSoundOnOffState", "ClickChangeFanTuanRemindState",
			"ClickChangeOperationModeToUpDown", "ClickVersionInfo", "ClickFAQ", "ClickCloseSetting" }) Click("SettingsUI", m);
		Assert.Equal("1", PlayerPrefs.GetString("isMusicOn"));
		Assert.Equal("1", PlayerPrefs.GetString("isSoundEffect"));
		Assert.Equal(1, PlayerPrefs.GetInt("iOperationMode"));
		Assert.EndsWith(" 1.0.0", SettingsUIController.SceneInstance.STVersion.text);
		// Polled because the saved file changes only after the server handles the close.
		Assert.True(Until(() => Account(100001).GetProperty("EnergyFullHint").GetInt32() == 1, 5));
	}

	[Fact]
	public void TheServersNoticeAndForumPagesGoToTheWebView() {
		// Set before Start; the pages are separated by a semicolon and are expected to open in
		// this order.
		Environment.SetEnvironmentVariable("GAME_SERVER_NOTICES", "http://news.example/1.html;http://news.example/2.html");
		Start(null, Acc(100001, 0));
		Click("LoadingCamera", "ClickCustomerService");
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UniWebView>()?.url == "http://forum.example/forum-63-1.html", 2));
		LogIn("ClickGuestLogin", 100001);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UniWebView>()?.url == "http://news.example/1.html", 5));
		// Closing the first notice shows the next and keeps the notice's back handler; Back closes the last, removing it once.
		var backs = AndroidBackButtonHandler.Instance.eventStack;
		// The number of back handlers while the notice is open; closing the first notice must
		// leave it unchanged, and Back must lower it by one.
		int open = backs.Count;
		Click("OnlineNotice(Clone)", "ClickCloseNoticeSystem");
		Assert.Equal("http://news.example/2.html", UnityEngine.Object.FindObjectOfType<UniWebView>()?.url);
		Assert.Equal(open, backs.Count);
		Back();
		Assert.Null(GameObject.Find("OnlineNotice(Clone)"));
		Assert.Equal(open - 1, backs.Count);
		Click("BtnManager", "ClickSetting");
		Click("SettingsUI", "ClickGameForun");
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<UniWebView>()?.url == "http://community.game.example", 2));
	}

	[Fact]
	public void ShareToFacebookCapturesTheScreenAndPostsIt() {
		Start("fb1", Acc(100002, 1, "fb1"));
		LogIn("ClickFacebookLogin", 100002);
		CaptureScreenRequestType captured = CaptureScreenRequestType.CSRT_None;
		// Records which capture request the handler finished, checked once the result dialog
		// appears.
		PublishChannelHandler.Singleton.EventOnEndCaptureScreenEvent += t => captured = t;
		Click("Ninja", "ClickShareBtn");
		Click("ShareFriend(Clone)", "ClickShareToFacebook");
		Assert.True(Until(() => GameObject.Find("BasicDialog(Clone)/title") != null, 3));
		Assert.Equal(CaptureScreenRequestType.CSRT_ShareToFacebook, captured);
		Assert.Equal("Picture Shared", GameObject.Find("BasicDialog(Clone)/title").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void APushOpenedOnTheMenuRoutesToItsScreen() {
		// Set before Start so the push is there at launch; the menu should then open MountMenu
		// from it.
		Environment.SetEnvironmentVariable("GAME_SWRVE_PUSH", "launch_at=mount");
		// A new launch: the managers of an earlier test in this process, whose Swrve holds the listeners, are gone.
		typeof(InitializationManager).GetField("hasInitialized", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		Start(null, Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		Assert.True(Until(() => GameObject.Find("MountMenu(Clone)") != null, 5));
		// The destination is emptied once the route has been followed.
		Assert.Equal("", SwrveManager.menuRoutingDestination);
	}

	[Fact]
	public void UnlockingWarpReportsTheAchievementForTheSignedInUser() {
		// The extra Fame field comes in through more; the wind-next click should report the warp
		// achievement at full progress, 100.
		Start("ach", Acc(100001, 0, null, ",\"Fame\":100000000"));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickWindNextBtn");
		double progress = -1;
		SocialManager.Instance.GetAchievementProgress("ACHIEVEMENT_ID_WARP_SPEED", p => progress = p);
		Assert.Equal(100, progress);
		Click("BtnManager/Achievements", "ShowUI");
	}

	[Fact]
	public void WithoutAdsTheOfferWallAndTheCoinCheckGrantNothing() {
		Start(null, Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		Assert.True(InterstitialHandler.noAdsFound);
		Click("BtnManager/OfferWall", "ClickOfferWall");
		// Eleven seconds of game time for any reward to arrive; neither the client's jades nor the
		// saved record gain any.
		Player.Program.Wait(11);
		Assert.Equal(0ul, Data.Bank.Jades);
		Assert.Equal(0, Account(100001).GetProperty("Jade").GetInt32());
	}

	/// <summary>
	/// Holds Escape for 0.04 s so the key is seen down, then releases it and gives the screen 1.1 s
	/// to react.
	/// </summary>
	void Back() {
		Headless.SetKey(KeyCode.Escape, true);
		Player.Program.Wait(0.04f);
		Headless.SetKey(KeyCode.Escape, false);
		Player.Program.Wait(1.1f);
	}

	[Fact]
	public void BackClosesTheOpenScreenThenOffersToExitAndQuits() {
		Start(null, Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickSetting");
		Player.Program.Wait(0.3f);
		Back();
		Assert.False(SettingsUIController.SceneInstance.activeContainer.activeSelf);
		// With no screen left open, the second Back brings up the exit dialog.
		Back();
		Click("ExitDialogPopup(Clone)", "OnExitTrue");
		Assert.True(Headless.QuitRequested);
	}

	[Fact]
	public void ForceQuitLogsInAgainAndTheReconnectBoardReconnects() {
		Start(null, Acc(100001, 0));
		LogIn("ClickGuestLogin", 100001);
		// Raises a data-mismatch force quit with -1 as its extra value; its button sends the game
		// back through the Loading level to log in again.
		CSBtnManager.singleBtnManager.GenForceQuit((int)CSForceQuit.ForceQuitType.DataMisMatch, -1);
		Click("ForceQuit(Clone)", "ClickForceQuit");
		Assert.True(Until(() => Application.loadedLevelName == "Loading", 5));
		Assert.True(Until(AtMenu(100001), 30));
		// The menu's own replies are taken first: each hides the wait circle and would stop the wait for the board.
		Player.Program.Wait(2);
		// Kept so the restarted server listens where the client already points.
		int port = server.Port;
		server.Stop();
		// With the server down, opening ninja wars should end in the reconnect board within 30
		// seconds.
		Click("BtnManager", "ClickNinjaWars");
		GameObject board = CSCallBackEvent.singleCallBack.TrNetConnectedBoard;
		Assert.True(Until(() => board.activeSelf, 30));
		server = GameServer.Server.Start(port);
		Click("CallBackEvent", "ClickReconnectNet");
		Assert.True(Until(() => Data.client.IsNetworkValid, 10));
		Assert.False(board.activeSelf);
	}

	// A player of another device waiting for a war (speed 0: classic).
	static string Waiting(uint id, int speed) {
		// Another device's account (SnType 1, SnId other plus the id) whose PvpQueued record puts
		// it in the war queue at that speed.
		return Acc(id, 1, "other" + id, ",\"PvpQueued\":{\"Id\":" + id + ",\"Speed\":" + speed + "}");
	}

	[Fact]
	public void NinjaWarMatchesTheWaitingPlayerAndShowsTheWin() {
		Start(null, Acc(100001, 0), Waiting(100002, 0));
		LogIn("ClickGuestLogin", 100001);
		Click("BtnManager", "ClickNinjaWars");
		Assert.True(Until(() => GameObject.Find("NinjaWarsInterface(Clone)") != null, 5));
		Click("NinjaWarsInterface(Clone)", "ClickClassicMode");
		Player.Program.Wait(0.6f);
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(() => Data.PvpMathchId != 0, 5));
		Assert.Equal("N100002", System.Text.Encoding.UTF8.GetString(Data.CoData.roleName));
		// Both runs are reported to the server; 1000 beats 900, so the result panel shows +30 and
		// the saved cups go from 100 to 130.
		server.PvpRunFinished(100002, Data.PvpMathchId, 900, 100);
		server.PvpRunFinished(100001, Data.PvpMathchId, 1000, 120);
		// The end screen is made directly from the button manager's prefab, which then shows the
		// result.
		UnityEngine.Object.Instantiate(CSBtnManager.singleBtnManager.ObjNinjaWarsEnd);
		Assert.True(Until(() => GameObject.Find("NinjaWarResult(Clone)") != null, 5));
		Assert.Equal("+30", GameObject.Find("NinjaWarResult(Clone)").GetComponent<NinjaWarResult>().WinCupAmount.Text);
		Assert.Equal(130, Account(100001).GetProperty("Cup").GetInt32());
	}

	[Fact]
	public void WarsMatchTheSameModeOnlyAndSettleEachSideOnceWhenOver() {
		Start(null, Acc(100001, 0), Waiting(100002, 1));
		LogIn("ClickGuestLogin", 100001);
		CSNetWorkCallBack cb = PublicHolder.Instance.NetworkCallback;
		Func<byte, string[]> apply = speed => Ask(h => cb.Callback_ApplyForPvp_Event += h, () => Data.client.ApplyForPvp(100001, 0, speed, 0));
		Func<ulong, string[]> bill = war => Ask(h => cb.Callback_MakeBillOfPvp_Event += h, () => Data.client.MakeBillOfPvp(100001, war));
		// 100002 waits at speed 1, so applying at speed 0 finds nobody and returns 0, while speed
		// 1 returns the new war's id.
		Assert.Equal("0", apply(0)[0]);
		ulong id = ulong.Parse(apply(1)[0]);
		Assert.NotEqual(0ul, id);
		server.PvpRunFinished(100001, id, 500, 50);
		// The bill is refused while the other side has not finished.
		Assert.Null(bill(id));
		server.PvpRunFinished(100002, id, 800, 80);
		string[] lost = bill(id);
		// 500 against 800 is a loss; fields 0, 7 and 8 of the bill are compared.
		Assert.Equal(new[] { "0", "20", "80" }, new[] { lost[0], lost[7], lost[8] });
		// A second bill for the same war is refused, and the saved PvpCount shows one settled war.
		Assert.Equal("-1", bill(id)[0]);
		Assert.Equal(1, Account(100001).GetProperty("PvpCount").GetInt32());
	}
}
