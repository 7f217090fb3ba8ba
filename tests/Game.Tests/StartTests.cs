/*
 * Drives the player's startup from the loading scene through a local game server, checking guest
 * login, the tutorial's first pass, server-list selection and a frozen account. Each test resets
 * the headless engine, points environment variables at a fresh temp directory and server port,
 * then registers the scenes. It polls the live scene with Until until the scene reaches the
 * expected state. Stop shuts the server down and clears the shared variables and flags, so the
 * next test starts clean.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// xUnit runs tests in one collection one at a time, which these tests need because they share
/// process-wide environment variables and engine state.
/// </summary>
[Collection("engine")]
public class StartTests {
	// Starts the player's scenes against an in-process server stand-in (free port, the given state file) and
	// presses CSLoading's guest login once the login buttons show.
	static GameServer.Server StartAndLogInAsGuest(string state) {
		Headless.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// A null state clears the variable, so no state file is named; otherwise it names the
		// state.json written on the next line.
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state == null ? null : Path.Combine(dir, "state.json"));
		if (state != null) File.WriteAllText(Path.Combine(dir, "state.json"), state);
		GameServer.Server server = GameServer.Server.Start(0);
		// The port is only known after Start(0) binds one, so this is set afterwards but before
		// Register starts the scenes.
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
		Player.Program.Click("LoadingCamera", "ClickGuestLogin", null);
		return server;
	}

	static void Stop(GameServer.Server server) {
		server.Stop();
		// The menu's name board (a new guest's) turns the back button off.
		AndroidBackButtonHandler.enableBackButton = true;
		// Clearing these keeps one test's directory, state or port from leaking into the next.
		foreach (string name in new[] { "GAME_DATA_DIR", "GAME_SERVER_STATE", "GAME_SERVER_PORT" }) Environment.SetEnvironmentVariable(name, null);
	}

	/// <summary>
	/// Checks done before the deadline, so a condition that turns true on the last poll still
	/// passes; with 15 seconds that is about 150 polls 0.1 s apart.
	/// </summary>
	static bool Until(Func<bool> done, double seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Player.Program.Wait(0.1f);
		}
		return true;
	}

	[Fact]
	public void GuestLoginLoadsTheGameSceneWithTheServersAccount() {
		GameServer.Server server = StartAndLogInAsGuest(null);
		try {
			Assert.True(Until(() => Application.loadedLevelName == "Game" && CSNinja.singleNinja != null, 30));
			CSGlobalData data = PublicHolder.Instance.GlobalData;
			// With no state file, these are the account values the server gives a new guest.
			Assert.Equal(100001u, data.myId);
			Assert.Equal(1000ul, data.Bank.Coins);
			Assert.Equal(20ul, data.Bank.Jades);
			Assert.Equal(5, data.Energy.Energy);
			Assert.Equal("guest", PlayerPrefs.GetString("accountLoginType"));
		} finally {
			Stop(server);
		}
	}

	// A new guest's first run is tutorial 1: its hints show the sentence and hand control back; a tap as the saw comes
	// jumps it, the goal's coins pass the tutorial, and its pass (FuncId 14) pays the jade and lands on the menu.
	[Fact]
	public void NewGuestPassesTutorialOneByTappingAndLandsOnTheMenu() {
		GameServer.Server server = StartAndLogInAsGuest(null);
		try {
			Assert.True(Until(() => CSNinja.singleNinja != null && CSNinja.isFreeMove, 40));
			GameObject saw = PublicHolder.Instance.GlobalData.AllEnemys[0];
			// Waits until the first enemy is less than 80 units ahead of the ninja, so the tap
			// falls as it approaches.
			Assert.True(Until(() => saw.transform.position.x - CSNinja.singleNinja.transform.position.x < 80f, 10));
			Headless.SetTouches(new Touch { position = new Vector2(1000f, 700f), phase = TouchPhase.Began });
			Player.Program.Wait(0.05f);
			// Clearing the touches after 0.05 s makes this a single short tap, not a held press.
			Headless.SetTouches();
			Assert.True(Until(() => GameObject.Find("firstPassTutorial(Clone)") != null, 120));
			Assert.Equal(3f, CSNinja.singleNinja.CoinNum);
			Player.Program.Click("firstPassTutorial(Clone)", "ClickFinishFirstTutorial", null);
			Assert.True(Until(() => CSBtnManager.singleBtnManager.menuRoot.gameObject.activeInHierarchy, 10));
			Assert.Equal(25ul, PublicHolder.Instance.GlobalData.Bank.Jades);
			Assert.Equal(TutorialState.Passed, CSNinja.singleNinja.SelectedTP.State);
		} finally {
			Stop(server);
		}
	}

	[Fact]
	public void ServerListShowsAButtonPerServerAndThePickedOneIsTheGamesServer() {
		Headless.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		// Two servers, each with a name and two host/port pairs; button 1 is the second line, so
		// its first port, 7003, is the one expected.
		File.WriteAllText(Path.Combine(dir, "servers.txt"), "1 One 127.0.0.1 7001 127.0.0.1 7002\n2 Two 127.0.0.1 7003 127.0.0.1 7004\n");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		// A file URI makes the player read the list from disk instead of the network.
		Environment.SetEnvironmentVariable("GAME_SERVER_LIST_URL", new Uri(Path.Combine(dir, "servers.txt")).AbsoluteUri);
		GameServer.Server server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		try {
			Player.Scenes.Register();
			Assert.True(Until(() => GameObject.Find("LoadingCamera/ServerButtons/1") != null, 15));
			Assert.Equal("Two", GameObject.Find("LoadingCamera/ServerButtons/1/Name").GetComponent<UnityEngine.UI.Text>().text);
			Player.Program.Click("1", "Click", null);
			Assert.Equal(7003, PublicHolder.Instance.GlobalData.myServerPort);
			// Picking a server removes the button list.
			Assert.Null(GameObject.Find("LoadingCamera/ServerButtons"));
		} finally {
			Environment.SetEnvironmentVariable("GAME_SERVER_LIST_URL", null);
			Stop(server);
		}
	}

	[Fact]
	public void FrozenAccountLoginShowsTheFreezeDialog() {
		string device = SystemInfo.deviceUniqueIdentifier;
		// The state holds account 100001 tied to this device's identifier and marked frozen, so
		// the guest login finds it.
		GameServer.Server server = StartAndLogInAsGuest("[{\"Id\":100001,\"SnType\":0,\"SnId\":\"" + device
			+ "\",\"Frozen\":1,\"UnfreezeTime\":\"2030-01-01 00:00:00\",\"FreezeReason\":\"cheating\"}]");
		try {
			Transform dialog = CSLoading.Instance.TrTypeOfDialog[(int)DialogType.FrozenAccount];
			Assert.True(Until(() => dialog.gameObject.activeInHierarchy, 15));
			Assert.Contains("2030-01-01 00:00:00", CSLoading.Instance.accountFreezeTimeText.text);
			// The freeze dialog keeps the player in the Loading scene.
			Assert.Equal("Loading", Application.loadedLevelName);
		} finally {
			Stop(server);
		}
	}
}
