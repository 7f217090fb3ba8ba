// Stand-in for the game server's player records (the real server is not rebuilt): one Player per account,
// kept in memory or, when a file is named, in that JSON file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Xml.Linq;

namespace GameServer
{
	public class Weapon {
		public ulong InstId;
		public int Role;
		public int WeaponId;
		public int Level;
		public int Exp;
	}

	public class Message {
		public int Type;
		public uint Sender;
		public string Begin = "", End = "", Content = "", GiftCode = "";
		public byte Looking;
		public uint MsgId, Kind, Total, Current;
	}

	public class Friend {
		public uint Id;
		public long NextGive, Borrowed;
		public byte AddMethod;
	}

	public partial class Player {
		public uint Id;
		public byte SnType;
		public string SnId = "", Device = "";
		public int Frozen;
		public string UnfreezeTime = "", FreezeReason = "";
		public string Nickname = "";
		public int NicknameSets, FriendAddSteps;
		public uint Fame;
		public byte Title, SpecialTitle;
		public uint BestScore, ThisWeekScore, LastWeekScore;
		public long ScoreWeek, RankRewardWeek;
		public int NinjaInUse, DragonInUse;
		public int[] NinjaLevels = new int[9];
		public int[] NinjaSkins = new int[9];
		public List<int[]> Skins = new List<int[]>();
		public int[] DragonLevels = new int[5];
		public long[] DragonFeedEnd = new long[5];
		public int[] DragonFeedNum = new int[5];
		public ulong Coin, Jade, Cup;
		public int Energy;
		public long EnergySince;
		public List<int> Passed = new List<int>(), NotPassed = new List<int>();
		public int[] TitleMissions = new int[4];
		public bool RejectEnergy, WeaponGuide, WeaponGuideDone;
		public int WeaponIndex, FanTuanIndex, DailyMission, MonthlyDays, MonthlyJades, LotteryCount;
		public bool[] FirstBuyDone = new bool[6];
		public long Day;
		public int BuyOpenItem, Hammers, Feathers, MeatMilk, WeaponHammers, PvpCount, FanTuanLeft;
		public bool CoinExchanged1, CoinExchanged2;
		public List<Weapon> Weapons = new List<Weapon>();
		public ulong NextWeaponInst = 1;
		public Dictionary<int, int> Items = new Dictionary<int, int>();
		public List<Friend> Friends = new List<Friend>();
		public List<Message> Messages = new List<Message>();
		public long LoginRewardDay;
		public int LoginRewardCount;
		public long Certain5StarAt;
		public int PurchasedJade, JadeBonusTaken;
		public Dictionary<int, long> Logs = new Dictionary<int, long>();
	}

	public class Players {
		public const int MaxEnergy = 5, EnergyPeriod = 300;
		static readonly JsonSerializerOptions Json = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
		readonly string mFile;
		List<Player> mAll = new List<Player>();

		public Players(string file) {
			mFile = file;
			if (!string.IsNullOrEmpty(file) && File.Exists(file))
				mAll = JsonSerializer.Deserialize<List<Player>>(File.ReadAllText(file), Json);
		}

		public void Save() {
			if (string.IsNullOrEmpty(mFile)) return;
			File.WriteAllText(mFile + ".tmp", JsonSerializer.Serialize(mAll, Json));
			File.Move(mFile + ".tmp", mFile, true);
		}

		public Player Get(uint id) {
			return mAll.Find(p => p.Id == id);
		}

		// The account of this sign-in; a sign-in not seen before gets a new account.
		public Player Login(byte snType, string snId, string device) {
			Player p = mAll.Find(q => q.SnType == snType && q.SnId == snId);
			if (p != null) return p;
			long now = Now();
			p = new Player { Id = mAll.Count == 0 ? 100001 : mAll.Max(q => q.Id) + 1, SnType = snType, SnId = snId, Device = device,
				Coin = 1000, Jade = 20, Energy = MaxEnergy, EnergySince = now, WeaponGuide = true };
			p.NinjaLevels[0] = 1;
			p.DragonLevels[0] = 1;
			p.NotPassed.Add(0);
			p.Weapons.Add(new Weapon { InstId = p.NextWeaponInst++, Role = 0, WeaponId = StartingWeapon(), Level = 1 });
			mAll.Add(p);
			return p;
		}

		// The lowest-star weapon of the shipped WeaponTable (lowest id among equals).
		static int StartingWeapon() {
			return XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Data", "WeaponTable.xml")).Root.Elements("Weapon")
				.OrderBy(w => (int)w.Attribute("Star")).ThenBy(w => (int)w.Attribute("WeaponID")).Select(w => (int)w.Attribute("WeaponID")).First();
		}

		public static long Now() {
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		public static long Today() {
			return Now() / 86400 * 86400;
		}

		// Weeks start on Monday (1970-01-01 was a Thursday).
		public static long Week() {
			return (Now() / 86400 + 3) / 7;
		}

		// Brings energy recovery, the daily counters and the weekly scores up to now.
		public static void Settle(Player p) {
			long now = Now();
			if (p.Energy < MaxEnergy) {
				long n = Math.Min(MaxEnergy - p.Energy, (now - p.EnergySince) / EnergyPeriod);
				p.Energy += (int)n;
				p.EnergySince = p.Energy < MaxEnergy ? p.EnergySince + n * EnergyPeriod : now;
			}
			if (p.Day != Today()) {
				p.Day = Today();
				p.BuyOpenItem = 0;
				p.Hammers = 30;
				p.Feathers = 5;
				p.MeatMilk = 4;
				p.WeaponHammers = 4;
				p.PvpCount = 0;
				p.FanTuanLeft = 30;
				for (int i = 0; i < p.DragonFeedNum.Length; i++) p.DragonFeedNum[i] = 1;
				p.CoinExchanged1 = p.CoinExchanged2 = false;
				p.DailyMission = (int)(p.Day / 86400 % 12);
			}
			if (p.ScoreWeek != Week()) {
				p.LastWeekScore = p.ScoreWeek == Week() - 1 ? p.ThisWeekScore : 0;
				p.ThisWeekScore = 0;
				p.ScoreWeek = Week();
			}
		}
	}
}
