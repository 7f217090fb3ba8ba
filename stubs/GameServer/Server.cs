// Stand-in for the game server (not rebuilt): serves the client's protocol (see src/ClientProvider/ClientAssistant.cs)
// on loopback TCP. Each request is one DataFormat table; each reply is built from the player's state in the columns
// the client's handler reads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DataFormat;

namespace GameServer
{
	public partial class Server
	{
		readonly TcpListener mListener;
		readonly Players mPlayers;
		readonly List<TcpClient> mClients = new List<TcpClient>();

		Server(int port, string stateFile) {
			mPlayers = new Players(stateFile);
			mListener = new TcpListener(IPAddress.Loopback, port);
		}

		public int Port {
			get { return ((IPEndPoint)mListener.LocalEndpoint).Port; }
		}

		// Listens on 127.0.0.1:port (0 picks a free port); the state file is GAME_SERVER_STATE if set.
		public static Server Start(int port) {
			Server s = new Server(port, Environment.GetEnvironmentVariable("GAME_SERVER_STATE"));
			s.mListener.Start();
			new Thread(s.Accept) { IsBackground = true }.Start();
			return s;
		}

		public void Stop() {
			mListener.Stop();
			lock (mClients) foreach (TcpClient c in mClients) c.Close();
		}

		void Accept() {
			while (true) {
				TcpClient c;
				try {
					c = mListener.AcceptTcpClient();
				} catch (Exception) {
					return;
				}
				lock (mClients) mClients.Add(c);
				new Thread(() => Serve(c)) { IsBackground = true }.Start();
			}
		}

		void Serve(TcpClient c) {
			try {
				Stream stream = c.GetStream();
				byte[] head = new byte[3];
				while (ReadFull(stream, head)) {
					byte[] body = new byte[(head[0] << 16) | (head[1] << 8) | head[2]];
					if (!ReadFull(stream, body)) break;
					Table req = Table.CreateTable(body);
					if (req == null) continue;
					Table rep;
					lock (mPlayers) {
						try {
							rep = Handle(req.FuncId, req.RecordCount > 0 ? req.Value[0] : new string[0]);
						} catch (Exception ex) {
							rep = Fail(req.FuncId, ex.Message);
						}
						mPlayers.Save();
					}
					if (rep != null) {
						byte[] bytes = rep.Pack();
						stream.Write(bytes, 0, bytes.Length);
					}
				}
			} catch (Exception) {
			}
			lock (mClients) mClients.Remove(c);
			c.Close();
		}

		static bool ReadFull(Stream stream, byte[] buf) {
			for (int n = 0, r; n < buf.Length; n += r)
				if ((r = stream.Read(buf, n, buf.Length - n)) <= 0) return false;
			return true;
		}

		// One reply per request the client waits for; the log calls and unknown requests get none.
		Table Handle(int funcId, string[] a) {
			switch (funcId) {
				case 80: return GetServerInfo();
				case 1: return PlayerLogin(a);
				case 2: return InitSystem(Find(a));
				case 3: return GetFriendInfo(Find(a));
				case 9: return ReadMessage(Find(a), uint.Parse(a[1]));
				case 24: return GetCompetitionStatus();
				case 25: return GetCurrentOnlineNoticeInfo();
				case 29: return ReadCompetitionReward(Find(a));
				case 43: return GetLoginRecord(Find(a));
				case 74: return ReadSystemActivity(Find(a));
				case 76: return GetDragonFeedInfo(Find(a));
				case 91: return GetNinjaSkinInfo(Find(a));
				case 104: return GetGameItemList(Find(a));
				case 105: return GetWeaponList(Find(a));
				case 118: return GetBuyJadeBonus(Find(a));
				case 120: return GetGoodLuckStatus(Find(a));
				case 34: case 35: case 36: case 37: return Log(funcId, a);
				default:
					Table rep;
					if (HandleRun(funcId, a, out rep) || HandleShop(funcId, a, out rep) || HandleCollection(funcId, a, out rep)
						|| HandleSocial(funcId, a, out rep) || HandleAccount(funcId, a, out rep)) return rep;
					Console.Error.WriteLine("[GameServer] no handler for FuncId " + funcId);
					return null;
			}
		}

		Player Find(string[] a) {
			Player p = mPlayers.Get(uint.Parse(a[0]));
			if (p == null) throw new InvalidOperationException("no player " + a[0]);
			Players.Settle(p);
			return p;
		}

		static string[] Cells(params object[] cells) {
			return Array.ConvertAll(cells, c => Convert.ToString(c, CultureInfo.InvariantCulture));
		}

		static Table Rows(int funcId, int fields, IEnumerable<string[]> rows) {
			Table t = new Table().QuickSet(DataSignal.Normal, funcId);
			t.InitTable(fields, false);
			foreach (string[] r in rows) t.AddRecord(r);
			return t;
		}

		static Table Row(int funcId, params object[] cells) {
			return Rows(funcId, cells.Length, new[] { Cells(cells) });
		}

		static Table Fail(int funcId, string why) {
			Table t = new Table().QuickSet(DataSignal.BadRequest, funcId);
			t.InitTable(1, false);
			t.AddRecord(new[] { why });
			return t;
		}

		static string Time(DateTime t) {
			return t.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		}

		static string Time(long unix) {
			return Time(DateTimeOffset.FromUnixTimeSeconds(unix).LocalDateTime);
		}

		// Mode 1 = maintenance, the text of GAME_SERVER_MAINTENANCE; else mode 2 = the server list at GAME_SERVER_LIST_URL
		// (lines "tag name ip port payIp payPort"); else mode 3 = version check; the version is the current client
		// release, GAME_CLIENT_VERSION (default 1.0.0), which the client's build must carry (CSLoading
		// FirstVer.SecondVer.ThirdVer) so that no update is forced.
		static Table GetServerInfo() {
			string maintenance = Environment.GetEnvironmentVariable("GAME_SERVER_MAINTENANCE"), list = Environment.GetEnvironmentVariable("GAME_SERVER_LIST_URL");
			if (!string.IsNullOrEmpty(maintenance)) return Row(80, 1, maintenance);
			if (!string.IsNullOrEmpty(list)) return Row(80, 2, list);
			string[] v = (Environment.GetEnvironmentVariable("GAME_CLIENT_VERSION") ?? "1.0.0").Split('.');
			return Row(80, 3, v[0], v[1], v[2], string.Empty, 1);
		}

		Table PlayerLogin(string[] a) {
			if (string.IsNullOrEmpty(a[1])) return Fail(1, "no account id");
			Player p = mPlayers.Login(byte.Parse(a[0]), a[1], a[2]);
			return Row(1, p.Id, p.Frozen, p.UnfreezeTime, p.FreezeReason);
		}

		static Table InitSystem(Player p) {
			long now = Players.Now();
			object[] c = new object[102];
			c[0] = Time(DateTime.Now);
			c[1] = p.Nickname;
			c[2] = p.FriendAddSteps;
			c[3] = p.Fame;
			c[4] = p.BestScore;
			c[5] = p.LastWeekScore;
			c[6] = p.ThisWeekScore;
			c[7] = p.NinjaInUse;
			c[8] = p.DragonInUse;
			for (int i = 0; i < 9; i++) {
				c[9 + i] = p.NinjaLevels[i];
				Weapon w = p.Weapons.Find(x => x.Role == i);
				c[19 + i] = w == null ? 0 : w.InstId;
				c[29 + i] = p.NinjaSkins[i];
			}
			for (int i = 0; i < 5; i++) {
				c[39 + i] = p.DragonLevels[i];
				c[75 + 2 * i] = p.DragonFeedEnd[i] != 0 ? 1 : 0;
				c[76 + 2 * i] = Math.Max(0, p.DragonFeedEnd[i] - now);
			}
			c[45] = p.Coin;
			c[46] = p.Jade;
			c[47] = p.Energy;
			c[48] = p.Energy < Players.MaxEnergy ? now - p.EnergySince : 0;
			c[49] = string.Join(",", p.Passed);
			c[50] = string.Join(",", p.NotPassed);
			c[54] = p.RejectEnergy ? 1 : 0;
			c[56] = p.Title;
			for (int i = 0; i < 4; i++) c[57 + i] = p.TitleMissions[i];
			c[61] = p.BuyOpenItem;
			c[62] = p.WeaponIndex;
			c[63] = p.FanTuanIndex;
			c[64] = p.DailyMission;
			c[65] = p.Hammers;
			c[66] = p.CoinExchanged1 ? 1 : 0;
			c[67] = p.CoinExchanged2 ? 1 : 0;
			c[68] = p.MonthlyDays;
			c[69] = p.MonthlyJades;
			c[70] = p.Feathers;
			c[71] = p.NicknameSets;
			c[85] = p.FanTuanLeft;
			c[86] = p.SpecialTitle;
			c[89] = p.MeatMilk;
			c[90] = p.WeaponHammers;
			c[91] = p.WeaponGuide ? 1 : 0;
			c[92] = p.WeaponGuideDone ? 1 : 0;
			for (int i = 0; i < 6; i++) c[93 + i] = p.FirstBuyDone[i] ? 1 : 0;
			c[99] = p.PvpCount;
			c[100] = p.LotteryCount;
			c[101] = p.Cup;
			for (int i = 0; i < c.Length; i++) if (c[i] == null) c[i] = 0;
			return Row(2, c);
		}

		Table GetFriendInfo(Player p) {
			List<string[]> rows = new List<string[]>();
			foreach (Friend f in p.Friends) {
				Player q = mPlayers.Get(f.Id);
				if (q == null) continue;
				Players.Settle(q);
				Weapon w = q.Weapons.Find(x => x.Role == q.NinjaInUse);
				rows.Add(Cells(q.Id, Time(f.NextGive), q.Nickname, q.Fame, q.LastWeekScore, q.ThisWeekScore, q.NinjaInUse,
					q.NinjaLevels[q.NinjaInUse], w == null ? 0 : w.WeaponId, w == null ? 0 : w.Level, q.DragonInUse,
					q.DragonLevels[q.DragonInUse], Time(f.Borrowed), q.SnType, q.SnId, q.RejectEnergy ? 1 : 0, 0, q.Title,
					f.AddMethod, 0, q.SpecialTitle, q.NinjaSkins[q.NinjaInUse]));
			}
			return Rows(3, 22, rows);
		}

		// Mode 0 reads every message, mode 4 only the notices (broadcasts and events) that MessageSystem.ClearAsWish drops.
		static Table ReadMessage(Player p, uint mode) {
			return Rows(9, 11, p.Messages.Where(m => mode == 0 || mode == 4 && m.Type >= (int)MsgType.SystemBroadcast && m.Type <= (int)MsgType.ActivityNotPopUp).Select(m => Cells(m.Type, m.Sender, m.Begin,
				m.End, m.Content, m.GiftCode, m.Looking, m.MsgId, m.Kind, m.Total, m.Current)));
		}

		// Week number, seconds into the week, seconds until the weekly ranking bonus.
		static Table GetCompetitionStatus() {
			long start = (Players.Week() * 7 - 3) * 86400;
			return Row(24, Players.Week(), Players.Now() - start, start + 7 * 86400 - Players.Now());
		}

		// Last week's place among the player and friends, while the player ranked in the top 10 and has not taken
		// that week's reward; no row otherwise.
		Table ReadCompetitionReward(Player p) {
			int rank = 1 + p.Friends.Count(f => mPlayers.Get(f.Id) != null && mPlayers.Get(f.Id).LastWeekScore > p.LastWeekScore);
			bool due = p.LastWeekScore > 0 && p.RankRewardWeek < Players.Week() && rank <= 10;
			return Rows(29, 1, due ? new[] { Cells(rank) } : new string[0][]);
		}

		// The day the daily reward was last counted, rewards counted in a row, server reward days (0: the client's own
		// seven), today, then seven (type, amount) pairs for the server reward days.
		static Table GetLoginRecord(Player p) {
			object[] c = new object[18];
			c[0] = p.LoginRewardDay;
			c[1] = p.LoginRewardCount;
			c[2] = 0;
			c[3] = Players.Today();
			for (int i = 4; i < c.Length; i++) c[i] = 0;
			return Row(43, c);
		}

		// The notices of the setting GAME_SERVER_NOTICES, the addresses the web view opens joined by ';', each numbered
		// from 1: the client reads the notice URL/id from columns 0/3.
		static Table GetCurrentOnlineNoticeInfo() {
			return Rows(25, 4, (Environment.GetEnvironmentVariable("GAME_SERVER_NOTICES") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries)
				.Select((url, i) => Cells(url, "", "", i + 1)));
		}

		static Table ReadSystemActivity(Player p) {
			return ReadEvents(p);
		}

		static Table GetNinjaSkinInfo(Player p) {
			return Rows(91, 2, p.Skins.Select(s => Cells(s[0], s[1])));
		}

		static Table GetGameItemList(Player p) {
			return Rows(104, 2, p.Items.Select(i => Cells(i.Key, i.Value)));
		}

		// Instance id, ninja holding it (255: none), weapon id, level, exp.
		static Table GetWeaponList(Player p) {
			return Rows(105, 5, p.Weapons.Select(w => Cells(w.InstId, w.Role < 0 ? 255 : w.Role, w.WeaponId, w.Level, w.Exp)));
		}

		// Jade bought so far, reward tiers taken.
		static Table GetBuyJadeBonus(Player p) {
			return Row(118, p.PurchasedJade, p.JadeBonusTaken);
		}

		// Seconds until the lottery's certain five-star weapon.
		static Table GetGoodLuckStatus(Player p) {
			return Row(120, Math.Max(0, p.Certain5StarAt - Players.Now()));
		}

		// The log calls get no reply; the time of each is kept.
		Table Log(int funcId, string[] a) {
			Player p = mPlayers.Get(uint.Parse(a[0]));
			if (p != null) p.Logs[funcId] = Players.Now();
			return null;
		}

		static Table GetDragonFeedInfo(Player p) {
			object[] c = new object[15];
			for (int i = 0; i < 5; i++) {
				c[3 * i] = p.DragonFeedEnd[i] != 0 ? 1 : 0;
				c[3 * i + 1] = Math.Max(0, p.DragonFeedEnd[i] - Players.Now());
				c[3 * i + 2] = p.DragonFeedNum[i];
			}
			return Row(76, c);
		}
	}
}
