// Stand-in for the game server (not rebuilt): the requests of energy, store, purchases, jade to coins, purchase rewards, shop package,
// and for the web services the client posts store receipts to (HttpServiceAction).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using DataFormat;
using EnumDefineOfFireError;

namespace GameServer
{
	public partial class Player {
		public long PackageOffered;
	}

	public partial class Server
	{
		// The store's jade packs (productID 0-5) and the jade each gives; jade to coin packs (cost, coins).
		static readonly string[] JadeProducts = Enumerable.Range(1, 6).Select(i => "com.zenvalor_na.nmd2.jade_00" + i).ToArray();
		static readonly int[] JadeOfProduct = { 60, 320, 700, 1800, 3700, 7500 };
		static readonly int[,] JadeToCoin = { { 50, 5000 }, { 100, 11000 }, { 200, 23000 }, { 500, 60000 }, { 1500, 188000 }, { 3000, 388000 } };
		const int FillEnergyJade = 20, EnergyCap = 99, GiveEnergyMinutes = 90, Level5Fame = 40, PackageDays = 3;

		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleShop(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				case 122: rep = GetEnergyInfo(Find(a)); return true;
				case 62: rep = FillEnergy4Running(Find(a)); return true;
				case 7: rep = GiveEnergy(Find(a), uint.Parse(a[1])); return true;
				case 42: Find(a).RejectEnergy = a[1] != "0"; rep = null; return true;
				case 16: rep = GetBankInfo(Find(a)); return true;
				case 15: rep = AddCoinByJade(Find(a), int.Parse(a[1])); return true;
				case 119: rep = TakeBuyJadeBonus(Find(a)); return true;
				case 94: rep = GetShopPackage(Find(a)); return true;
				default: rep = null; return false;
			}
		}

		// Energy, seconds since the next point began to recover (0 when full).
		static Table GetEnergyInfo(Player p) {
			return Row(122, p.Energy, Recovering(p));
		}

		static long Recovering(Player p) {
			return p.Energy < Players.MaxEnergy ? Players.Now() - p.EnergySince : 0;
		}

		// A rice ball adds a full bar (to at most 99), one of the day's allowance; it costs 20 jade from level 5 on.
		// Code 0 done, -1 energy full, -2 too little jade, -3 none left today; then energy, recovery, jade, coin.
		static Table FillEnergy4Running(Player p) {
			int cost = p.Fame < Level5Fame ? 0 : FillEnergyJade;
			int code = p.Energy >= EnergyCap ? -1 : p.Jade < (ulong)cost ? -2 : p.FanTuanLeft <= 0 ? -3 : 0;
			if (code == 0) {
				p.Jade -= (ulong)cost;
				p.FanTuanLeft--;
				p.Energy = Math.Min(EnergyCap, p.Energy + Players.MaxEnergy);
				p.EnergySince = Players.Now();
			}
			return Row(62, code, p.Energy, Recovering(p), p.Jade, p.Coin);
		}

		// A friend who takes gifts gets a free-energy message, once every 90 minutes per friend; no reply.
		Table GiveEnergy(Player p, uint friendId) {
			Friend f = p.Friends.Find(x => x.Id == friendId);
			Player q = mPlayers.Get(friendId);
			if (f == null || q == null || q.RejectEnergy || f.NextGive > Players.Now()) return null;
			f.NextGive = Players.Now() + GiveEnergyMinutes * 60;
			q.Messages.Add(new Message { Type = (int)MsgType.Energy, Sender = p.Id, Begin = Time(DateTime.Now), Content = p.Nickname,
				MsgId = q.Messages.Count == 0 ? 1 : q.Messages.Max(m => m.MsgId) + 1 });
			return null;
		}

		// Coin, jade, jade bought so far, reward tiers taken.
		static Table GetBankInfo(Player p) {
			return Row(16, p.Coin, p.Jade, p.PurchasedJade, p.JadeBonusTaken);
		}

		// Pack 1-6 of the jade to coin table; the day's first exchange of pack 1 and of pack 2 gives double.
		// Code 0 done, -1 too little jade; then jade, coin.
		static Table AddCoinByJade(Player p, int pack) {
			if (pack < 1 || pack > JadeToCoin.GetLength(0)) return Fail(15, "no pack " + pack);
			ulong cost = (ulong)JadeToCoin[pack - 1, 0];
			if (p.Jade < cost) return Row(15, (int)FireError.GAME_2OF_RESOURCE_NOT_ENOUGH, p.Jade, p.Coin);
			bool first = pack == 1 && !p.CoinExchanged1 || pack == 2 && !p.CoinExchanged2;
			if (pack == 1) p.CoinExchanged1 = true;
			if (pack == 2) p.CoinExchanged2 = true;
			p.Jade -= cost;
			p.Coin += (ulong)JadeToCoin[pack - 1, 1] * (first ? 2UL : 1UL);
			return Row(15, (int)FireError.SUCCESS, p.Jade, p.Coin);
		}

		// The next tier of the game's purchase reward table, once the jade bought reaches it. Code 0 done, -1 not
		// reached, -2 all taken, -3 unknown reward; then jade bought, tiers taken, and per item: id, count, weapon
		// instance, new total.
		Table TakeBuyJadeBonus(Player p) {
			CSGlobalData.PurchasedJadeRewardSystem tiers = new CSGlobalData.PurchasedJadeRewardSystem("0", "0");
			int tier = p.JadeBonusTaken, code = tier >= tiers.TotalRewardKind ? -2 : p.PurchasedJade < tiers.JadeRewardTag[tier] ? -1 : 0;
			List<object> c = new List<object> { code, p.PurchasedJade, p.JadeBonusTaken };
			if (code != 0) return Row(119, c.ToArray());
			int type = tiers.AllPurchasedJadeRewards[tier, 0], num = tiers.AllPurchasedJadeRewards[tier, 1];
			// 8888: each of the wind, fire, thunder and water hammers.
			int[] ids = type == 8888 ? new[] { (int)TreasureName.Hammer_Wind, (int)TreasureName.Hammer_Fire, (int)TreasureName.Hammer_Thunder,
				(int)TreasureName.Hammer_Water } : new[] { type };
			if (ids.Any(id => (id < 501 || id > 600) && !Enum.IsDefined(typeof(TreasureName), id)))
				return Row(119, -3, p.PurchasedJade, p.JadeBonusTaken);
			c[2] = ++p.JadeBonusTaken;
			foreach (int id in ids) {
				ulong inst = 0;
				long total;
				if (id >= 501 && id <= 600) {
					inst = p.NextWeaponInst++;
					p.Weapons.Add(new Weapon { InstId = inst, Role = -1, WeaponId = id, Level = 1 });
					total = p.Weapons.Count(w => w.WeaponId == id);
				} else if (id == (int)TreasureName.Coin) {
					total = (long)(p.Coin += (ulong)num);
				} else {
					int have;
					p.Items.TryGetValue(id, out have);
					total = p.Items[id] = have + num;
				}
				c.AddRange(new object[] { id, num, inst, total });
			}
			return Row(119, c.ToArray());
		}

		// The starter pack (productID 6, $4.99; 320 jade and five of each of the wind, fire and thunder scrolls) is
		// offered for three days from the first ask (PackageOffered), until bought. Columns as CSNinja.OnInitialTimerGift
		// reads them (days left), then as TimeLimitGift.ResetLimitGift: id, count left, end, price, jade price, message pay
		// (0 off), title, seconds left, content.
		static Table GetShopPackage(Player p) {
			if (p.PackageOffered == 0) p.PackageOffered = Players.Now();
			long end = p.PackageOffered + PackageDays * 86400L, left = end - Players.Now();
			int bought;
			p.Items.TryGetValue((int)TreasureName.StarterPackage, out bought);
			IEnumerable<string[]> rows = left > 0 && bought == 0 ? new[] { Cells((int)TreasureName.StarterPackage, 499, (left + 86399) / 86400, 0,
				(int)TreasureName.Jade, JadeOfProduct[1], 6, (int)TreasureName.Wind, 5, (int)TreasureName.Fire, 5, (int)TreasureName.Thunder, 5, 0, 0,
				(int)TreasureName.StarterPackage, 1, Time(end), 499 / 100m, 0, 0, "Starter Package", left,
				JadeOfProduct[1] + " jade and 5 each of the wind, fire and thunder scrolls") }
				: new string[0][];
			return Rows(94, 24, rows);
		}

		// Serves the web services at prefix (e.g. http://127.0.0.1:60002/) until the listener is stopped.
		public HttpListener ServeWebServices(string prefix) {
			HttpListener web = new HttpListener();
			web.Prefixes.Add(prefix);
			web.Start();
			new Thread(() => {
				while (true) {
					HttpListenerContext c;
					try {
						c = web.GetContext();
					} catch (Exception) {
						return;
					}
					NameValueCollection form;
					using (StreamReader r = new StreamReader(c.Request.InputStream)) form = HttpUtility.ParseQueryString(r.ReadToEnd());
					string refused;
					lock (mPlayers) {
						refused = c.Request.Url.AbsolutePath.EndsWith("/googleplay/purchase") ? Purchase(form) : "no such service";
						mPlayers.Save();
					}
					byte[] body = Encoding.UTF8.GetBytes(refused ?? "ok");
					c.Response.StatusCode = refused == null ? 200 : 403;
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return web;
		}

		// A receipt the store says is paid (each one once) credits the pack's jade, doubled on the first buy of that
		// pack, and counts toward the purchase rewards. Null when credited, else why not.
		string Purchase(NameValueCollection form) {
			uint id;
			Player p = uint.TryParse(form["playerid"], out id) ? mPlayers.Get(id) : null;
			int i = Array.IndexOf(JadeProducts, form["productid"]);
			if (p == null || i < 0) return "unknown player or product";
			if (!Unibiller.ConsumeReceipt(form["productid"], form["receipt"])) return "receipt not paid";
			p.Jade += (ulong)(JadeOfProduct[i] * (p.FirstBuyDone[i] ? 1 : 2));
			p.FirstBuyDone[i] = true;
			p.PurchasedJade += JadeOfProduct[i];
			return null;
		}
	}
}
