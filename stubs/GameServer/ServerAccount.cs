// Stand-in for the game server (not rebuilt): the requests of account link, settings, PvP.
using System;
using System.Collections.Generic;
using System.Linq;
using DataFormat;

namespace GameServer
{
	public partial class Player {
		public byte EnergyFullHint;
		public int Flag;
		public string FlagReason = "";
		// Waiting for a ninja war in this cost and speed mode (null: not waiting).
		public PvpSide PvpQueued;
	}

	// One side of a ninja war: who, in which cost/speed mode, when the run was reported (0: not yet) and its result.
	public class PvpSide {
		public uint Id;
		public int CostMode, Speed;
		public uint BestScore, Score, Distance;
		public long Finish;
		public bool Billed;
	}

	public class PvpMatch {
		public ulong Id;
		public long Expire;
		public PvpSide[] Sides;
	}

	public partial class Server
	{
		// Seconds a matched player has to run; a side that has not run by then scores nothing.
		const int PvpRunTime = 300;
		readonly List<PvpMatch> mMatches = new List<PvpMatch>();
		ulong mNextMatch = 1;

		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleAccount(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				case 8: Find(a).EnergyFullHint = byte.Parse(a[1]); rep = null; return true;
				case 38: rep = Row(38, AccountOf(a[0], a[1]) != null ? 0 : -1); return true;	// 0: the sign-in has an account
				case 39: rep = SwitchAccount(a[0], byte.Parse(a[1]), a[2]); return true;
				case 87: rep = DomainRankStatus(); return true;
				case 99: rep = PvpWaitingInfo(Find(a), ulong.Parse(a[1])); return true;
				case 100: rep = ReadyPvpInfo(Find(a)); return true;
				case 101: rep = MakeBillOfPvp(Find(a), ulong.Parse(a[1])); return true;
				case 503: rep = CheckAccountExist(a[0], a[1]); return true;
				case 504: rep = FlagAccount(Find(a), a); return true;
				case 10000: rep = ApplyForPvp(Find(a), int.Parse(a[1]), int.Parse(a[2]), uint.Parse(a[3])); return true;
				case 10001: Find(a).PvpQueued = null; rep = null; return true;
				default: rep = null; return false;
			}
		}

		Player AccountOf(string snType, string snId) {
			return Accounts().FirstOrDefault(p => p.SnType == byte.Parse(snType) && p.SnId == snId);
		}

		// Every account: Players numbers them one after another from 100001.
		IEnumerable<Player> Accounts() {
			for (uint id = 100001; mPlayers.Get(id) != null; id++) yield return mPlayers.Get(id);
		}

		// The account's id, nickname, fame, ninja in use and last login; -1 alone when the sign-in has no account.
		Table CheckAccountExist(string snType, string snId) {
			Player p = AccountOf(snType, snId);
			if (p == null) return Row(503, -1, "", 0, 0, "");
			long last;
			return Row(503, p.Id, p.Nickname, p.Fame, p.NinjaInUse, p.Logs.TryGetValue(36, out last) ? Time(last) : "");
		}

		// Moves the account signed in as fromSnId (a guest's device or the current sign-in) onto the new sign-in;
		// -1 when there is no such account or the new sign-in already has one.
		Table SwitchAccount(string fromSnId, byte snType, string snId) {
			Player p = Accounts().FirstOrDefault(q => q.SnId == fromSnId && q.SnType == 0) ?? Accounts().FirstOrDefault(q => q.SnId == fromSnId);
			if (p == null || AccountOf(snType.ToString(), snId) != null) return Row(39, -1);
			p.SnType = snType;
			p.SnId = snId;
			return Row(39, p.Id);
		}

		// Kept on the account for the operators; the client waits for no reply.
		static Table FlagAccount(Player p, string[] a) {
			p.Flag = int.Parse(a[1]);
			p.FlagReason = a[2];
			return null;
		}

		// The ninja wars run by the week: row 10 the domain, row 11 the PvP, each with the seconds until it closes
		// and until it opens again (the next week's, at once).
		static Table DomainRankStatus() {
			return Rows(87, 4, new[] { Cells(10, Players.Week(), WeekLeft(), WeekLeft()), Cells(11, Players.Week(), WeekLeft(), WeekLeft()) });
		}

		static long WeekLeft() {
			return (Players.Week() * 7 + 4) * 86400 - Players.Now();
		}

		// Queues the player for a war in its cost and speed mode, or matches it with the queued player of the same
		// mode whose best score is nearest; one war at a time. The reply is the war id, 0 while waiting.
		Table ApplyForPvp(Player p, int costMode, int speed, uint bestScore) {
			PvpMatch m = OpenMatch(p.Id);
			if (m == null) {
				p.PvpQueued = new PvpSide { Id = p.Id, CostMode = costMode, Speed = speed, BestScore = bestScore };
				Player co = Accounts().Where(q => q != p && q.PvpQueued != null && q.PvpQueued.CostMode == costMode && q.PvpQueued.Speed == speed)
					.OrderBy(q => Math.Abs((long)q.PvpQueued.BestScore - bestScore)).FirstOrDefault();
				if (co != null) {
					m = new PvpMatch { Id = mNextMatch++, Expire = Players.Now() + PvpRunTime, Sides = new[] { co.PvpQueued, p.PvpQueued } };
					mMatches.Add(m);
					co.PvpQueued = p.PvpQueued = null;
				}
			}
			return Row(10000, m == null ? 0 : m.Id);
		}

		PvpMatch OpenMatch(uint id) {
			return mMatches.Find(m => m.Sides.Any(s => s.Id == id && !s.Billed));
		}

		// Id, cost type, run time, score, distance, ninja, skin, result, title, title, cups, speed mode, nickname.
		string[] Side(PvpMatch m, int i) {
			PvpSide s = m.Sides[i];
			Player q = mPlayers.Get(s.Id);
			return Cells(s.Id, s.CostMode == 2 ? 2 : 1, s.Finish, s.Score, s.Distance, q.NinjaInUse, q.NinjaSkins[q.NinjaInUse],
				Won(m, i) ? 1 : 0, q.Title, q.Title, q.Cup, s.Speed, q.Nickname);
		}

		// The war the player has been matched into and not yet run: id, end, both sides, the player's coins and jade.
		Table ReadyPvpInfo(Player p) {
			PvpMatch m = OpenMatch(p.Id);
			if (m == null || m.Sides.First(s => s.Id == p.Id).Finish != 0) return Rows(100, 30, new string[0][]);
			return Rows(100, 30, new[] { Cells(m.Id, m.Expire).Concat(Side(m, 0)).Concat(Side(m, 1)).Concat(Cells(p.Coin, p.Jade)).ToArray() });
		}

		// The war's id, end and the server time with both sides; a war the player is not in gets the domain times.
		Table PvpWaitingInfo(Player p, ulong matchId) {
			PvpMatch m = OpenMatch(p.Id);
			if (m == null || m.Id != matchId) return NoWar(99);
			return Rows(99, 29, new[] { Cells(m.Id, m.Expire, Players.Now()).Concat(Side(m, 0)).Concat(Side(m, 1)).ToArray() });
		}

		static Table NoWar(int funcId) {
			return Row(funcId, -1, Players.Week(), WeekLeft(), WeekLeft());
		}

		// The run of a war counts once, at the time it is reported (FinishGame4 carries the war id).
		public void PvpRunFinished(uint playerId, ulong matchId, uint score, uint distance) {
			lock (mPlayers) {
				PvpMatch m = OpenMatch(playerId);
				PvpSide s = m == null || m.Id != matchId ? null : m.Sides.First(x => x.Id == playerId);
				if (s == null || s.Finish != 0) return;
				s.Finish = Players.Now();
				s.Score = score;
				s.Distance = distance;
			}
		}

		// A run counts when it was reported before the war's end; the higher score wins, and on equal scores the
		// earlier run.
		bool Won(PvpMatch m, int i) {
			PvpSide me = m.Sides[i], co = m.Sides[1 - i];
			uint mine = me.Finish != 0 && me.Finish <= m.Expire ? me.Score : 0, his = co.Finish != 0 && co.Finish <= m.Expire ? co.Score : 0;
			return mine > his || mine == his && mine > 0 && (co.Finish == 0 || co.Finish > m.Expire || me.Finish < co.Finish);
		}

		// Settles the player's side once both have run or the war has ended: the win, coins, jade, fish, the cups
		// won or lost (Elo on a 400 scale, 60 for a win, 40 for a loss) and the cups now; the day's war count rises.
		Table MakeBillOfPvp(Player p, ulong matchId) {
			PvpMatch m = OpenMatch(p.Id);
			if (m == null || m.Id != matchId) return NoWar(101);
			int i = m.Sides[0].Id == p.Id ? 0 : 1;
			if (Players.Now() < m.Expire && m.Sides.Any(s => s.Finish == 0)) return Fail(101, "war not over");
			Player co = mPlayers.Get(m.Sides[1 - i].Id);
			double expect = 1 / (1 + Math.Pow(10, ((double)co.Cup - p.Cup) / 400));
			bool won = Won(m, i);
			ulong change = won ? (ulong)Math.Floor(60 * (1 - expect)) : Math.Min(p.Cup, (ulong)Math.Floor(40 * expect));
			p.Cup = won ? p.Cup + change : p.Cup - change;
			p.PvpCount++;
			m.Sides[i].Billed = true;
			if (m.Sides.All(s => s.Billed)) mMatches.Remove(m);
			int fish;
			p.Items.TryGetValue(4, out fish);
			return Row(101, won ? 1 : 0, 0, p.Coin, 0, p.Jade, 0, fish, change, p.Cup, m.Id);
		}
	}
}
