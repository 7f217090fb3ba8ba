// Stand-in for the game server (not rebuilt): the requests of runs: start, finish, boosts, continue, results.
using System;
using System.Collections.Generic;
using System.Linq;
using DataFormat;

namespace GameServer
{
	public partial class Player {
		public uint GameToken, MissionAmount;
		public bool Revived;
		public byte MissionIndex = 1;
		public long MissionDay;
	}

	public partial class Server
	{
		// CSNinja.ListOpenCost and ListTreasureName: the pre-run items by slot.
		static readonly uint[] OpenItemCost = { 500, 200, 800, 800, 1000, 800 };
		static readonly int[] OpenItemId = { 101, 102, 103, 104, 105, 107 };
		// CSGlobalData.buyOpenItemCost: the miracle egg's price by eggs opened today.
		static readonly int[] EggCost = { 0, 100, 300, 500 };
		// Miracle egg type -> item and count (CSBtnManager.RewardTreasure2/ClickCloseTreasureBox2); 7-9 are bonus food, 10 jade.
		static readonly Dictionary<int, int[]> EggItem = new Dictionary<int, int[]> {
			{ 0, new[] { 101, 1 } }, { 1, new[] { 102, 1 } }, { 2, new[] { 105, 1 } }, { 3, new[] { 104, 1 } }, { 4, new[] { 103, 1 } },
			{ 7, null }, { 8, null }, { 9, null }, { 10, null }, { 11, new[] { 106, 1 } }, { 12, new[] { 106, 2 } },
			{ 13, new[] { 201, 1 } }, { 14, new[] { 201, 5 } }, { 15, new[] { 107, 1 } } };
		// CSNinja.ninjaPrice: jade for the 2nd, 3rd... continue with an own ninja.
		static readonly uint[] ContinueJade = { 3, 10, 20, 40 };
		// Daily mission target per DMType, times the mission's number; five missions a day.
		static readonly uint[] MissionTarget = { 3000, 30000, 50, 3, 500, 5, 2, 1, 5, 30, 10, 3 };
		// Coins a run may bank (the score board shows "(Full)" from there); fame where title 0 becomes 1 (level 5, CSGlobalData.TitleSystem).
		const uint RunCoinLimit = 8500, XiaRenFame = 40;

		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleRun(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				case 102: rep = StartGame2(Find(a), a); return true;
				case 90:
					rep = FinishGame4(Find(a), a);
					if (a[93] != "0") PvpRunFinished(uint.Parse(a[0]), ulong.Parse(a[93]), uint.Parse(a[4]), uint.Parse(a[6]));
					return true;
				case 58: rep = BuySkillBalls(Find(a), int.Parse(a[1]), int.Parse(a[2])); return true;
				case 57: rep = OpenMiracleEgg(Find(a)); return true;
				case 45: rep = GetStrangerToContinue(Find(a)); return true;
				case 65: rep = PayContinueFee(Find(a), a[1] == "1", int.Parse(a[2])); return true;
				case 502: rep = BuyResurrection(Find(a), ulong.Parse(a[1])); return true;
				case 59: { Player p = Find(a); rep = Row(59, Fame(p), p.Title); return true; }
				default: rep = null; return false;
			}
		}

		static long EnergyTimer(Player p) {
			return p.Energy < Players.MaxEnergy ? Players.Now() - p.EnergySince : 0;
		}

		// Codes: -3 the trial weapon or -4 the bonus food is not the player's, -5 no energy (then energy, timer).
		static Table StartGame2(Player p, string[] a) {
			int weapon = int.Parse(a[3]), food = int.Parse(a[4]);
			if (weapon != 0 && weapon != p.WeaponIndex) return Row(102, -3);
			if (food != 0 && food != p.FanTuanIndex) return Row(102, -4);
			if (food == 0 && p.Energy <= 0) return Row(102, -5, p.Energy, EnergyTimer(p));
			if (food != 0) p.FanTuanIndex = 0;
			else if (p.Energy-- == Players.MaxEnergy) p.EnergySince = Players.Now();
			if (weapon != 0) p.WeaponIndex = 0;
			p.GameToken = (uint)Random.Shared.Next(1, int.MaxValue);
			p.Revived = false;
			return Row(102, 0, p.GameToken, p.Energy, EnergyTimer(p), p.Jade, p.Coin, p.Fame, p.Title, Time(DateTime.Now));
		}

		// Once per start token: best and weekly score, coins up to the limit, the items used and the tools picked up (fame comes from
		// missions, as the client shows a level-up only then).
		static Table FinishGame4(Player p, string[] a) {
			if (p.GameToken == 0 || uint.Parse(a[2]) != p.GameToken) return Row(90, -1);
			p.GameToken = 0;
			uint score = uint.Parse(a[4]);
			p.BestScore = Math.Max(p.BestScore, score);
			p.ThisWeekScore = Math.Max(p.ThisWeekScore, score);
			p.Coin += Math.Min(uint.Parse(a[5]), RunCoinLimit);
			Fame(p);
			// Items used at the start (CSNinja buyAmount: rush, scroll, thunder, fire, wind/boost, water).
			int[] used = { 45, 44, 46, 47, 48, 104 };
			for (int i = 0; i < used.Length; i++) AddItem(p, OpenItemId[i], -int.Parse(a[used[i]]));
			if (a[55] == "1" && p.Hammers > 0) { p.Hammers--; AddItem(p, 201, 1); }
			int tool = int.Parse(a[54]);
			if (tool == 1 && p.Feathers > 0) { p.Feathers--; AddItem(p, 106, 1); }
			else if ((tool == 2 || tool == 3) && p.MeatMilk > 0) { p.MeatMilk--; AddItem(p, 1000 + tool - 1, 1); }
			else if (tool >= 4 && tool <= 7 && p.WeaponHammers > 0) { p.WeaponHammers--; AddItem(p, 198 + tool, 1); }
			MissionCells(p);
			p.MissionAmount += uint.Parse(a[3]);
			List<object> c = new List<object> { 0, p.BestScore, p.Jade, p.Coin, Item(p, 106), Item(p, 201), p.Fame, p.Title };
			c.AddRange(MissionCells(p));
			c.Add(0);
			return Row(90, c.ToArray());
		}

		// The fame and title; title 0 rises to 1 at XiaRenFame, as the client's TitleSystem does.
		static uint Fame(Player p) {
			if (p.Title == 0 && p.Fame >= XiaRenFame) p.Title = 1;
			return p.Fame;
		}

		// Today's mission: number, missions a day, type, progress, target, status, emergency seconds, fame, reward type, reward, accepted.
		public static object[] MissionCells(Player p) {
			if (p.MissionDay != Players.Today()) {
				p.MissionDay = Players.Today();
				p.MissionIndex = 1;
				p.MissionAmount = 0;
			}
			return new object[] { p.MissionIndex, 5, p.DailyMission, p.MissionAmount, MissionTarget[p.DailyMission] * p.MissionIndex, 0, 0,
				5 * p.MissionIndex, 2, 200 * p.MissionIndex, 0 };
		}

		static int Item(Player p, int id) {
			int n;
			return p.Items.TryGetValue(id, out n) ? n : 0;
		}

		static int AddItem(Player p, int id, int n) {
			return p.Items[id] = Math.Max(0, Item(p, id) + n);
		}

		// -1 with the coins when they are short; else the item, its new count, the coins and the price (80% from title 7).
		static Table BuySkillBalls(Player p, int slot, int count) {
			if (slot < 0 || slot >= OpenItemCost.Length || count < 1) return Fail(58, "no such item");
			uint price = OpenItemCost[slot] * (uint)count;
			if (p.Title >= 7) price = (uint)(price * 0.8f);
			if (p.Coin < price) return Row(58, -1, p.Coin);
			p.Coin -= price;
			return Row(58, 0, OpenItemId[slot], AddItem(p, OpenItemId[slot], count), p.Coin, price);
		}

		// The egg's price rises with each one opened today; -1 with the coins when they are short.
		static Table OpenMiracleEgg(Player p) {
			int cost = EggCost[Math.Min(p.BuyOpenItem, EggCost.Length - 1)];
			if (p.Coin < (ulong)cost) return Row(57, -1, cost, p.Coin);
			p.Coin -= (ulong)cost;
			p.BuyOpenItem++;
			int[] types = new List<int>(EggItem.Keys).ToArray();
			int type = types[Random.Shared.Next(types.Length)];
			object count;
			if (type >= 7 && type <= 9) count = p.FanTuanIndex = type - 6;
			else if (type == 10) count = p.Jade += 5;
			else count = AddItem(p, EggItem[type][0], EggItem[type][1]);
			return Row(57, 0, cost, p.Coin, type, count);
		}

		// Players who are neither the player nor a friend: id, name, ninja, its level, weapon, weapon level, dragon.
		Table GetStrangerToContinue(Player p) {
			List<string[]> rows = new List<string[]>();
			Player q;
			for (uint id = 100001; (q = mPlayers.Get(id)) != null && rows.Count < 7; id++) {
				if (q == p || p.Friends.Exists(f => f.Id == id)) continue;
				Weapon w = q.Weapons.Find(x => x.Role == q.NinjaInUse);
				rows.Add(Cells(q.Id, q.Nickname, q.NinjaInUse, q.NinjaLevels[q.NinjaInUse], w == null ? 0 : w.WeaponId, w == null ? 0 : w.Level, q.DragonInUse));
			}
			return Rows(45, 7, rows);
		}

		// A run the client has started: a classic run by its start token; an exam (the client's titleExam) taken and not
		// passed yet; else a title mission open (its run starts without a request).
		static bool InRun(Player p, bool exam) {
			return p.GameToken != 0 || (exam ? p.ExamTaken != 0 : p.TitleMissions.Any(m => m % 2 == 1));
		}

		// Continue n of this run: 1 a stranger for 100 coins, 5 a friend or after an ad for nothing, else an own ninja for jade.
		// -1 no run, -2 coins or -3 jade short; then jade, coins.
		static Table PayContinueFee(Player p, bool exam, int n) {
			int code = 0;
			if (!InRun(p, exam)) code = -1;
			else if (n == 1 && p.Coin < 100) code = -2;
			else if (n == 1) p.Coin -= 100;
			else if (n != 5) {
				uint jade = ContinueJade[Math.Clamp(n - 2, 0, ContinueJade.Length - 1)];
				if (p.Jade < jade) code = -3;
				else p.Jade -= jade;
			}
			return Row(65, code, p.Jade, p.Coin);
		}

		// The one extra life of a run (the request names none), for the jade the client names (10, or 0 after an ad).
		static Table BuyResurrection(Player p, ulong jade) {
			if (!InRun(p, true) && !InRun(p, false) || p.Revived) return Fail(502, "no revive left");
			if (p.Jade < jade) return Fail(502, "not enough jade");
			p.Jade -= jade;
			p.Revived = true;
			return Row(502, p.Jade);
		}
	}
}
