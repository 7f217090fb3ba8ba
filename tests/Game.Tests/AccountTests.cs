using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using DataFormat;
using UnityEngine;
using Xunit;

// Issue 15: Facebook login and link, settings, share, notices, achievements, ads, back/exit/relogin, ninja wars.
[Collection("engine")]
public class AccountTests : IDisposable {
	GameServer.Server server;
	string state;
	CSGlobalData Data { get { return PublicHolder.Instance.GlobalData; } }

	// Returning players (first tutorial passed) with these sign-ins (0: this device's guest); the sign-in stand-ins
	// sign in as user. Waits for the login buttons.
	void Start(string user, params (uint id, int snType, string snId)[] accounts) {
		Headless.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "account-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		state = Path.Combine(dir, "state.json");
		File.WriteAllText(state, "[" + string.Join(",", accounts.Select(a => "{\"Id\":" + a.id + ",\"SnType\":" + a.snType + ",\"SnId\":\""
			+ (a.snType == 0 ? SystemInfo.deviceUniqueIdentifier : a.snId) + "\",\"Nickname\":\"N" + a.id + "\",\"NinjaLevels\":[1,0,0,0,0,0,0,0,0],"
			+ "\"DragonLevels\":[1,0,0,0,0],\"Coin\":1000,\"Energy\":5,\"Passed\":[0],\"Cup\":100,\"Weapons\":[{\"InstId\":1,\"WeaponId\":501,\"Level\":1}]}")) + "]");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", user);
		server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
	}

	void LogIn(string button, uint id) {
		Click("LoadingCamera", button);
		Assert.True(Until(AtMenu(id), 30));
	}

	Func<bool> AtMenu(uint id) {
		return () => CSNinja.singleNinja != null && Data != null && Data.myId == id && CSBtnManager.singleBtnManager != null && CSBtnManager.singleBtnManager.menuRoot.gameObject.activeInHierarchy;
	}

	public void Dispose() {
		Environment.SetEnvironmentVariable("GAME_SIGNIN_USER", null);
		if (server != null) server.Stop();
	}

	static void Click(string obj, string method) {
		Player.Program.Click(obj, method, null);
	}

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
		return JsonDocument.Parse(File.ReadAllText(state)).RootElement.EnumerateArray().First(p => p.GetProperty("Id").GetUInt32() == id);
	}

	// A request through the game's own client; the reply's first row, or null on a refusal.
	string[] Ask(Action<CSNetWorkCallBack.CallbackDelegate> subscribe, Action send) {
		string[] row = new string[0];
		subscribe((ok, tab) => row = ok ? tab.Value.FirstOrDefault() ?? new string[0] : null);
		send();
		Assert.True(Until(() => row == null || row.Length > 0, 5));
		return row;
	}

	[Fact]
	public void FacebookLoginFromTheLoadingScreenUsesTheSignInsAccount() {
		Start("fb1", (100002, 1, "fb1"));
		LogIn("ClickFacebookLogin", 100002);
		Assert.Equal(1, Data.mySnType);
		Assert.Equal("facebook", PlayerPrefs.GetString("accountLoginType"));
	}

	[Fact]
	public void CancelledSignInLeavesTheLoginButtons() {
		Start(null);
		Click("LoadingCamera", "ClickFacebookLogin");
		Player.Program.Wait(2);
		Assert.Equal("Loading", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("LoadingCamera/FacebookLogin"));
		Assert.Equal("", PlayerPrefs.GetString("accountLoginType"));
	}

	[Fact]
	public void GuestLinksToFacebookKeepsTheAccountThenUnlinks() {
		Start("fbnew", (100001, 0, null));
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
		Start("fb2", (100001, 0, null), (100002, 1, "fb2"));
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
		Start("fb3", (100001, 0, null), (100002, 1, "fb3"));
		LogIn("ClickGuestLogin", 100001);
		CSNetWorkCallBack cb = PublicHolder.Instance.NetworkCallback;
		Assert.Equal("-1", Ask(h => cb.Callback_SwitchAccount_Event += h, () => Data.client.SwitchAccount(Data.DeviceInfo, 1, "fb3"))[0]);
		Assert.Equal("-1", Ask(h => cb.Callback_SwitchAccount_Event += h, () => Data.client.SwitchAccount("nobody", 1, "fb4"))[0]);
		Assert.Equal("0", Ask(h => cb.Callback_CheckAccount_Event += h, () => Data.client.CheckAccount(1, "fb3"))[0]);
		Assert.Equal("-1", Ask(h => cb.Callback_CheckAccount_Event += h, () => Data.client.CheckAccount(1, "fb4"))[0]);
	}
}
