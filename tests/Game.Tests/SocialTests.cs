using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using DataFormat;
using UnityEngine;
using Xunit;

// Nickname, rewards, codes, missions, messages, friends, ranking, titles, dojo, through the scenes.
[Collection("engine")]
public class SocialTests : IDisposable {
	GameServer.Server server;
	CSGlobalData Data { get { return PublicHolder.Instance.GlobalData; } }

	// A returning guest (account made and first tutorial passed in an earlier session) logs in and reaches the menu.
	// An earlier session's state can be changed in the server's file (edit) before the login.
	uint Start(string codes = null, string events = null, Action<uint> before = null, Action<JsonArray> edit = null) {
		Headless.Reset();
		AndroidBackButtonHandler.enableBackButton = true;
		string dir = Path.Combine(Path.GetTempPath(), "social-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		string state = Path.Combine(dir, "state.json");
		Environment.SetEnvironmentVariable("GAME_SERVER_STATE", state);
		Environment.SetEnvironmentVariable("GAME_GIFT_CODES", codes);
		Environment.SetEnvironmentVariable("GAME_SERVER_EVENTS", events);
		server = GameServer.Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		uint id = Account(SystemInfo.deviceUniqueIdentifier);
		Req(14, id, 0);
		if (before != null) before(id);
		if (edit != null) {
			server.Stop();
			JsonArray players = JsonNode.Parse(File.ReadAllText(state)).AsArray();
			edit(players);
			File.WriteAllText(state, players.ToJsonString());
			server = GameServer.Server.Start(0);
			Environment.SetEnvironmentVariable("GAME_SERVER_PORT", server.Port.ToString());
		}
		Player.Scenes.Register();
		Assert.True(Until(() => GameObject.Find("LoadingCamera/GuestLogin") != null, 15));
		Player.Program.Click("LoadingCamera", "ClickGuestLogin", null);
		Assert.True(Until(() => CSNinja.singleNinja != null && CSBtnManager.singleBtnManager.menuRoot.gameObject.activeInHierarchy, 30));
		return id;
	}

	public void Dispose() {
		if (server != null) server.Stop();
		foreach (string s in new[] { "GAME_DATA_DIR", "GAME_SERVER_STATE", "GAME_SERVER_PORT", "GAME_GIFT_CODES", "GAME_SERVER_EVENTS" })
			Environment.SetEnvironmentVariable(s, null);
	}

	static bool Until(Func<bool> done, double seconds) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) return false;
			Player.Program.Wait(0.1f);
		}
		return true;
	}

	// Another client's request, answered by the server (the account of another device, for one).
	string[] Req(int funcId, params object[] args) {
		using (TcpClient c = new TcpClient("127.0.0.1", server.Port)) {
			Table t = new Table().QuickSet(DataSignal.Normal, funcId);
			t.InitTable(args.Length, false);
			t.AddRecord(args.Select(a => a.ToString()).ToArray());
			byte[] b = t.Pack();
			c.GetStream().Write(b, 0, b.Length);
			byte[] head = new byte[3], body;
			c.GetStream().ReadExactly(head);
			c.GetStream().ReadExactly(body = new byte[(head[0] << 16) | (head[1] << 8) | head[2]]);
			Table r = Table.CreateTable(body);
			return r.Value.Count > 0 ? r.Value[0] : new string[0];
		}
	}

	// Named, and today's login reward taken: the menu's start popups are done.
	void Named(uint me) {
		Req(22, me, "Hanzo");
		Req(44, me);
	}

	uint Account(string device) {
		return uint.Parse(Req(1, 0, device, device)[0]);
	}

	[Fact]
	public void NewNameIsSetOnTheServerThenTheSevenDayRewardIsTaken() {
		uint id = Start();
		CSNameNinja name = GameObject.Find("Container_NameNinja").GetComponent<CSNameNinja>();
		name.STUserName.text = "  ";
		Player.Program.Click("Container_NameNinja", "ClickNameBoardOK", null);
		Assert.Equal("", Data.myNickName);
		name.STUserName.text = "Hanzo";
		Player.Program.Wait(0.1f);
		Player.Program.Click("Container_NameNinja", "ClickNameBoardOK", null);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CS7DaysReward>() != null, 5));
		Assert.Equal("Hanzo", Req(2, id)[1]);
		Player.Program.Click("DailyRewardPopup(Clone)", "ClickGet7DaysReward", null);
		Assert.True(Until(() => Data.Bank.Coins == 1700, 5));
		Assert.Equal("-1", Req(44, id)[0]);
	}

	// From the settings the name board renames (typed as the player's command does): a name another player has is refused,
	// a free one is set and the settings' free rename is used up.
	[Fact]
	public void SettingsRenameRefusesATakenNameAndSetsAFreeOne() {
		uint id = Start(before: me => {
			Named(me);
			Req(22, Account("other-device"), "Kotaro");
		});
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isBtnNotWork, 5));
		Player.Program.Click("BtnManager", "ClickSetting", null);
		Player.Program.Wait(0.3f);
		Player.Program.Click("SettingsUI", "ClickChangeNickName", null);
		Player.Program.Command(new[] { "type", "STUserName", "Kotaro" });
		Player.Program.Click("Container_NameNinja", "ClickNameBoardOK", null);
		Assert.True(Until(() => GameObject.Find("STUserName").GetComponent<UnityEngine.UI.Text>().text == "", 5));
		Assert.Equal("Hanzo", Data.myNickName);
		Player.Program.Command(new[] { "type", "STUserName", "Hattori" });
		Player.Program.Click("Container_NameNinja", "ClickNameBoardOK", null);
		Assert.True(Until(() => !SettingsUIController.SceneInstance.TrChangeNickNameFree.gameObject.activeSelf, 5));
		Assert.Equal("Hattori", Req(2, id)[1]);
	}

	// The code "212345" is game 12, sequence 345 (CSActivityCode's form); the server's code table gives its reward once.
	[Fact]
	public void GiftCodeFromTheServersTableIsRewardedOnce() {
		uint id = Start("12.345=2x500+1x10", before: me => Req(22, me, "Hanzo"));
		Player.Program.Click("BtnManager", "ClickActivityCode", null);
		CSActivityCode code = UnityEngine.Object.FindObjectOfType<CSActivityCode>();
		Player.Program.Click("ActivityCode(Clone)", "ClickAcceptActiveCodeGiftFromServer", null);
		Assert.False(CSBtnManager.singleBtnManager.isBtnNotWork);
		code.activityCode.text = "212345";
		Player.Program.Wait(0.1f);
		int backEvents = AndroidBackButtonHandler.Instance.eventStack?.Count ?? 0;
		Player.Program.Click("ActivityCode(Clone)", "ClickAcceptActiveCodeGiftFromServer", null);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CSRewardDialog>() != null, 5));
		Assert.Equal(backEvents + 1, AndroidBackButtonHandler.Instance.eventStack.Count);
		Assert.Equal(1500ul, Data.Bank.Coins);
		Assert.Equal(35ul, Data.Bank.Jades);
		Assert.Equal("-2", Req(41, id, 12, 345)[0]);
		Assert.Equal("-1", Req(41, id, 12, 346)[0]);
	}

	// In the messages a friend request from another player is accepted (the friend shows in the friend list) and a system
	// mail's gift (500 coins) is credited, each once; a fame gift read before it keeps its fame.
	[Fact]
	public void MessagesAcceptAFriendAndCreditAMailOnce() {
		uint other = 0;
		uint id = Start(before: me => {
			other = Account("other-device");
			Req(22, other, "Kotaro");
			Assert.Equal("0", Req(5, other, me)[0]);
		}, edit: players => {
			foreach (string mail in new[] { "01 00:00:00\",\"Content\":\"Gift\",\"GiftCode\":\"1\",\"Kind\":2,\"Total\":500", "02 00:00:00\",\"Content\":\"Fame\",\"GiftCode\":\"2\",\"Kind\":3,\"Total\":50" })
				players[0]["Messages"].AsArray().Add(JsonNode.Parse("{\"Type\":10,\"End\":\"2099-01-01 00:00:00\",\"Begin\":\"2020-01-" + mail + "}"));
		});
		Player.Program.Click("BtnManager", "ClickMessage", null);
		Assert.True(Until(() => CSMsgControl.SceneInstance.ActiveContainer.activeSelf, 5));
		Player.Program.Click("MsgControl", "ClickFriendInfo", null);
		Player.Program.Click("MsgControl", "ClickReadMsg", "0");
		Player.Program.Click("MsgControl", "ClickAgreeAddFriend", null);
		Assert.True(Until(() => Data.AllFriends.ListAllFriend.Exists(f => f.id == other), 5));
		Assert.Equal(other.ToString(), Req(3, id)[0]);
		Assert.Equal("-2", Req(46, id, other)[0]);
		Func<uint, string> gift = code => Data.MsgSystem.ListOfSystem.FindIndex(m => m.GiftCode == code).ToString();
		uint fame = Data.Title.Fame + 50;
		Player.Program.Click("MsgControl", "ClickShowSystem", null);
		Player.Program.Click("MsgControl", "ClickReadMsg", gift(2));
		Player.Program.Wait(1f);
		Player.Program.Click("MessageReward", "CloseDialog", null);
		Assert.Equal(fame, Data.Title.Fame);
		Player.Program.Click("MsgControl", "ClickShowSystem", null);
		Player.Program.Click("MsgControl", "ClickReadMsg", gift(1));
		Assert.True(Until(() => Data.Bank.Coins == 1500, 5));
		Player.Program.Click("MessageReward", "CloseDialog", null);
		Assert.Equal(fame, Data.Title.Fame);
		Assert.Equal("-2", Req(10, id, 10, "2020-01-01 00:00:00", "2099-01-01 00:00:00", 1)[0]);
	}

	// Adds a player by the id the add-friend screen shows, then opens a friend's profile and deletes the friend.
	[Fact]
	public void FriendIsAddedByIdViewedAndDeleted() {
		uint friend = 0, stranger = 0;
		uint id = Start(before: me => {
			friend = Account("friend-device");
			stranger = Account("stranger-device");
			Req(5, friend, me);
			Req(46, me, friend);
			Named(me);
		});
		Player.Program.Click("BtnManager", "ClickAddFriendWithID", null);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CSAddFriend>() != null, 5));
		UnityEngine.Object.FindObjectOfType<CSAddFriend>().friendIDText.text = Data.Encrypt(stranger).ToString();
		Player.Program.Click("AddFriend(Clone)", "ClickAddFriend", null);
		Assert.True(Until(() => Req(9, stranger, 0).Length > 0, 5));
		Assert.Equal(id.ToString(), Req(9, stranger, 0)[1]);
		Player.Program.Click("Ninja", "UpdateFriendList", null);
		LeaderboardFriendCell cell = UnityEngine.Object.FindObjectsOfType(typeof(LeaderboardFriendCell)).Cast<LeaderboardFriendCell>().First(c => c.Data != null && c.Data.id == friend);
		cell.SendMessage("ClickFriendBtn");
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CSFriendWindow>() != null, 5));
		Player.Program.Click("FriendWindow(Clone)", "ClickDelFriend", null);
		Assert.True(Until(() => Req(3, id).Length == 0, 5));
	}

	// Last week the player beat the one friend: the first place's league reward (pool 1: 100 fame) and medal, once; with no
	// reward board (the server sends the place only) the menu's buttons work again once the league list shows.
	[Fact]
	public void LastWeeksFirstPlaceTakesTheLeagueRewardOnce() {
		uint id = Start(before: me => {
			uint friend = Account("friend-device");
			Req(5, friend, me);
			Req(46, me, friend);
			Named(me);
		}, edit: players => {
			long lastWeek = (DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 + 3) / 7 - 1;
			for (int i = 0; i < 2; i++) {
				players[i]["ScoreWeek"] = lastWeek;
				players[i]["ThisWeekScore"] = 800 - 300 * i;
			}
		});
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CSRankBonus>() != null, 5));
		Assert.Equal("1", UnityEngine.Object.FindObjectOfType<CSRankBonus>().rankText.Text);
		Player.Program.Click("RankingPopup(Clone)", "ClickConfirmScore", null);
		Assert.True(Until(() => !CSNinja.singleNinja.isBonus, 5));
		Assert.Equal("110", Req(2, id)[3]);
		Player.Program.Click("RankingPopup(Clone)", "ClickAcceptRankBonus", null);
		Player.Program.Click("Ninja", "UpdateRankCompetition", null);
		Assert.True(Until(() => Data.AllCompetitions.ListAllCompetition.Count == 2, 5));
		Player.Program.Click("BtnManager", "ClickAddFriendWithID", null);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType<CSAddFriend>() != null, 5), "the menu's buttons stay disabled after the league list");
		Assert.Equal(new[] { "1", "1" }, Req(79, id));
		Assert.Equal("-1", Req(30, id)[0]);
	}

	// A XiaRen of rank 10 takes the exam to the next title: the first try is free and starts the exam run; a retry costs
	// 100 coins; passing the exam gives the title.
	[Fact]
	public void TitleExamIsTakenThenRetriedForCoinsAndPassed() {
		uint id = Start(before: Named, edit: players => {
			players[0]["Title"] = 1;
			players[0]["Fame"] = 120;
		});
		Player.Program.Click("BtnManager", "ClickOpenMenuTitle", null);
		Player.Program.Click("NinjaTitle(Clone)", "ClickTitleExam", null);
		Assert.True(Until(() => Data.isTitleExam && Data.theGameMode == GameMode.Tutorial, 5));
		Assert.Equal("7", Req(2, id)[50]);
		Assert.Equal(new[] { "0", "25", "1600" }, Req(60, id, 2));
		Assert.Equal("-3", Req(60, id, 3)[0]);
		Assert.Equal("2", Req(14, id, 7)[2]);
	}

	// Runs frames until done, a tap on the right half (a jump) as a ground enemy comes near the ninja on its line.
	static bool Jumping(Func<bool> done, double seconds) {
		CSNinja ninja = CSNinja.singleNinja;
		CSGlobalData d = PublicHolder.Instance.GlobalData;
		for (int frames = (int)(seconds * 30); !done(); Player.Program.Wait(Player.Program.Frame)) {
			if (frames-- == 0) return false;
			if (ninja.transform.position.y == ninja.flUpYvalue && d.AllEnemys.Concat(d.AllSmallEnemys).Any(e => e != null && e.transform.position.y < 0
				&& e.transform.position.x > ninja.transform.position.x && e.transform.position.x - ninja.transform.position.x < 80f)) {
				Headless.SetTouches(new Touch { position = new Vector2(1000f, 300f), phase = TouchPhase.Began });
				Player.Program.Wait(Player.Program.Frame);
				Headless.SetTouches();
			}
		}
		return true;
	}

	// A Student of rank 12 by a gift code's fame (its title given with it) with a second ninja jumps the exam's enemies
	// (a saw behind an item too), then dies and continues with that ninja (3 jade, the exam's continue), jumps the rest
	// and passes: FuncId 14 gives the title, the new-title window closes on it and the dojo lists the title missions it opens.
	[Fact]
	public void TitleExamRunIsPassedAfterAContinueAndItsTitleUpOpensTitleMissions() {
		uint id = Start("12.345=3x120", before: me => { Named(me); Req(41, me, 12, 345); }, edit: players => {
			players[0]["Jade"] = 300;
			players[0]["NinjaLevels"] = new JsonArray(1, 1, 0, 0, 0, 0, 0, 0, 0);
		});
		Player.Program.Click("BtnManager", "ClickOpenMenuTitle", null);
		Player.Program.Click("NinjaTitle(Clone)", "ClickTitleExam", null);
		Assert.True(Until(() => Data.theGameState == GameState.Gaming, 15));
		Assert.True(Jumping(() => CSNinja.singleNinja.flDistance > 150f, 40));
		Assert.True(Until(() => GameObject.Find("revivalMenu(Clone)") != null, 20));
		Player.Program.Click("revivalMenu(Clone)", "ClickCtuCharacter0", null);
		Assert.True(Until(() => Data.Bank.Jades == 297 && GameObject.Find("revivalMenu(Clone)") == null, 5));
		Assert.True(Jumping(() => GameObject.Find("titleExamResult(Clone)") != null, 60));
		Assert.True(GameObject.Find("titleExamResult(Clone)").GetComponent<CSTitleExamResult>().successContainer.gameObject.activeSelf);
		Player.Program.Click("titleExamResult(Clone)", "ClickTitleExamSuccess", null);
		Assert.True(Until(() => GameObject.Find("NewTitle(Clone)") != null, 10));
		Player.Program.Wait(1f);
		CSTitleControl shown = GameObject.Find("NewTitle(Clone)").GetComponent<CSNewTitle>().titleControl;
		Assert.Same(shown.titleLibrary.GetSpriteByID("2"), shown.titleImage.sprite);
		Player.Program.Click("NewTitle(Clone)", "ClickCloseNewTitle", null);
		Assert.Equal(TitleName.Genin, Data.Title.Title);
		Assert.Equal("2", Req(2, id)[56]);
		Assert.True(Until(() => Data.Tutorial.ListOfTitleMission[1].State == TutorialState.NotPassed, 5));
		Player.Program.Click("BtnManager", "ClickTutorialOnMenu", null);
		Assert.True(DojoUIController.SceneInstance.isShowTitleMission);
	}

	// A Genin's dojo opens on the open title missions (Initiate and Generalist Training); the first one's run, its enemies
	// jumped, ends on the bonus button that pays its fame (+2) and the ten iron hammers its result shows once.
	[Fact]
	public void DojoTitleMissionIsPlayedAndPaysItsFameAndHammersOnce() {
		uint id = Start(before: Named, edit: players => {
			players[0]["Title"] = 2;
			players[0]["Fame"] = 200;
			players[0]["TitleMissions"] = new JsonArray(21, 37, 0, 0);
		});
		Player.Program.Click("BtnManager", "ClickTutorialOnMenu", null);
		Assert.True(DojoUIController.SceneInstance.isShowTitleMission);
		DojoMissionDailyCell cell = (DojoMissionDailyCell)UnityEngine.Object.FindObjectsOfType(typeof(DojoMissionDailyCell)).First(c => ((DojoMissionDailyCell)c).Data.Index == 0);
		Assert.True(Until(() => !CSBtnManager.singleBtnManager.isBtnNotWork, 10));
		cell.OnClick();
		Assert.Equal(GameMode.Tutorial, Data.theGameMode);
		Assert.True(Jumping(() => Data.theGameState == GameState.GameOver, 60));
		Assert.True(GameObject.Find("TutorialHint(Clone)").GetComponent<CSTutorialHint>().successContainer.gameObject.activeInHierarchy);
		Player.Program.Click("TutorialHint(Clone)", "ClickAcceptBonus", null);
		Assert.True(Until(() => Data.Tutorial.ListOfTitleMission[0].State == TutorialState.Passed, 5));
		Assert.Equal("202", Req(2, id)[3]);
		Assert.Equal(10, Data.Treasure.TreasureAmount(TreasureName.Hammer_Iron));
		Assert.Equal("-1", Req(53, id, 1)[0]);
		Assert.Equal(new[] { "201", "10" }, Req(104, id));
	}

	// The missions panel opens on the events: a ready event of the server's list (id 7, login type 0, target 0: 1000 coins)
	// and the monthly card's 60 jade are taken once, an event not reached (8) shows its progress; then today's first
	// mission, its target reached in the day's runs, pays its 200 coins and the second follows, not yet reached.
	[Fact]
	public void MissionsPanelPaysTheEventTheCardAndTheReachedMission() {
		uint id = Start(events: "7:0:0:2x1000:Welcome;8:2:5000:2x500:Far", before: Named, edit: players => {
			players[0]["MissionDay"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400;
			players[0]["MissionAmount"] = 1000000;
			players[0]["MonthlyDays"] = 30;
			players[0]["MonthlyJades"] = 60;
		});
		Player.Program.Click("BtnManager", "ClickMission", null);
		Assert.True(Until(() => Cell(7) != null && Cell(0) != null && !CSBtnManager.singleBtnManager.isBtnNotWork, 5));
		Assert.Equal("Welcome", Cell(7).titleText.text);
		Assert.Equal("0%", Cell(8).activityProgressContainer.label.text);
		Cell(7).ClickReadActivityBtn();
		Assert.True(Until(() => Data.Bank.Coins == 2700, 5));
		Cell(0).ClickReadActivityBtn();
		Assert.True(Until(() => Data.Bank.Jades == 85, 5));
		Assert.Equal("-1", Req(75, id, 7)[0]);
		Player.Program.Click("DailyMission(Clone)", "ClickMission", null);
		Assert.Equal(DMState.NormalReward, Data.CurrentDailyMission.State);
		Player.Program.Click("DailyMission(Clone)", "ClickNormalReward", null);
		Assert.True(Until(() => Data.CurrentDailyMission.MissionIndex == 2, 5));
		Assert.Equal(2900ul, Data.Bank.Coins);
		Assert.Equal(DMState.WaitForNormal, Data.CurrentDailyMission.State);
		Assert.Equal("-2", Req(54, id)[0]);
	}

	static EventCell Cell(uint activity) {
		return UnityEngine.Object.FindObjectsOfType(typeof(EventCell)).Cast<EventCell>().FirstOrDefault(c => c.Data != null && c.Data.ActivityId == activity);
	}
}
