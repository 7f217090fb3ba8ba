// Stand-in for the game server (not rebuilt): the requests of nickname, missions, rewards, codes, messages, friends, ranking, titles, tutorial and dojo.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataFormat;

namespace GameServer
{
	public partial class Player {
		public List<string> UsedCodes = new List<string>(), Invited = new List<string>();
		public Dictionary<uint, uint> EventAmounts = new Dictionary<uint, uint>();
		public List<uint> EventsTaken = new List<uint>();
		public Dictionary<int, int> Medals = new Dictionary<int, int>();
		public byte Pool = 1;
		public int ExamTaken;
		public long CardDay;
	}

	public partial class Server
	{
		// CSGlobalData.DailyRewardSystem: the client's own seven days of the login reward (type, amount).
		static readonly int[,] LoginDays = { { 2, 700 }, { 1, 30 }, { 4, 60 }, { 2, 3000 }, { 1, 60 }, { 4, 90 }, { 1, 100 } };
		// CSNinjaTitle.ClickTitleExam: the price of another try at exam 2, 3 (coins) and 4 (jade).
		static readonly int[] ExamRetryCost = { 0, 0, 100, 1000, 20 };
		// TutorialSystem: six tutorials, four title exams, then title mission groups of 8, 7, 5 and 4.
		static readonly int[] MissionGroup = { 8, 7, 5, 4 };
		const int Tutorials = 6, NickNameJade = 300, CardJade = 60, InviteCoin = 500;
		// CSGlobalData.AllPoolUnit: league reward by pool and place (1st ... 7th and below).
		static readonly int[,] PoolFame = { { 100, 90, 80, 70, 60, 50, 50 }, { 120, 110, 100, 90, 80, 75, 70 }, { 130, 120, 110, 100, 90, 85, 80 },
			{ 150, 140, 130, 120, 110, 100, 90 }, { 170, 160, 150, 140, 130, 120, 110 }, { 190, 180, 170, 160, 150, 140, 130 },
			{ 210, 200, 190, 180, 170, 160, 150 }, { 230, 220, 210, 200, 190, 180, 170 } };
		static readonly int[,] PoolCoin = { { 0, 0, 0, 0, 0, 0, 0 }, { 3000, 2000, 2000, 1000, 1000, 0, 0 }, { 4000, 3000, 3000, 2000, 2000, 1000, 1000 },
			{ 6000, 5000, 5000, 4000, 4000, 3000, 3000 }, { 8000, 7000, 7000, 6000, 6000, 5000, 5000 }, { 10000, 9000, 9000, 8000, 8000, 7000, 7000 },
			{ 13000, 12000, 12000, 11000, 11000, 10000, 10000 }, { 15000, 14000, 14000, 13000, 13000, 12000, 12000 } };

		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleSocial(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				case 22: rep = SetNickname(Find(a), a[1]); return true;
				case 21: rep = Row(21, Mission(Find(a))); return true;
				case 54: rep = TakeEverydayTaskReward(Find(a)); return true;
				case 44: rep = TakeLoginReward(Find(a)); return true;
				case 41: rep = GetActivationReward(Find(a), a[1] + "." + a[2]); return true;
				case 69: rep = Row(69, Card(Find(a)).MonthlyDays, Find(a).MonthlyJades); return true;
				case 70: rep = TakeAssetCardBonus(Card(Find(a))); return true;
				case 31: EventProgress(Find(a), int.Parse(a[1]), uint.Parse(a[2])); rep = null; return true;
				case 75: rep = TakeSystemActivityReward(Find(a), uint.Parse(a[1])); return true;
				case 10: rep = ExecMessage(Find(a), int.Parse(a[1]), a[2], a[3], uint.Parse(a[4])); return true;
				case 11: rep = ExecAllMessages(Find(a)); return true;
				case 5: rep = AddFriendWithID(Find(a), uint.Parse(a[1])); return true;
				case 46: rep = ConfirmToMakeFriend(Find(a), uint.Parse(a[1])); return true;
				case 47: rep = Find(a).Messages.RemoveAll(m => m.Type == (int)MsgType.AddFriendConfirm && m.Sender == uint.Parse(a[1])) > 0
					? Row(47, 0) : Fail(47, "no such request"); return true;
				case 6: rep = DelFriend(Find(a), uint.Parse(a[1])); return true;
				case 109: rep = GetPlayerDetailInfo(Find(a)); return true;
				case 32: rep = IniviteFriendToOurGame(Find(a), byte.Parse(a[1]), a[2]); return true;
				case 33: rep = Rows(33, 1, Find(a).Invited.Select(s => Cells(s))); return true;
				case 23: rep = GetCompetitorInfo(Find(a)); return true;
				case 30: rep = GetCompetitionReward(Find(a)); return true;
				case 79: rep = Rows(79, 2, Find(a).Medals.Select(m => Cells(m.Key, m.Value))); return true;
				case 60: rep = TakeTitleExam(Find(a), int.Parse(a[1])); return true;
				case 13: UnlockTutorial(Find(a), int.Parse(a[1])); rep = null; return true;
				case 14: rep = PassTutorial(Find(a), int.Parse(a[1])); return true;
				case 50: rep = Find(a).TitleMissions.All(m => m == 0) ? Rows(50, 4, new string[0][]) : Row(50, Find(a).TitleMissions.Cast<object>().ToArray()); return true;
				case 51: rep = SetTitleMissions(Find(a), a, 51, true); return true;
				case 52: rep = SetTitleMissions(Find(a), a, 52, false); return true;
				case 53: rep = PassTitleMission(Find(a), int.Parse(a[1])); return true;
				default: rep = null; return false;
			}
		}

		// Credits one reward of the game's treasure ids (1 jade, 2 coins, 3 fame, any other an item) and gives the new balance.
		static long Credit(Player p, int id, int n) {
			switch (id) {
				case 1: return (long)(p.Jade += (ulong)n);
				case 2: return (long)(p.Coin += (ulong)n);
				case 3: p.Fame += (uint)n; return Fame(p);
				default:
					int have;
					p.Items.TryGetValue(id, out have);
					return p.Items[id] = have + n;
			}
		}

		static int Held(Player p, int id) {
			int n;
			return p.Items.TryGetValue(id, out n) ? n : 0;
		}

		// "id x amount" pairs joined by '+', as the settings write rewards.
		static int[][] Rewards(string s) {
			return s.Split('+', StringSplitOptions.RemoveEmptyEntries).Select(r => r.Split('x').Select(int.Parse).ToArray()).ToArray();
		}

		// A reward row as CSRewardDialog.ShowRewardFromTab reads it: code 0, then id, amount, title (fame only), balance per reward.
		static Table RewardRow(int funcId, Player p, int[][] rewards) {
			List<object> c = new List<object> { 0 };
			foreach (int[] r in rewards) {
				long balance = Credit(p, r[0], r[1]);
				c.AddRange(new object[] { r[0], r[1], r[0] == 3 ? p.Title : 0, balance });
			}
			return Row(funcId, c.ToArray());
		}

		// 0 set, -1 no name or a name another player has, -2 a paid rename (from the third name) without the jade; then jade, coins.
		Table SetNickname(Player p, string name) {
			name = name.Trim();
			int code = 0;
			if (name.Length == 0 || Others(p).Any(q => string.Equals(q.Nickname, name, StringComparison.OrdinalIgnoreCase))) code = -1;
			else if (p.NicknameSets >= 2 && p.Jade < NickNameJade) code = -2;
			else {
				if (p.NicknameSets++ >= 2) p.Jade -= NickNameJade;
				p.Nickname = name;
			}
			return Row(22, code, p.Jade, p.Coin);
		}

		IEnumerable<Player> Others(Player p) {
			Player q;
			for (uint id = 100001; (q = mPlayers.Get(id)) != null; id++) if (q != p) yield return q;
		}

		// Today's mission (MissionCells), status 3 once the day's five are done.
		static object[] Mission(Player p) {
			object[] c = MissionCells(p);
			if (p.MissionIndex > 5) c[5] = 3;
			return c;
		}

		// The mission's fame and reward once its target is reached, then the next mission. -2 not reached, -4 the day's five
		// done. Then fame, title, jade, coins, feathers, hammers, the next mission, silver keys.
		static Table TakeEverydayTaskReward(Player p) {
			object[] c = Mission(p);
			if (p.MissionIndex > 5) return Row(54, -4);
			if (p.MissionAmount < Convert.ToUInt32(c[4])) return Row(54, -2);
			Credit(p, 3, Convert.ToInt32(c[7]));
			Credit(p, Convert.ToInt32(c[8]), Convert.ToInt32(c[9]));
			p.MissionIndex++;
			p.MissionAmount = 0;
			List<object> r = new List<object> { 0, p.Fame, p.Title, p.Jade, p.Coin, Held(p, 106), Held(p, 201) };
			r.AddRange(Mission(p));
			r.Add(Held(p, 108));
			return Row(54, r.ToArray());
		}

		// Once a day: the next of the seven days when yesterday's was taken, else the first; then type, amount.
		static Table TakeLoginReward(Player p) {
			if (p.LoginRewardDay == Players.Today()) return Row(44, -1);
			int day = p.LoginRewardDay == Players.Today() - 86400 && p.LoginRewardCount < 7 ? p.LoginRewardCount : 0;
			Credit(p, LoginDays[day, 0], LoginDays[day, 1]);
			p.LoginRewardDay = Players.Today();
			p.LoginRewardCount = day + 1;
			return Row(44, 0, LoginDays[day, 0], LoginDays[day, 1], 0);
		}

		// The codes of the setting GAME_GIFT_CODES, "game.sequence=rewards" joined by ';'. -1 no such code, -2 taken before.
		static Table GetActivationReward(Player p, string code) {
			string entry = (Environment.GetEnvironmentVariable("GAME_GIFT_CODES") ?? "").Split(';').FirstOrDefault(e => e.Split('=')[0].Trim() == code);
			if (entry == null) return Row(41, -1);
			if (p.UsedCodes.Contains(code)) return Row(41, -2);
			p.UsedCodes.Add(code);
			return RewardRow(41, p, Rewards(entry.Split('=')[1]));
		}

		// Each new day of a monthly card uses one of its days and makes its jade ready again.
		static Player Card(Player p) {
			if (p.CardDay != 0 && p.CardDay < Players.Today() && p.MonthlyDays > 0) {
				p.MonthlyDays = (int)Math.Max(0, p.MonthlyDays - (Players.Today() - p.CardDay) / 86400);
				p.MonthlyJades = p.MonthlyDays > 0 ? CardJade : 0;
			}
			p.CardDay = Players.Today();
			return p;
		}

		// The card's jade of the day; then jade, coins, days, jade still to take.
		static Table TakeAssetCardBonus(Player p) {
			if (p.MonthlyJades <= 0) return Fail(70, "nothing to take");
			Credit(p, 1, p.MonthlyJades);
			p.MonthlyJades = 0;
			return Row(70, p.Jade, p.Coin, p.MonthlyDays, p.MonthlyJades);
		}

		// The events of the setting GAME_SERVER_EVENTS, "id:type:target:rewards:title" joined by ';'.
		static IEnumerable<string[]> Events() {
			return (Environment.GetEnvironmentVariable("GAME_SERVER_EVENTS") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries).Select(e => e.Split(':'));
		}

		static void EventProgress(Player p, int type, uint amount) {
			foreach (string[] e in Events().Where(e => int.Parse(e[1]) == type)) {
				uint have;
				p.EventAmounts.TryGetValue(uint.Parse(e[0]), out have);
				p.EventAmounts[uint.Parse(e[0])] = have + amount;
			}
		}

		// Events not taken yet: id, end, title, content, look, type, target, progress, status (3: ready), shown, priority, has a reward.
		static Table ReadEvents(Player p) {
			return Rows(74, 12, Events().Where(e => !p.EventsTaken.Contains(uint.Parse(e[0]))).Select(e => {
				uint have;
				p.EventAmounts.TryGetValue(uint.Parse(e[0]), out have);
				return Cells(e[0], Time(Players.Today() + 86400), e.Length > 4 ? e[4] : "", "", 1, e[1], e[2], have, have >= uint.Parse(e[2]) ? 3 : 1, 1, 0, 1);
			}));
		}

		// Once, when the event's target is reached; -1 otherwise.
		static Table TakeSystemActivityReward(Player p, uint id) {
			string[] e = Events().FirstOrDefault(x => uint.Parse(x[0]) == id);
			uint have;
			p.EventAmounts.TryGetValue(id, out have);
			if (e == null || p.EventsTaken.Contains(id) || have < uint.Parse(e[2])) return Row(75, -1);
			p.EventsTaken.Add(id);
			return RewardRow(75, p, Rewards(e[3]));
		}

		// Credits a message's reward once and removes it. -2 no such message. Energy: +1 (then energy, timer); a summon: the
		// 100 coins its text names (then coins); a friend bonus: reward kind 1 coins, 2 jade, 3 hammers with Kind/Total (then
		// the balance); a gift: the reward Kind x Total as ShowRewardFromTab reads it; others: read.
		static Table ExecMessage(Player p, int type, string begin, string end, uint flag) {
			bool gift = type == (int)MsgType.SystemForYouPopUp || type == (int)MsgType.SystemForYouNotPopUp || type == (int)MsgType.ActivityReward;
			Message m = p.Messages.Find(x => x.Type == type && x.Begin == begin && x.End == end && (!gift || flag == 0 || x.GiftCode == flag.ToString()));
			if (m == null) return Row(10, -2, 0);
			p.Messages.Remove(m);
			switch ((MsgType)type) {
				case MsgType.Energy:
					p.Energy++;
					return Row(10, 0, 0, p.Energy, EnergyTimer(p));
				case MsgType.ContinueBonus:
					return Row(10, 0, 100, Credit(p, 2, 100));
				case MsgType.AddFriendBonus:
					return Row(10, m.Kind, m.Total, Credit(p, m.Kind == 1 ? 2 : m.Kind == 2 ? 1 : 201, (int)m.Total));
				default:
					return gift && m.Total > 0 ? RewardRow(10, p, new[] { new[] { (int)m.Kind, (int)m.Total } }) : Row(10, 0, 0);
			}
		}

		// Every energy gift at once; then energy, timer.
		static Table ExecAllMessages(Player p) {
			p.Energy += p.Messages.RemoveAll(m => m.Type == (int)MsgType.Energy);
			return Row(11, p.Energy, EnergyTimer(p));
		}

		static void Say(Player to, Player from, MsgType type) {
			to.Messages.Add(new Message { Type = (int)type, Sender = from.Id, Begin = Time(DateTime.Now), End = Time(DateTime.Now.AddDays(7)),
				Content = from.Nickname, MsgId = to.Messages.Count == 0 ? 1 : to.Messages.Max(m => m.MsgId) + 1 });
		}

		// A friend request to the other player: 0 sent, -2 sent before, -1 no such player, -3 friends already, -5 oneself.
		Table AddFriendWithID(Player p, uint id) {
			Player q = mPlayers.Get(id);
			if (q == p) return Row(5, -5);
			if (q == null) return Row(5, -1);
			if (p.Friends.Exists(f => f.Id == id)) return Row(5, -3);
			if (q.Messages.Exists(m => m.Type == (int)MsgType.AddFriendConfirm && m.Sender == p.Id)) return Row(5, -2);
			Say(q, p, MsgType.AddFriendConfirm);
			return Row(5, 0);
		}

		// Accepts the request of that player: both become friends. -2 no such request, -3 the player is gone, -4 friends already.
		Table ConfirmToMakeFriend(Player p, uint id) {
			if (p.Messages.RemoveAll(m => m.Type == (int)MsgType.AddFriendConfirm && m.Sender == id) == 0) return Row(46, -2);
			Player q = mPlayers.Get(id);
			if (q == null) return Row(46, -3);
			if (p.Friends.Exists(f => f.Id == id)) return Row(46, -4);
			p.Friends.Add(new Friend { Id = id });
			q.Friends.Add(new Friend { Id = p.Id });
			return Row(46, 0);
		}

		Table DelFriend(Player p, uint id) {
			if (p.Friends.RemoveAll(f => f.Id == id) == 0) return Fail(6, "not a friend");
			Player q = mPlayers.Get(id);
			if (q != null) q.Friends.RemoveAll(f => f.Id == p.Id);
			return Row(6, 0);
		}

		// Per ninja: level (0 locked), skin, weapon, weapon level (ninjas 7 and 8 after the dragons); dragon levels; title.
		Table GetPlayerDetailInfo(Player p) {
			object[] c = new object[42];
			for (int i = 0; i < 9; i++) {
				Weapon w = p.Weapons.Find(x => x.Role == i);
				int at = i * 4 + (i >= 7 ? 6 : 0);
				c[at] = p.NinjaLevels[i];
				c[at + 1] = p.NinjaSkins[i];
				c[at + 2] = w == null ? 0 : w.WeaponId;
				c[at + 3] = w == null ? 0 : w.Level;
			}
			for (int i = 0; i < 5; i++) c[28 + i] = p.DragonLevels[i];
			c[33] = p.Title;
			return Row(109, c);
		}

		// 0 invited (+500 coins, +1 energy; then jade, coins, energy, timer), 1 invited before, 2 already playing.
		Table IniviteFriendToOurGame(Player p, byte snType, string snId) {
			if (Others(p).Any(q => q.SnType == snType && q.SnId == snId)) return Row(32, 2);
			if (p.Invited.Contains(snId)) return Row(32, 1);
			p.Invited.Add(snId);
			Credit(p, 2, InviteCoin);
			p.Energy++;
			return Row(32, 0, p.Jade, p.Coin, p.Energy, EnergyTimer(p));
		}

		// The league: the players of the player's pool by this week's score.
		Table GetCompetitorInfo(Player p) {
			return Rows(23, 16, Others(p).Where(q => q.Pool == p.Pool).Append(p).Select(q => { Players.Settle(q); return q; })
				.OrderByDescending(q => q.ThisWeekScore).Take(50).Select(q => {
					Weapon w = q.Weapons.Find(x => x.Role == q.NinjaInUse);
					return Cells(q.Id, q.Nickname, q.Fame, q.LastWeekScore, q.ThisWeekScore, q.NinjaInUse, q.NinjaLevels[q.NinjaInUse],
						w == null ? 0 : w.WeaponId, w == null ? 0 : w.Level, q.DragonInUse, q.DragonLevels[q.DragonInUse], q.Title, q.Pool, 0,
						q.NinjaSkins[q.NinjaInUse], q.SpecialTitle);
				}));
		}

		// Last week's reward once, at the place ReadCompetitionReward gave: fame and coins of the pool's table, a medal for the 1st.
		// Then fame, title, fame and coins won, coins, jade, -, -, place, -; -1 when none is due.
		Table GetCompetitionReward(Player p) {
			string[][] due = ReadCompetitionReward(p).Value.ToArray();
			if (due.Length == 0) return Row(30, -1);
			int rank = int.Parse(due[0][0]), band = Math.Min(rank, 7) - 1, pool = Math.Clamp(p.Pool - 1, 0, 7);
			p.RankRewardWeek = Players.Week();
			Credit(p, 3, PoolFame[pool, band]);
			Credit(p, 2, PoolCoin[pool, band]);
			if (rank == 1) p.Medals[p.Pool] = p.Medals.GetValueOrDefault(p.Pool) + 1;
			return Row(30, 0, p.Fame, p.Title, PoolFame[pool, band], PoolCoin[pool, band], p.Coin, p.Jade, 0, 0, rank, 0);
		}

		// The exam to the next title (1-4 for titles 0-3): free the first time, then 100 coins, 1000 coins or 20 jade.
		// 0 (then jade, coins), -2 short (the same), -3 not this title's exam (then fame, title).
		static Table TakeTitleExam(Player p, int exam) {
			if (exam < 1 || exam > 4 || exam != p.Title + 1) return Row(60, -3, p.Fame, p.Title);
			int index = Tutorials - 1 + exam, cost = p.NotPassed.Contains(index) ? ExamRetryCost[exam] : 0;
			if (exam == 4 ? p.Jade < (ulong)cost : p.Coin < (ulong)cost) return Row(60, -2, p.Jade, p.Coin);
			if (exam == 4) p.Jade -= (ulong)cost;
			else p.Coin -= (ulong)cost;
			if (!p.NotPassed.Contains(index)) p.NotPassed.Add(index);
			p.ExamTaken = exam;
			p.Revived = false;
			return Row(60, 0, p.Jade, p.Coin);
		}

		static void UnlockTutorial(Player p, int index) {
			if (index >= 0 && index < Tutorials && !p.Passed.Contains(index) && !p.NotPassed.Contains(index)) p.NotPassed.Add(index);
		}

		// Jade and fame of a tutorial (LevelData.txt "tutorial=name,jade,fame,...").
		static int[] TutorialBonus(int index) {
			string[] t = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "Data", "LevelData.txt")).Where(l => l.StartsWith("tutorial="))
				.ElementAt(index).Split('@')[0].Split(',');
			return new[] { int.Parse(t[1]), int.Parse(t[2]) };
		}

		// A tutorial pays its jade and fame the first time (then fame, title, jade, coins, fish, silver and gold keys); the exam
		// taken pays its fame and gives the next title (then fame, title, energy, timer). -1 not open.
		static Table PassTutorial(Player p, int index) {
			bool exam = index >= Tutorials && index == Tutorials + p.ExamTaken - 1;
			if (!p.NotPassed.Contains(index) && !(index < Tutorials && p.Passed.Contains(index)) || index >= Tutorials && !exam) return Row(14, -1);
			if (p.NotPassed.Remove(index)) {
				p.Passed.Add(index);
				int[] bonus = TutorialBonus(index);
				Credit(p, 3, bonus[1]);
				if (exam) {
					p.Title++;
					p.ExamTaken = 0;
				} else Credit(p, 1, bonus[0]);
			}
			return exam ? Row(14, 0, p.Fame, p.Title, p.Energy, EnergyTimer(p))
				: Row(14, 0, p.Fame, p.Title, p.Jade, p.Coin, Held(p, 4), Held(p, 108), Held(p, 109));
		}

		// A title mission id is (group start + variant) * 2 + 1 while open, one more once passed, 0 while locked.
		static bool MissionOk(int group, int id) {
			int start = Tutorials + 4 + MissionGroup.Take(group).Sum();
			return id == 0 || id % 2 == 1 && id / 2 >= start && id / 2 < start + MissionGroup[group];
		}

		// Init takes the client's four missions when none are set; unlock fills the locked groups; then the four ids.
		static Table SetTitleMissions(Player p, string[] a, int funcId, bool init) {
			int[] m = a.Skip(1).Take(4).Select(int.Parse).ToArray();
			if (Enumerable.Range(0, 4).Any(g => !MissionOk(g, m[g])) || init && p.TitleMissions.Any(x => x != 0)) return Fail(funcId, "bad missions");
			for (int g = 0; g < 4; g++) if (p.TitleMissions[g] == 0) p.TitleMissions[g] = m[g];
			return Row(funcId, p.TitleMissions.Cast<object>().ToArray());
		}

		// Group 1-4: once open pays fame (group + 1) as DojoMissionDailyCell shows and the 10 iron hammers of CSTutorialHint's result;
		// then fame, title, hammers, fish. -1 passed, -2 not open.
		static Table PassTitleMission(Player p, int group) {
			if (group < 1 || group > 4 || p.TitleMissions[group - 1] == 0) return Row(53, -2);
			if (p.TitleMissions[group - 1] % 2 == 0) return Row(53, -1);
			p.TitleMissions[group - 1]++;
			Credit(p, 3, group + 1);
			Credit(p, 201, 10);
			return Row(53, 0, p.Fame, p.Title, Held(p, 201), Held(p, 4));
		}
	}
}
