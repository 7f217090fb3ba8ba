using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using ClientProvider;
using DataFormat;
using UnityEngine;
using Xunit;

// The run requests' rules, through the game's ClientAssistant and CSNetWorkCallBack against the server stand-in.
[Collection("engine")]
public class RunRuleTests : IDisposable {
	readonly GameServer.Server server;
	readonly ClientAssistant client = new ClientAssistant();
	readonly uint id;

	public RunRuleTests() {
		Headless.Reset();
		server = GameServer.Server.Start(0);
		GameObject go = new GameObject("PublicHolder");
		go.AddComponent<PublicHolder>().NetworkCallback = go.AddComponent<CSNetWorkCallBack>();
		Headless.Step(0.02f);
		client.Enable("127.0.0.1", server.Port);
		id = uint.Parse(Ask("PlayerLogin", () => client.PlayerLogin(0, Guid.NewGuid().ToString(), "dev"))[0]);
	}

	public void Dispose() {
		client.Disable();
		server.Stop();
	}

	string[] Ask(string name, Action send) {
		Table got = null;
		EventInfo e = typeof(CSNetWorkCallBack).GetEvent("Callback_" + name + "_Event");
		CSNetWorkCallBack.CallbackDelegate d = (ok, t) => got = t;
		e.AddEventHandler(PublicHolder.Instance.NetworkCallback, d);
		send();
		for (int i = 0; i < 500 && got == null; i++) { Thread.Sleep(2); Headless.Step(0.02f); }
		e.RemoveEventHandler(PublicHolder.Instance.NetworkCallback, d);
		return got.Value.Count > 0 ? got.Value[0] : new string[0];
	}

	string[] Start(byte food = 0) { return Ask("StartGame2", () => client.StartGame2(id, "dev", 1, 0, food, 0, true)); }

	string[] Finish(string token, uint score, uint coin, byte grade) {
		MethodInfo m = typeof(ClientAssistant).GetMethod("FinishGame4");
		var named = new Dictionary<string, object> { { "myId", id }, { "deviceInfo", "dev" }, { "gameToken", uint.Parse(token) }, { "score", score }, { "coin", coin }, { "perform", grade } };
		object[] args = m.GetParameters().Select(p => named.TryGetValue(p.Name, out object v) ? v : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
		return Ask("FinishGame4", () => m.Invoke(client, args));
	}

	[Fact]
	public void StartSpendsEnergyAndIsRefusedWithoutEnergyOrFood() {
		for (int i = 4; i >= 0; i--) {
			string[] r = Start();
			Assert.Equal("0", r[0]);
			Assert.True(uint.Parse(r[1]) > 0);
			Assert.Equal(i.ToString(), r[2]);
		}
		Assert.Equal(new[] { "-5", "0" }, Start().Take(2));
		Assert.Equal("-4", Start(1)[0]);
	}

	[Fact]
	public void FinishBanksCappedCoinsOncePerStart() {
		string token = Start()[1];
		string[] r = Finish(token, 25000, 9000, 1);
		Assert.Equal(new[] { "0", "25000", "20", "9500" }, r.Take(4));
		Assert.Equal(20, r.Length);
		Assert.Equal("-1", Finish(token, 25000, 9000, 1)[0]);
		Assert.Equal("-1", Finish("1", 1, 1, 0)[0]);
	}

	[Fact]
	public void BoostsCostCoinsAndAreRefusedWhenShort() {
		Assert.Equal(new[] { "0", "105", "1", "0", "1000" }, Ask("BuySkillBalls", () => client.BuySkillBalls(id, 4, 1, true)));
		Assert.Equal(new[] { "-1", "0" }, Ask("BuySkillBalls", () => client.BuySkillBalls(id, 1, 1, true)));
		string[] egg = Ask("OpenMiracleEgg", () => client.OpenMiracleEgg(id, true));
		Assert.Equal(new[] { "0", "0", "0" }, egg.Take(3));
		Assert.Equal("-1", Ask("OpenMiracleEgg", () => client.OpenMiracleEgg(id, true))[0]);
	}

	[Fact]
	public void GradeBandsFollowTheScore() {
		CSGlobalData gd = new GameObject("PublicHolder").AddComponent<CSGlobalData>();
		Assert.Equal(PerformName.F, gd.GetPerformByScore(19999));
		Assert.Equal(PerformName.E, gd.GetPerformByScore(20000));
		Assert.Equal(PerformName.SS, gd.GetPerformByScore(999999));
		Assert.Equal(PerformName.SSS, gd.GetPerformByScore(1000000));
	}

	[Fact]
	public void StrangersToContinueAreOtherPlayers() {
		Assert.Empty(Ask("GetStrangerToContinue", () => client.GetStrangerToContinue(id, true)));
		string other = Ask("PlayerLogin", () => client.PlayerLogin(0, Guid.NewGuid().ToString(), "dev2"))[0];
		Assert.Equal(other, Ask("GetStrangerToContinue", () => client.GetStrangerToContinue(id, true))[0]);
	}

	[Fact]
	public void ContinuesCostCoinsThenJadeAndReviveOncePerRun() {
		Assert.Equal("-1", Ask("PayContinueFee", () => client.PayContinueFee(id, 0, 1, 0, true))[0]);
		Start();
		Assert.Equal(new[] { "0", "20", "900" }, Ask("PayContinueFee", () => client.PayContinueFee(id, 0, 1, 0, true)));
		Assert.Equal(new[] { "0", "17", "900" }, Ask("PayContinueFee", () => client.PayContinueFee(id, 0, 2, 0, true)));
		Assert.Equal(new[] { "0", "17", "900" }, Ask("PayContinueFee", () => client.PayContinueFee(id, 0, 5, 0, true)));
		Assert.Equal(new[] { "7" }, Ask("BuyResurrection", () => client.BuyResurrection(id, 10, true)));
		Assert.Equal(new[] { "no revive left" }, Ask("BuyResurrection", () => client.BuyResurrection(id, 10, true)));
		Assert.Equal(new[] { "-3", "7", "900" }, Ask("PayContinueFee", () => client.PayContinueFee(id, 0, 4, 0, true)));
	}
}

// The run jobs from the main menu, through the player's scenes, the real screens and the server stand-in in-process.
[Collection("engine")]
public class RunJobTests : IDisposable {
	GameServer.Server server;
	CSGlobalData data;
	CSNinja ninja;

	// A returning guest (the first tutorial passed) with the fields given, and other players after it.
	void LogIn(string fields = "", string others = "") {
		Headless.Reset();
		string dir = Path.Combine(Path.GetTempPath(), "run-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, "state.json"), "[{\"Id\":100001,\"SnId\":\"" + SystemInfo.deviceUniqueIdentifier
			+ "\",\"Coin\":1000,\"Jade\":20,\"Energy\":5,\"Passed\":[0],\"NotPassed\":[1],\"NinjaLevels\":[1,0,0,0,0,0,0,0,0],"
			+ "\"Weapons\":[{\"InstId\":1,\"WeaponId\":501,\"Level\":1}]" + fields + "}" + others + "]");
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", Path.Combine(dir, "state.json"));
		server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
		Player.Program.Click("LoadingCamera", "ClickGuestLogin", null);
		Assert.True(Until(() => Application.loadedLevelName == "Game" && CSNinja.singleNinja != null && CSBtnManager.singleBtnManager != null, 30));
		Player.Program.Wait(2f);
		data = PublicHolder.Instance.GlobalData;
		ninja = CSNinja.singleNinja;
	}

	public void Dispose() {
		// Statics a new launch starts without: a test may end in a run's scene change.
		AndroidBackButtonHandler.enableBackButton = true;
		CSNinja.isChangingBG = false;
		if (server != null) server.Stop();
		foreach (string name in new[] { "GAME_DATA_DIR", "GAME_SERVER_STATE", "GAME_SERVER_PORT" }) Environment.SetEnvironmentVariable(name, null);
	}

	static bool Until(Func<bool> done, double seconds) {
		for (System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew(); !done(); Player.Program.Wait(0.1f))
			if (clock.Elapsed.TotalSeconds > seconds) return false;
		return true;
	}

	static void Click(string obj, string method) { Player.Program.Click(obj, method, null); Player.Program.Wait(1f); }

	bool Playing() { return data.theGameState == GameState.Gaming; }

	bool Finished() { return ninja.summaryRoot.gameObject.activeSelf; }

	[Fact]
	public void ClassicRunCountsScoreCoinsAndDistanceAndBanksThem() {
		LogIn("", ",{\"Id\":100002,\"SnId\":\"other\",\"Nickname\":\"Kai\"}");
		Click("Ninja", "UpdateRankCompetition");
		Click("BtnManager", "ClickWindNextBtn");
		Assert.False(data.isSpeedMode);
		Click("BtnManager", "ClickNormalNextBtn");
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(Playing, 20));
		Assert.Equal(4, data.Energy.Energy);
		Click("BtnManager", "ClickPauseBtn");
		Assert.Equal(0f, Time.timeScale);
		Click("BtnManager", "ClickResumeBtn");
		Assert.True(Until(() => Time.timeScale == 1f, 5));
		// Two hits by a small enemy: the first starts the line chase, the second drops the ninja off its line to its death.
		Collider spider = new GameObject("spider").AddComponent<BoxCollider>();
		(spider.tag, spider.transform.position) = ("enemy_spider", new Vector3(0f, 100000f, 0f));
		Assert.True(Until(() => { ninja.SendMessage("OnTriggerEnter", spider); return ninja.isDying; }, 10));
		Assert.True((bool)typeof(CSNinja).GetField("isLineFallOver", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ninja));
		// It falls off the screen, which brings the continue board, then the results.
		Assert.True(Until(() => ninja.transform.position.y < -400f, 10));
		Assert.True(Until(Finished, 60));
		Assert.True(ninja.Score_Total > 0 && ninja.flDistance > 0);
		Assert.Equal((uint)ninja.Score_Total, data.myBestScore);
		Assert.Equal(1000ul + (uint)ninja.CoinTotal, data.Bank.Coins);
		Assert.Equal(((int)ninja.flDistance).ToString(), ninja.distanceText.text);
		Assert.Equal(data.GetPerformByScore((uint)ninja.Score_Total), ninja.Curpn);
		// The new best passes the other player of the league.
		Assert.True(Until(() => GameObject.Find("passFriend(Clone)") != null, 10));
	}

	// The second tutorial (the first has no pause button), paused with its hole overlay shown, shows it again on resume;
	// paused through a sentence's own pause, it runs on after the resume.
	[Fact]
	public void ATutorialPausedWithItsHoleShownShowsItAgainOnResume() {
		LogIn();
		Click("BtnManager", "ClickTutorialOnMenu");
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isBtnNotWork, 10));
		((DojoMissionTutorialCell)UnityEngine.Object.FindObjectsOfType(typeof(DojoMissionTutorialCell)).First(c => ((DojoMissionTutorialCell)c).Data.Index == 1)).OnClick();
		Assert.True(Until(Playing, 20));
		GameObject hole = ninja.csTutorialHint.holeShaderImage.gameObject;
		Assert.True(hole.activeSelf);
		Click("BtnManager", "ClickPauseBtn");
		Assert.False(hole.activeSelf);
		Click("BtnManager", "ClickResumeBtn");
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isCountDown, 20));
		Assert.True(hole.activeSelf);
		Assert.Equal(1f, Time.timeScale);
		// Paused in a sentence's own pause until it is over: the run holds while paused and goes on after the resume.
		Assert.True(Until(() => ninja.csTutorialHint.isTutorialPause, 60));
		Click("BtnManager", "ClickPauseBtn");
		Player.Program.Wait(2f);
		Assert.Equal(0f, Time.timeScale);
		Click("BtnManager", "ClickResumeBtn");
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isCountDown && Time.timeScale == 1f, 60));
	}

	[Fact]
	public void WarpRunOpensFromLevelTwenty() {
		LogIn(",\"Fame\":300");
		Click("BtnManager", "ClickWindNextBtn");
		Assert.False(data.isSpeedMode);
		Click("BtnManager", "ClickWindNextBtn");
		Assert.True(data.isSpeedMode);
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(Playing, 20));
		Assert.True(Until(Finished, 60));
		Assert.Equal((uint)ninja.Score_Total, data.myBestScore);
		// The connection lost after the run: the board's "return to menu" goes back to the menu.
		Click("CallBackEvent", "ShowNetDisconnectBoard");
		Click("CallBackEvent", "ClickReturnToMenu");
		Assert.Equal(GameState.GameMenu, data.theGameState);
		Assert.False(CSCallBackEvent.singleCallBack.TrNetConnectedBoard.activeSelf);
	}

	[Fact]
	public void BoostsAndTheEggAreBoughtBeforeTheRunAndSpentInIt() {
		LogIn();
		Click("BtnManager", "ClickNormalNextBtn");
		Click("Ninja", "ClickOpenItem4");
		Assert.True(Until(() => data.Treasure.TreasureAmount(TreasureName.Wind) == 1, 5));
		Assert.Equal(0ul, data.Bank.Coins);
		Click("BtnManager", "ClickTreasureOnMenu2");
		Click("BtnManager", "ClickOpenBox2");
		Click("BtnManager", "ClickCloseTreasureBox2");
		Assert.Equal(1, data.BuyOpenItemIndex);
		// The egg's item is drawn at random, and may be a second wind orb: one is spent.
		int wind = data.Treasure.TreasureAmount(TreasureName.Wind);
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(() => data.Treasure.TreasureAmount(TreasureName.Wind) == wind - 1, 20));
		Assert.True(Until(Finished, 60));
	}

	// The buy-coin popup of an egg short of coins, left open as Play starts the run, closes in the run with no continue board.
	[Fact]
	public void TheBuyCoinPopupLeftOpenIntoTheRunClosesThere() {
		LogIn(",\"Coin\":0");
		Click("BtnManager", "ClickNormalNextBtn");
		Click("BtnManager", "ClickTreasureOnMenu2");
		Click("BtnManager", "ClickCloseTreasureBox2");
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isBtnNotWork, 10));
		Click("BtnManager", "ClickTreasureOnMenu2");
		Assert.NotNull(GameObject.Find("BuyCoin(Clone)"));
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(Playing, 20));
		Click("BuyCoin(Clone)", "ClickCloseBuyCoin");
		Assert.Null(GameObject.Find("BuyCoin(Clone)"));
	}

	[Fact]
	public void ARushedRunRidesTheDragonToTheNextSceneAndGoesOnThere() {
		LogIn();
		Click("BtnManager", "ClickNormalNextBtn");
		Click("Ninja", "ClickOpenItem0");
		Assert.True(Until(() => data.Treasure.TreasureAmount(TreasureName.OpenRush) == 1, 5));
		Click("BtnManager", "ClickPlayBtn");
		// The end of the level groups calls the dragon: the ride to the sky, its gold, the flight down.
		Assert.True(Until(() => CSNinja.isChangingBG, 60));
		Assert.True(Until(() => !CSNinja.isChangingBG, 60));
		Assert.Equal(2, CSNinja.intSceneChoice);
		Assert.True(Playing());
		// The run goes on in the new scene, the game built again ahead of the ninja.
		float landed = ninja.flDistance;
		Assert.True(Until(() => ninja.flDistance > landed + 5 && Array.Exists(UnityEngine.Object.FindObjectsOfType(typeof(CSEnemy)), e => ((CSEnemy)e).transform.position.x > ninja.transform.position.x), 20));
		// The rush is reported spent once: the server holds none for the next run.
		Assert.True(Until(Finished, 90));
		string state = File.ReadAllText(Environment.GetEnvironmentVariable("GAME_SERVER_STATE"));
		Assert.Equal(0, System.Text.Json.JsonSerializer.Deserialize<List<GameServer.Player>>(state, new System.Text.Json.JsonSerializerOptions { IncludeFields = true })[0].Items[101]);
	}

	[Fact]
	public void ContinuesWithAStrangerThenAnOwnNinjaThenForJadeAndATapJumps() {
		// A friend of the week's ranking, used for a continue lately (so not offered to continue), is met in the run.
		LogIn(",\"Fame\":45,\"Title\":1,\"Coin\":9000,\"Friends\":[{\"Id\":100003,\"Borrowed\":" + GameServer.Players.Now() + "}]",
			",{\"Id\":100002,\"SnId\":\"other\",\"Nickname\":\"Kai\",\"NinjaLevels\":[3,0,0,0,0,0,0,0,0]},{\"Id\":100003,\"SnId\":\"friend\",\"Nickname\":\"Aki\","
			+ "\"ThisWeekScore\":300,\"ScoreWeek\":" + GameServer.Players.Week() + ",\"Friends\":[{\"Id\":100001}]}");
		// The second ninja is unlocked in the ninja menu, its list scrolled to it.
		const string menu = "BtnManager/menuContainerTopRoot/CharacterMenu(Clone)";
		Click("BtnManager", "ClickCharacter");
		Player.Program.Click(menu + "/characterList", "SetSelected", "1");
		Click(menu, "OnCharacterListDragEnd");
		Click(menu, "ClickUnlockNinja");
		Click(menu, "ClickCloseCharacter");
		Click("BtnManager", "ClickNormalNextBtn");
		Click("BtnManager", "ClickPlayBtn");
		// The friend's ninja, its best passed, runs on screen with its name.
		CSNinjaCustomer friend = ninja.TrFriendNinja.GetComponent<CSNinjaCustomer>();
		Assert.True(Until(() => friend.isShowOnScreen && friend.STName.Text == "Aki" && ninja.TrFriendNinja.gameObject.activeInHierarchy, 20));
		Assert.True(Until(() => GameObject.Find("revivalMenu(Clone)") != null, 60));
		Assert.False(GameObject.Find("revivalMenu(Clone)").GetComponent<CSContinueNinjaLogic>().watchAdButton.activeSelf);
		Click("revivalMenu(Clone)", "ClickCtuCharacter0");
		Assert.True(Until(() => data.Bank.Coins == 900, 10));
		Assert.True(Until(() => GameObject.Find("revivalMenu(Clone)") != null, 60));
		Click("revivalMenu(Clone)", "ClickCtuCharacter0");
		Assert.True(Until(() => data.Bank.Jades == 17, 10));
		Assert.True(Until(() => GameObject.Find("revivalMenu(Clone)") != null, 60));
		Click("revivalMenu(Clone)", "ClickMoneyContinue");
		Assert.True(Until(() => GameObject.Find("revivalMenu(Clone)") == null && !ninja.isDying && Playing(), 10));
		PropertyInfo jumps = typeof(CSNinja).GetProperty("TotalJumpCount", BindingFlags.Instance | BindingFlags.NonPublic);
		int before = (int)jumps.GetValue(ninja);
		Assert.True(Until(() => {
			Headless.SetTouches(new Touch { position = new Vector2(1000f, 300f), phase = TouchPhase.Began });
			Player.Program.Wait(0.05f);
			Headless.SetTouches();
			return (int)jumps.GetValue(ninja) > before;
		}, 5));
		// The friend met in the run has been passed and parked, none left to meet.
		Assert.True(Until(() => !ninja.TrFriendNinja.gameObject.activeSelf && ninja.iFriendIndex == -1, 5));
	}

	[Fact]
	public void ResultsShowTheScoreDetailAndTheLevelUpRefreshesTheTitle() {
		LogIn(",\"Fame\":45");
		Click("BtnManager", "ClickNormalNextBtn");
		Click("BtnManager", "ClickPlayBtn");
		Assert.True(Until(Finished, 60));
		Assert.Equal(TitleName.XiaRen, data.Title.Title);
		Click("Ninja", "ClickSkipScoreAdd");
		Click("Ninja", "ClickScoreDetail");
		CSScoreDetail detail = GameObject.Find("summaryScoreDetail(Clone)").GetComponent<CSScoreDetail>();
		Assert.Equal(((int)ninja.Score_Total).ToString(), detail.totalScore.Text);
		// The rank and its bar: fame still needed of the gap between two ranks.
		Assert.Equal("Rank " + data.Title.CurrentLevelIndex, detail.ninjaLevel.text);
		Assert.Equal((float)data.Title.LevelFameLeft + "/" + (float)data.Title.FameGapBetween2Level, detail.ninjaLevelProgressBar.label.text);
		Assert.Equal(Mathf.Clamp01((float)data.Title.LevelFameLeft / data.Title.FameGapBetween2Level), detail.ninjaLevelProgressBar.fill.fillAmount);
		Click("summaryScoreDetail(Clone)", "ClickCloseScoreDetail");
		Assert.Null(GameObject.Find("summaryScoreDetail(Clone)"));
		ninja.InitLevelUp();
		Player.Program.Wait(2f);
		Click("xpGained(Clone)", "ClickLevelUpEnsure");
		Assert.True(Until(() => GameObject.Find("xpGained(Clone)") == null, 10));
		Assert.Equal(1, data.TargetTitle);
		Assert.Equal(45u, data.Title.Fame);
	}

	[Fact]
	public void TheNewTitleWindowShowsTheNextTitleAndClosingItGivesIt() {
		LogIn();
		Click("BtnManager", "ClickTitleUp");
		CSTitleControl shown = GameObject.Find("NewTitle(Clone)").GetComponent<CSNewTitle>().titleControl;
		Assert.Same(shown.titleLibrary.GetSpriteByID("1"), shown.titleImage.sprite);
		Click("NewTitle(Clone)", "ClickCloseNewTitle");
		Assert.Null(GameObject.Find("NewTitle(Clone)"));
		Assert.Equal(TitleName.XiaRen, data.Title.Title);
	}
}
