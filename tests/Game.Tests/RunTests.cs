using System;
using System.Collections.Generic;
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
