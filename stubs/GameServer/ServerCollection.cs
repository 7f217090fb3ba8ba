// Stand-in for the game server (not rebuilt): the requests of weapons, lotteries, exchange, ninjas, dragons.
// Prices and rules are the shipped tables in Data and the ones the client checks before it asks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataFormat;
using MobileClient;

namespace GameServer
{
	public partial class Player {
		public long ExchangeDay;
		public List<int[]> Exchange = new List<int[]>();
	}

	public partial class Server
	{
		static readonly TableManager Tables = new TableManager(Path.Combine(AppContext.BaseDirectory, "Data"));
		static readonly Random Rng = new Random();
		const int WeaponBag = 99, Fish = (int)TreasureName.Fish, KeySilver = (int)TreasureName.Key_Silver, KeyGold = (int)TreasureName.Key_Gold,
			Feather = (int)TreasureName.Feather, Meat = (int)TreasureName.Meat, Milk = (int)TreasureName.Milk, FishDraw = 30, FishDraw10 = 298;
		static readonly int[] FeedRewardItems = { 101, 102, 105, 104, 103, 0, 201 };
		// The new players' weapon guide: its weapon, and what its reward (coins, iron hammers) and its finish (jade,
		// iron hammers, silver keys) pay.
		const int SnowSword = 505, IronHammer = (int)TreasureName.Hammer_Iron, GuideCoins = 2000, GuideHammers = 5, FinishJade = 50, FinishHammers = 5, FinishKeys = 1;
		// By dragon position: what pays the unlock (0 nothing, 1 jade, else the item: 106 feathers, 4 fish) and how much.
		static readonly int[] DragonUnlock = { 0, 0, 1, 300, 1, 680, Feather, 100, Fish, 2998 };

		// Per ninja (NinjaName order), as the client's NinjaProperty: unlock currency (0 free, 1 coin, 2 jade) and price,
		// max level with one and with two skins, levels with a jade price, then the coin price of level 1 and (step, count)
		// runs after it. Jade is charged from level 60: 10 for each ten levels, at most 50.
		static readonly int[][] Ninjas = {
			new[] { 0, 0, 60, 100, 40, 50, 50, 9, 100, 20, 150, 10, 200, 10, 250, 10, 300, 25, 400, 14 },
			new[] { 1, 8000, 60, 100, 20, 50, 50, 9, 100, 20, 150, 10, 200, 10, 250, 9 },
			new[] { 1, 20000, 80, 80, 20, 160, 80, 9, 120, 16, 160, 10, 200, 8, 240, 15, 300, 20 },
			new[] { 2, 400, 100, 120, 60, 200, 100, 8, 150, 18, 200, 9, 250, 6, 240, 15, 280, 10, 320, 15, 360, 37 },
			new[] { 1, 68000, 100, 100, 40, 200, 100, 8, 150, 18, 200, 9, 250, 6, 240, 15, 280, 10, 320, 15, 360, 17 },
			new[] { 2, 900, 110, 110, 50, 200, 100, 8, 150, 18, 200, 9, 250, 6, 240, 15, 280, 10, 320, 15, 360, 27 },
			new[] { 1, 300000, 120, 130, 70, 240, 120, 9, 160, 18, 200, 14, 240, 15, 280, 10, 320, 15, 360, 15, 400, 11, 500, 21 },
			new[] { 1, 880000, 110, 110, 50, 200, 100, 8, 150, 18, 200, 9, 250, 6, 240, 15, 280, 10, 320, 15, 360, 27 },
			new[] { 1, 40000, 60, 120, 60, 160, 80, 9, 120, 16, 160, 10, 200, 8, 240, 15, 300, 23, 330, 37 },
		};

		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleCollection(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				case 106: rep = StrengthenWeapon(Find(a), a); return true;
				case 107: rep = EvolveWeapon(Find(a), a); return true;
				case 108: rep = SelectWeapon(Find(a), int.Parse(a[1]), ulong.Parse(a[3])); return true;
				case 112: rep = GoodLuckWithCoin(Find(a)); return true;
				case 113: rep = GoodLuckWithJade(Find(a)); return true;
				case 114: rep = GoodLuckMultiplyTenWithJade(Find(a)); return true;
				case 110: rep = GoodLuckWithFish(Find(a), 1); return true;
				case 111: rep = GoodLuckWithFish(Find(a), 10); return true;
				case 602: rep = Row(602, OfferCells(Find(a))); return true;
				case 603: rep = ExchangeItemByFish(Find(a), int.Parse(a[1]), int.Parse(a[2])); return true;
				case 117: rep = BuyFish(Find(a), byte.Parse(a[1])); return true;
				case 17: rep = SelectNinja(Find(a), int.Parse(a[1])); return true;
				case 89: rep = UnlockNinja(Find(a), int.Parse(a[1])); return true;
				case 63: rep = OperateNinja(Find(a), int.Parse(a[1])); return true;
				case 20: rep = UnlockDragon(Find(a), int.Parse(a[1])); return true;
				case 19: rep = SelectDragon(Find(a), int.Parse(a[1])); return true;
				case 96: rep = OperateDragon(Find(a), int.Parse(a[1])); return true;
				case 77: rep = FeedDragon(Find(a), int.Parse(a[1])); return true;
				case 78: rep = GetDragonFeedReward(Find(a), int.Parse(a[1])); return true;
				case 97: rep = TakeUpgradeBenifit(Find(a), int.Parse(a[1])); return true;
				// InitBetaUser: no reply.
				case 124: rep = null; return true;
				default: rep = null; return false;
			}
		}

		static List<R> All<K, R>(XmlTable<K, R> t) where R : class, new() {
			return Enumerable.Range(0, (int)t.GetRecordsCount()).Select(i => t.GetRecordByIndex((uint)i)).ToList();
		}

		static MobileClient.Weapon WeaponCfg(int id) {
			return Tables.GetTable<WeaponTable>().GetRecordByKey((uint)id);
		}

		static WeaponExp ExpOf(int level) {
			return Tables.GetTable<WeaponExpTable>().GetRecordByKey((byte)level);
		}

		static int Count(Player p, int item) {
			return p.Items.GetValueOrDefault(item);
		}

		static bool Spend(Player p, int item, int n) {
			if (Count(p, item) < n) return false;
			p.Items[item] -= n;
			return true;
		}

		static Weapon NewWeapon(Player p, int id) {
			Weapon w = new Weapon { InstId = p.NextWeaponInst++, Role = -1, WeaponId = id, Level = 1 };
			p.Weapons.Add(w);
			return w;
		}

		// An id drawn with the given chances.
		static int Draw(IEnumerable<(uint Id, double Chance)> box) {
			var l = box.ToList();
			double r = Rng.NextDouble() * l.Sum(x => x.Chance);
			foreach (var x in l) if ((r -= x.Chance) < 0) return (int)x.Id;
			return (int)l[l.Count - 1].Id;
		}

		// Materials: kind 2 an item by id, 1 a free weapon by instance; 100 coins each. The exp and the levels it buys are
		// the client's BanWeaponUpgrade preview: an item gives its Exp (x1.5 for the weapon's property), a weapon its level's
		// ExpSUM + InitialExp + exp (x0.9 for the same property, else x0.6); reaching the max level drops the rest.
		static Table StrengthenWeapon(Player p, string[] a) {
			Weapon w = p.Weapons.Find(x => x.InstId == ulong.Parse(a[1]));
			MobileClient.Weapon cfg = w == null ? null : WeaponCfg(w.WeaponId);
			if (cfg == null || w.Level >= cfg.MaxLevel) return Row(106, -1);
			Dictionary<int, int> items = new Dictionary<int, int>();
			List<Weapon> eaten = new List<Weapon>();
			float exp = 0;
			for (int i = 2; i + 1 < a.Length; i += 2) {
				ulong id = ulong.Parse(a[i + 1]);
				if (a[i] == "2") {
					StrengthenMaterial m = Tables.GetTable<StrengthenMaterialTable>().GetRecordByKey((uint)id);
					if (m == null) return Row(106, -1);
					items[(int)id] = items.GetValueOrDefault((int)id) + 1;
					exp += MathF.Floor(m.Exp * (m.Property == cfg.Property ? 1.5f : 1f));
				} else if (a[i] == "1") {
					Weapon e = p.Weapons.Find(x => x.InstId == id);
					MobileClient.Weapon ec = e == null ? null : WeaponCfg(e.WeaponId);
					if (ec == null || e == w || e.Role >= 0 || eaten.Contains(e)) return Row(106, -1);
					eaten.Add(e);
					exp += MathF.Floor((ExpOf(e.Level).ExpSUM + ec.InitialExp + e.Exp) * (ec.Property == cfg.Property ? 0.9f : 0.6f));
				}
			}
			int n = eaten.Count + items.Values.Sum();
			if (n == 0 || items.Any(i => Count(p, i.Key) < i.Value) || p.Coin < (ulong)(n * 100)) return Row(106, -1);
			int level = w.Level, left = (int)exp + w.Exp, need = ExpOf(level).Exp;
			while (left >= need) {
				if (++level >= cfg.MaxLevel) {
					left = 0;
					break;
				}
				left -= need;
				need = ExpOf(level).Exp;
			}
			p.Coin -= (ulong)(n * 100);
			foreach (var i in items) p.Items[i.Key] -= i.Value;
			p.Weapons.RemoveAll(eaten.Contains);
			w.Level = level;
			w.Exp = left;
			return Row(106, 0, p.Coin, w.InstId, w.WeaponId, w.Level, w.Exp);
		}

		// A weapon at its max level with a target becomes the target: it takes AdvancedUse_WeaponCount free copies of
		// AdvancedUse_WeaponID and AdvancedUse_renbi coins; level and exp stay.
		static Table EvolveWeapon(Player p, string[] a) {
			Weapon w = p.Weapons.Find(x => x.InstId == ulong.Parse(a[1]));
			MobileClient.Weapon cfg = w == null ? null : WeaponCfg(w.WeaponId);
			if (cfg == null || cfg.TargetWeaponID == 0 || w.Level < cfg.MaxLevel || p.Coin < cfg.AdvancedUse_renbi) return Row(107, -1);
			List<Weapon> used = new List<Weapon>();
			foreach (string s in a.Skip(2).Take(3)) {
				if (s == "0") continue;
				Weapon e = p.Weapons.Find(x => x.InstId == ulong.Parse(s));
				if (e == null || e == w || e.Role >= 0 || e.WeaponId != cfg.AdvancedUse_WeaponID || used.Contains(e)) return Row(107, -1);
				used.Add(e);
			}
			if (used.Count != cfg.AdvancedUse_WeaponCount) return Row(107, -1);
			p.Coin -= cfg.AdvancedUse_renbi;
			p.Weapons.RemoveAll(used.Contains);
			w.WeaponId = (int)cfg.TargetWeaponID;
			return Row(107, 0, w.InstId, w.WeaponId, 1, cfg.AdvancedUse_renbi, p.Coin, p.Jade, a[2], a[3], a[4]);
		}

		// The ninja takes the weapon; the weapon it held goes to the weapon's former ninja, or back to the bag.
		static Table SelectWeapon(Player p, int ninja, ulong inst) {
			Weapon w = p.Weapons.Find(x => x.InstId == inst);
			if (w == null || ninja < 0 || ninja >= 9 || WeaponCfg(w.WeaponId) == null) return Row(108, -1);
			Weapon old = p.Weapons.Find(x => x.Role == ninja && x != w);
			if (old != null) old.Role = w.Role;
			w.Role = ninja;
			return Row(108, 0, w.InstId, ninja, w.WeaponId, w.Level, w.Exp, old == null ? 0 : old.InstId, old == null || old.Role < 0 ? 255 : old.Role,
				old == null ? 0 : old.WeaponId, old == null ? 0 : old.Level, old == null ? 0 : old.Exp);
		}

		static uint LotteryCost(int type, int times) {
			return Tables.GetTable<WeaponLotteryCostTable>().GetRecordByKey(type, times).Cost;
		}

		// Silver chest: a silver key if held, else the coin price of the player's next coin draw (WeaponLotteryCostTable type 1,
		// by the draws made, as the client counts them: one more, at most 4).
		static Table GoodLuckWithCoin(Player p) {
			if (p.Weapons.Count >= WeaponBag) return Row(112, -1);
			if (!Spend(p, KeySilver, 1)) {
				uint cost = LotteryCost(1, Math.Clamp(p.LotteryCount + 1, 1, 4));
				if (p.Coin < cost) return Row(112, -1);
				p.Coin -= cost;
				p.LotteryCount++;
			}
			Weapon w = NewWeapon(p, Draw(All(Tables.GetTable<WeaponLotteryBox_RenBiTable>()).Select(b => (b.WeaponID, (double)b.Probability))));
			return Row(112, 0, p.Coin, Count(p, KeySilver), w.WeaponId, w.Level, w.InstId);
		}

		static int DrawGouYu() {
			return Draw(All(Tables.GetTable<WeaponLotteryBox_GouYuTable>()).Select(b => (b.WeaponID, (double)b.Probability)));
		}

		// Epic chest: a gold key if held, else the jade price (type 2).
		static Table GoodLuckWithJade(Player p) {
			uint cost = LotteryCost(2, 1);
			if (p.Weapons.Count >= WeaponBag || Count(p, KeyGold) == 0 && p.Jade < cost) return Row(113, -1);
			if (!Spend(p, KeyGold, 1)) p.Jade -= cost;
			Weapon w = NewWeapon(p, DrawGouYu());
			return Row(113, 0, p.Jade, Count(p, KeyGold), 0, 0, w.WeaponId, w.Level, w.InstId);
		}

		// Ten epic chests for the jade price of type 3: nine from the box, the tenth a weapon of a star drawn from
		// WeaponTenthProbabilityTable.
		static Table GoodLuckMultiplyTenWithJade(Player p) {
			uint cost = LotteryCost(3, 1);
			if (p.Weapons.Count > WeaponBag - 10 || p.Jade < cost) return Row(114, -1);
			p.Jade -= cost;
			int star = Draw(All(Tables.GetTable<WeaponTenthProbabilityTable>()).Select(t => ((uint)t.Star, (double)t.Probability)));
			List<MobileClient.Weapon> ofStar = All(Tables.GetTable<WeaponTable>()).Where(x => x.Star == star).ToList();
			List<object> c = new List<object> { 0, p.Jade, Count(p, KeyGold), 0 };
			for (int i = 0; i < 10; i++) {
				Weapon w = NewWeapon(p, i < 9 ? DrawGouYu() : (int)ofStar[Rng.Next(ofStar.Count)].WeaponID);
				c.AddRange(new object[] { w.WeaponId, w.Level, w.InstId });
			}
			return Row(114, c.ToArray());
		}

		static List<FishConversion> FishOffers() {
			FishConversionTable t = Tables.GetTable<FishConversionTable>();
			return Enumerable.Range(0, (int)t.GetRecordsCount()).Select(i => t.GetRecordByIndex((uint)i)).ToList();
		}

		// One of the item, its count, the new weapon's instance and the item's new total.
		static object[] Give(Player p, int id) {
			if (WeaponCfg(id) != null) return new object[] { id, 1, NewWeapon(p, id).InstId, 1 };
			p.Items[id] = Count(p, id) + 1;
			return new object[] { id, 1, 0, p.Items[id] };
		}

		// A fish draw gives one of the exchangeable items (FishConversionTable), each with a chance in inverse proportion
		// to its fish price; the prices are the client's (30, ten for 298).
		static Table GoodLuckWithFish(Player p, int draws) {
			int funcId = draws == 1 ? 110 : 111, cost = draws == 1 ? FishDraw : FishDraw10;
			if (p.Weapons.Count >= WeaponBag || !Spend(p, Fish, cost)) return Row(funcId, -1, Count(p, Fish));
			List<object> c = new List<object> { 0, Count(p, Fish) };
			for (int i = 0; i < draws; i++) c.AddRange(Give(p, Draw(FishOffers().Select(f => (f.ID, 1.0 / f.NeedFish)))));
			return Row(funcId, c.ToArray());
		}

		// Seven offers a day from FishConversionTable, each to be taken LimitNum times; one with AllowDuplicate 0 is offered
		// once; weapons come last (the client checks bag room for the last two).
		static List<int[]> Offers(Player p) {
			if (p.ExchangeDay != Players.Today() || p.Exchange.Count != 7) {
				List<FishConversion> all = FishOffers();
				p.Exchange = new List<int[]>();
				while (p.Exchange.Count < 7) {
					List<FishConversion> pool = all.Where(f => f.AllowDuplicate != 0 || !p.Exchange.Any(o => o[0] == f.ID)).ToList();
					if (pool.Count == 0) break;
					FishConversion f = pool[Rng.Next(pool.Count)];
					p.Exchange.Add(new[] { (int)f.ID, f.LimitNum });
				}
				p.Exchange = p.Exchange.OrderBy(o => WeaponCfg(o[0]) != null).ToList();
				p.ExchangeDay = Players.Today();
			}
			return p.Exchange;
		}

		// Id, fish price and exchanges left of the seven offers.
		static object[] OfferCells(Player p) {
			return Offers(p).SelectMany(o => new object[] { o[0], Tables.GetTable<FishConversionTable>().GetRecordByKey((uint)o[0]).NeedFish, o[1] }).ToArray();
		}

		static Table ExchangeItemByFish(Player p, int slot, int id) {
			List<int[]> offers = Offers(p);
			if (slot < 0 || slot >= offers.Count || offers[slot][0] != id || offers[slot][1] <= 0 || WeaponCfg(id) != null && p.Weapons.Count >= WeaponBag
				|| !Spend(p, Fish, (int)Tables.GetTable<FishConversionTable>().GetRecordByKey((uint)id).NeedFish)) return Row(603, -1);
			offers[slot][1]--;
			object[] got = Give(p, id);
			return Row(603, new object[] { 0, Count(p, Fish), id, got[2] }.Concat(OfferCells(p)).ToArray());
		}

		// A fish package (FishPackageTable) for its jade.
		static Table BuyFish(Player p, byte id) {
			FishPackage pack = Tables.GetTable<FishPackageTable>().GetRecordByKey(id);
			if (pack == null || p.Jade < pack.Use_gouyu) return Row(117, -1);
			p.Jade -= pack.Use_gouyu;
			p.Items[Fish] = Count(p, Fish) + (int)pack.Get_Fish;
			return Row(117, 0, p.Jade, Count(p, Fish), pack.Get_Fish);
		}

		static bool NinjaOk(int ninja) {
			return ninja >= 0 && ninja < Ninjas.Length;
		}

		static Table SelectNinja(Player p, int ninja) {
			if (!NinjaOk(ninja) || p.NinjaLevels[ninja] <= 0) return Fail(17, "locked");
			p.NinjaInUse = ninja;
			return Row(17, 0, ninja);
		}

		static Table UnlockNinja(Player p, int ninja) {
			if (!NinjaOk(ninja) || p.NinjaLevels[ninja] > 0) return Fail(89, "not locked");
			int[] n = Ninjas[ninja];
			if (n[0] == 1 && p.Coin < (ulong)n[1] || n[0] == 2 && p.Jade < (ulong)n[1]) return Fail(89, "no money");
			if (n[0] == 1) p.Coin -= (ulong)n[1];
			if (n[0] == 2) p.Jade -= (ulong)n[1];
			p.NinjaLevels[ninja] = 1;
			return Row(89, 0, ninja, p.Coin, p.Jade);
		}

		// One level up for the client's price of the current level; the max level rises with a second skin.
		static Table OperateNinja(Player p, int ninja) {
			if (!NinjaOk(ninja) || p.NinjaLevels[ninja] <= 0) return Fail(63, "locked");
			int[] n = Ninjas[ninja];
			int level = p.NinjaLevels[ninja], skins = Math.Min(2, p.Skins.Where(s => s[0] == ninja && s[1] > 0).Select(s => s[1]).Distinct().Count() + 1);
			if (level >= n[1 + skins]) return Fail(63, "max level");
			int coin = n[5];
			for (int i = 6, steps = level - 1; i < n.Length && steps > 0; i += 2) {
				int k = Math.Min(steps, n[i + 1]);
				coin += k * n[i];
				steps -= k;
			}
			int jade = level < 60 ? 0 : Math.Min(50, 10 * (Math.Min(level - 60, n[4] - 1) / 10 + 1));
			if (p.Coin < (ulong)coin || p.Jade < (ulong)jade) return Fail(63, "no money");
			p.Coin -= (ulong)coin;
			p.Jade -= (ulong)jade;
			p.NinjaLevels[ninja]++;
			return Row(63, 0, ninja, p.NinjaLevels[ninja], p.Coin, p.Jade);
		}

		static bool DragonOk(int d) {
			return d >= 0 && d < 5;
		}

		// Dragon by 0-based position: free, jade 300 and 680, 100 phoenix feathers, 2998 fish (the client's DragonProperty).
		static Table UnlockDragon(Player p, int d) {
			if (!DragonOk(d) || p.DragonLevels[d] > 0) return Row(20, -1);
			int kind = DragonUnlock[2 * d], cost = DragonUnlock[2 * d + 1];
			if (kind == 1) {
				if (p.Jade < (ulong)cost) return Row(20, -1);
				p.Jade -= (ulong)cost;
			} else if (kind != 0 && !Spend(p, kind, cost)) return Row(20, -1);
			p.DragonLevels[d] = 1;
			return kind == 1 ? Row(20, 0, d, 1, p.Jade, p.Coin) : Row(20, 0, d, 1, Count(p, kind));
		}

		static Table SelectDragon(Player p, int d) {
			if (!DragonOk(d) || p.DragonLevels[d] <= 0) return Row(19, -1);
			int code = p.DragonInUse == d ? -2 : 0;
			p.DragonInUse = d;
			return Row(19, new object[] { code, d, 0 }.Concat(p.DragonLevels.Cast<object>()).ToArray());
		}

		// One level (at most 10) for the meat and milk, or the phoenix's feathers, that DragonUsedTable names for the current level.
		static Table OperateDragon(Player p, int d) {
			DragonUsed use = DragonOk(d) ? Tables.GetTable<DragonUsedTable>().GetRecordByKey((byte)p.DragonLevels[d]) : null;
			if (use == null || p.DragonLevels[d] <= 0 || p.DragonLevels[d] >= 10) return Row(96, -1);
			int[] meat = { use.Gigot_1, use.Gigot_2, use.Gigot_3, 0, use.Gigot_5 }, milk = { use.Milk_1, use.Milk_2, use.Milk_3, 0, use.Milk_5 };
			if (d == 3 ? !Spend(p, Feather, use.Feather_4) : Count(p, Meat) < meat[d] || Count(p, Milk) < milk[d]) return Row(96, -1);
			p.DragonLevels[d]++;
			if (d == 3) return Row(96, 0, d, p.DragonLevels[d], Feather, Count(p, Feather), "", "");
			Spend(p, Meat, meat[d]);
			Spend(p, Milk, milk[d]);
			return Row(96, 0, d, p.DragonLevels[d], Meat, Count(p, Meat), Milk, Count(p, Milk));
		}

		static object[] FeedState(Player p, int d) {
			return new object[] { p.DragonFeedEnd[d] != 0 ? 1 : 0, Math.Max(0, p.DragonFeedEnd[d] - Players.Now()) };
		}

		// A feed takes 2 energy and lasts until the next 16:00 UTC; the dragon's daily feed is counted when its reward is taken.
		static Table FeedDragon(Player p, int d) {
			if (!DragonOk(d) || p.DragonLevels[d] <= 0 || p.DragonFeedNum[d] <= 0) return Row(77, -1);
			int code = p.DragonFeedEnd[d] != 0 ? -2 : p.Energy < 2 ? -3 : 0;
			if (code == 0) {
				if (p.Energy >= Players.MaxEnergy) p.EnergySince = Players.Now();
				p.Energy -= 2;
				p.DragonFeedEnd[d] = (Players.Now() - 57600) / 86400 * 86400 + 86400 + 57600;
			}
			object[] f = FeedState(p, d);
			return Row(77, code, d, f[0], f[1], p.Energy, p.Energy < Players.MaxEnergy ? Players.Now() - p.EnergySince : 0, p.DragonFeedNum[d]);
		}

		// After the feed: one kind of item (charge, decoy, wind/fire/thunder orb, hammer), as many as the dragon's level.
		static Table GetDragonFeedReward(Player p, int d) {
			if (!DragonOk(d) || p.DragonFeedEnd[d] == 0) return Row(78, -2);
			object[] f = FeedState(p, d);
			if (p.DragonFeedEnd[d] > Players.Now()) return Row(78, -1, d, f[0], f[1], 0, 0, 0, 0, p.Coin, p.Jade, p.DragonFeedNum[d]);
			int type = Rng.Next(6);
			if (type == 5) type = 6;
			int item = FeedRewardItems[type];
			p.Items[item] = Count(p, item) + p.DragonLevels[d];
			p.DragonFeedEnd[d] = 0;
			p.DragonFeedNum[d]--;
			return Row(78, 0, d, 0, 0, type, p.DragonLevels[d], p.Items[item], 0, p.Coin, p.Jade, p.DragonFeedNum[d]);
		}

		// The weapon guide's panels: type 2 while the guide is on gives the Snow Sword, coins and iron hammers, ends the guide
		// and makes the finish due; type 3 while the finish is due pays jade, iron hammers and silver keys. Else refused.
		static Table TakeUpgradeBenifit(Player p, int type) {
			if (type == 2 && p.WeaponGuide) {
				p.WeaponGuide = false;
				p.WeaponGuideDone = true;
				Weapon w = NewWeapon(p, SnowSword);
				p.Coin += GuideCoins;
				p.Items[IronHammer] = Count(p, IronHammer) + GuideHammers;
				return Row(97, 1, w.InstId, p.Coin, p.Items[IronHammer]);
			}
			if (type != 3 || !p.WeaponGuideDone) return Row(97, -1);
			p.WeaponGuideDone = false;
			p.Jade += FinishJade;
			p.Items[IronHammer] = Count(p, IronHammer) + FinishHammers;
			p.Items[KeySilver] = Count(p, KeySilver) + FinishKeys;
			return Row(97, 1, p.Jade, p.Items[IronHammer], p.Items[KeySilver]);
		}
	}
}
