// Frame, both ways: 3-byte big-endian length N, then N bytes of a DataFormat table laid out as Table.Pack writes it (signal, 2-byte FuncId, has-names flag, 3-byte field count, 3-byte record count, then each cell as a 3-byte byte length + UTF-16LE chars); a request is one record whose fields are its arguments as invariant strings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using DataFormat;

namespace ClientProvider
{
	/// <summary>
	/// Keeps at most one live TCP link to the game server. Requests become packed frames in a
	/// queue, and Flush writes that queue whenever a link exists. Each successful connect starts a
	/// background thread that reads reply frames and hands each decoded table to
	/// PublicHolder.Instance.NetworkCallback. mLock guards the link, the queue and the drop flag,
	/// because both callers and those threads use them.
	/// </summary>
	public class ClientAssistant
	{
		public delegate void OnConnectStatusChanged(bool isConnected);

		/// <summary>
		/// Enable raises this with the connect result, and so does a HeartBeat that retried, on the
		/// calling thread. A link lost inside Receive or Flush raises nothing until a later
		/// HeartBeat reconnects or fails.
		/// </summary>
		public event OnConnectStatusChanged ConnectStatusChangedEvent;

		/// <summary>
		/// Number of connect attempts one HeartBeat makes after a drop, each waiting up to 5
		/// seconds. At 0 or below no attempt is made and HeartBeat reports false.
		/// </summary>
		public int AutoReconnectLimit;

		private readonly object mLock = new object();
		/// <summary>
		/// Packed frames not yet written. They outlive a dropped link and go out in order after the
		/// next successful Connect. Only ClearAllSendPackages discards them; Disable does not.
		/// </summary>
		private readonly Queue<byte[]> mSendPackages = new Queue<byte[]>();
		private TcpClient mClient;
		private string mIp;
		private int mPort;
		/// <summary>
		/// Set when a link in use is lost, by Receive or by a failed write. HeartBeat clears it
		/// before reconnecting, and so does Disable, so a deliberate Disable leads to no
		/// reconnects. A failed first Enable never sets it, so HeartBeat does not retry that.
		/// </summary>
		private bool mDropped;

		/// <summary>
		/// Only reports whether a socket is installed and does not probe it, so a peer that has
		/// gone away counts as valid until a read or write fails.
		/// </summary>
		public bool IsNetworkValid {
			get { lock (mLock) return mClient != null; }
		}

		/// <summary>
		/// Stores the endpoint that HeartBeat later reconnects to, then makes one attempt, blocking
		/// the caller up to 5 seconds, and raises the event with the result.
		/// </summary>
		public void Enable(string ip, int port) {
			mIp = ip;
			mPort = port;
			RaiseStatus(Connect());
		}

		/// <summary>
		/// Close makes the receive thread's blocking read end. Because mClient is cleared inside
		/// the same lock, that thread finds its client is no longer current and does not mark a
		/// drop.
		/// </summary>
		public void Disable() {
			lock (mLock) {
				mDropped = false;
				if (mClient != null) mClient.Close();
				mClient = null;
			}
		}

		// True while linked; a link lost since Enable is tried again up to AutoReconnectLimit times.
		public bool HeartBeat() {
			// Reading and clearing mDropped under one lock lets only one caller run the reconnect
			// loop for a given drop.
			lock (mLock) {
				if (mClient != null) return true;
				if (!mDropped) return false;
				mDropped = false;
			}
			// The attempts run outside the lock, which Connect and Send also take, so other
			// threads can still queue requests during the waits. Example: with a limit of 3 and
			// the server down, there are three attempts taking up to 15 seconds, then the event
			// with false. Later calls return false without retrying, since mDropped is already
			// cleared.
			bool ok = false;
			for (int i = 0; i < AutoReconnectLimit && !ok; i++) ok = Connect();
			RaiseStatus(ok);
			return ok;
		}

		public void ClearAllSendPackages() {
			lock (mLock) mSendPackages.Clear();
		}

		/// <summary>
		/// Skips the call when nobody has subscribed; handlers run synchronously on the thread that
		/// called Enable or HeartBeat.
		/// </summary>
		private void RaiseStatus(bool isConnected) {
			if (ConnectStatusChangedEvent != null) ConnectStatusChangedEvent(isConnected);
		}

		/// <summary>
		/// A connect that has not finished within 5000 ms is turned into a TimeoutException, and
		/// failures from the task surface through Wait. Both paths close the new client and return
		/// false without touching the current link.
		/// </summary>
		private bool Connect() {
			TcpClient client = new TcpClient();
			try {
				if (!client.ConnectAsync(mIp, mPort).Wait(5000)) throw new TimeoutException();
			} catch (Exception) {
				client.Close();
				return false;
			}
			// Replacing an older client closes it; its receive thread then sees that client is not
			// current and ends without marking a drop.
			lock (mLock) {
				if (mClient != null) mClient.Close();
				mClient = client;
			}
			// Each link gets its own background thread, which does not keep the process alive. The
			// thread is given the client it serves so it can later check whether that client is
			// still current. The Flush then sends whatever was queued while no link existed.
			new Thread(() => Receive(client)) { IsBackground = true }.Start();
			Flush();
			return true;
		}

		private void Receive(TcpClient client) {
			try {
				Stream stream = client.GetStream();
				byte[] head = new byte[3];
				while (ReadFull(stream, head)) {
					// The 3-byte header is a big-endian length, so bytes 00 01 2C give a 300-byte
					// body; at most 16,777,215 bytes can be announced.
					byte[] body = new byte[(head[0] << 16) | (head[1] << 8) | head[2]];
					if (!ReadFull(stream, body)) break;
					Table tab = Table.CreateTable(body);
					// Tables that fail to decode are skipped. The callback runs on this background
					// thread, and any exception from it, like a read error, ends the loop
					// silently.
					if (tab != null) PublicHolder.Instance.NetworkCallback.CallbackFromServer(tab);
				}
			} catch (Exception) {
			}
			lock (mLock) {
				// Only the current client may mark a drop, so a socket closed by Disable, by a
				// newer Connect or by Flush does not cause a second or unwanted reconnect.
				if (mClient == client) {
					mClient = null;
					mDropped = true;
				}
			}
			client.Close();
		}

		/// <summary>
		/// Stream.Read may return fewer bytes than asked, so this loops until the buffer is full; a
		/// 300-byte body can arrive as 120 bytes and then 180. A return of 0 means the peer closed,
		/// giving false. An empty buffer gives true at once.
		/// </summary>
		private static bool ReadFull(Stream stream, byte[] buf) {
			for (int n = 0, r; n < buf.Length; n += r)
				if ((r = stream.Read(buf, n, buf.Length - n)) <= 0) return false;
			return true;
		}

		// Queues the request as a one-record table and sends every queued package while linked.
		private void Send(int funcId, params object[] args) {
			// Builds a table with signal Normal, the function id, one unnamed field per argument
			// and a single record.
			Table tab = new Table().QuickSet(DataSignal.Normal, funcId);
			tab.InitTable(args.Length, false);
			// Each argument is written with the invariant culture, so 1.5f becomes "1.5" on any
			// device locale. Integers become decimal text, and a null argument becomes an empty
			// string.
			tab.AddRecord(Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture)));
			// Packing happens on the caller's thread. The frame is queued before Flush, so frames
			// leave in queue order even when no link exists yet.
			lock (mLock) mSendPackages.Enqueue(tab.Pack());
			Flush();
		}

		private void Flush() {
			// The whole write loop holds the lock, so frames from different threads never
			// interleave on the stream, and a slow write blocks other callers of Send.
			lock (mLock) {
				try {
					// Dequeue runs only after Write returns, so a frame whose write throws stays
					// at the head of the queue and is written again after a reconnect.
					for (; mClient != null && mSendPackages.Count > 0; mSendPackages.Dequeue())
						mClient.GetStream().Write(mSendPackages.Peek(), 0, mSendPackages.Peek().Length);
				} catch (Exception) {
					// A failed write drops the link here and marks it for HeartBeat; the receive
					// thread then finds its client is no longer current.
					mClient.Close();
					mClient = null;
					mDropped = true;
				}
			}
		}

		/// <summary>
		/// Each request method sends its fixed function id with its arguments as the record's
		/// fields, in parameter order. None of them sends or reads ifLoading. The server reads
		/// fields by position, so reordering parameters changes the wire layout.
		/// </summary>
		public void PlayerLogin(byte snType, string snId, string deviceInfo, bool ifLoading = false) { Send(1, snType, snId, deviceInfo); }
		public void InitSystem(uint myId, bool ifLoading = false) { Send(2, myId); }
		public void GetFriendInfo(uint myId, bool ifLoading = false) { Send(3, myId); }
		public void AddFriendWithID(uint myId, uint friendId, bool ifLoading = false) { Send(5, myId, friendId); }
		public void DelFriend(uint myId, uint friendId, bool ifLoading = false) { Send(6, myId, friendId); }
		public void GiveEnergy(uint myId, uint friendId, bool ifLoading = false) { Send(7, myId, friendId); }
		public void HintWhenEnergyFull(uint myId, byte isOn, bool ifLoading = false) { Send(8, myId, isOn); }
		public void ReadMessage(uint myId, uint mode, bool ifLoading = false) { Send(9, myId, mode); }
		public void ExecMessage(uint myId, byte type, string begin, string end, uint flag, bool ifLoading = false) { Send(10, myId, type, begin, end, flag); }
		public void ExecAllMessages(uint myId, bool ifLoading = false) { Send(11, myId); }
		public void UnlockTutorial(uint myId, byte index, bool ifLoading = false) { Send(13, myId, index); }
		public void PassTutorial(uint myId, int index, bool ifLoading = false) { Send(14, myId, index); }
		public void AddCoinByJade(uint myId, byte index, bool ifLoading = false) { Send(15, myId, index); }
		public void GetBankInfo(uint myId, bool ifLoading = false) { Send(16, myId); }
		public void SelectNinja(uint myId, byte ninja, bool ifLoading = false) { Send(17, myId, ninja); }
		public void SelectDragon(uint myId, byte dragon, bool ifLoading = false) { Send(19, myId, dragon); }
		public void UnlockDragon(uint myId, byte dragon, bool ifLoading = false) { Send(20, myId, dragon); }
		public void GetEverydayTaskInfo(uint myId, bool ifLoading = false) { Send(21, myId); }
		public void SetNickname(uint myId, string nickname, bool ifLoading = false) { Send(22, myId, nickname); }
		public void GetCompetitorInfo(uint myId, bool ifLoading = false) { Send(23, myId); }
		/// <summary>
		/// A request without arguments still sends one record, which holds no fields.
		/// </summary>
		public void GetCompetitionStatus(bool ifLoading = false) { Send(24); }
		public void GetCurrentOnlineNoticeInfo(bool ifLoading = false) { Send(25); }
		public void SetVirtualRankScore(uint myId, uint score, bool ifLoading = false) { Send(27, myId, score); }
		public void ReadCompetitionReward(uint myId, bool ifLoading = false) { Send(29, myId); }
		public void GetCompetitionReward(uint myId, bool ifLoading = false) { Send(30, myId); }
		public void ExecSystemActivity(uint myId, int type, int amount, bool ifLoading = false) { Send(31, myId, type, amount); }
		public void IniviteFriendToOurGame(uint myId, int snType, string snId, bool ifLoading = false) { Send(32, myId, snType, snId); }
		public void GetInvitedFriendId(uint myId, bool ifLoading = false) { Send(33, myId); }
		public void UpdateLogInfo(uint myId, string ip, string deviceModel, uint screenHeight, uint screenWidth, byte platform, string os, string time, string deviceInfo, int code, byte appChannel, string version, string extra, int flag, byte rootInfo, bool ifLoading = false) { Send(34, myId, ip, deviceModel, screenHeight, screenWidth, platform, os, time, deviceInfo, code, appChannel, version, extra, flag, rootInfo); }
		public void SetLogActivation(uint myId, bool ifLoading = false) { Send(35, myId); }
		public void SetLogLogin(uint myId, bool ifLoading = false) { Send(36, myId); }
		public void SetLogLogout(uint myId, int type, int duration, uint value, bool ifLoading = false) { Send(37, myId, type, duration, value); }
		public void CheckAccount(int snType, string snId, bool ifLoading = false) { Send(38, snType, snId); }
		public void SwitchAccount(string deviceInfo, int snType, string snId, bool ifLoading = false) { Send(39, deviceInfo, snType, snId); }
		public void GetActivationReward(uint myId, uint gameId, uint sequenceId, bool ifLoading = false) { Send(41, myId, gameId, sequenceId); }
		public void SetRejectEnergyStatus(uint myId, int status, bool ifLoading = false) { Send(42, myId, status); }
		public void GetLoginRecord(uint myId, bool ifLoading = false) { Send(43, myId); }
		public void TakeLoginReward(uint myId, bool ifLoading = false) { Send(44, myId); }
		public void GetStrangerToContinue(uint myId, bool ifLoading = false) { Send(45, myId); }
		public void ConfirmToMakeFriend(uint myId, uint friendId, bool ifLoading = false) { Send(46, myId, friendId); }
		public void CancelToMakeFriend(uint myId, uint friendId, bool ifLoading = false) { Send(47, myId, friendId); }
		public void RefreshAddFriendBonus(uint myId, bool ifLoading = false) { Send(48, myId); }
		public void GetVersionInfo(byte appChannel, bool ifLoading = false) { Send(49, appChannel); }
		public void GetTitleMissionInfo(uint myId, bool ifLoading = false) { Send(50, myId); }
		public void InitTitleMission(uint myId, byte m0, byte m1, byte m2, byte m3, bool ifLoading = false) { Send(51, myId, m0, m1, m2, m3); }
		public void UnlockTitleMission(uint myId, byte m0, byte m1, byte m2, byte m3, bool ifLoading = false) { Send(52, myId, m0, m1, m2, m3); }
		public void PassTitleMission(uint myId, byte index, bool ifLoading = false) { Send(53, myId, index); }
		public void TakeEverydayTaskReward(uint myId, bool ifLoading = false) { Send(54, myId); }
		public void OpenMiracleEgg(uint myId, bool ifLoading = false) { Send(57, myId); }
		public void BuySkillBalls(uint myId, byte index, int count, bool ifLoading = false) { Send(58, myId, index, count); }
		public void RefreshTitleByFame(uint myId, bool ifLoading = false) { Send(59, myId); }
		public void TakeTitleExam(uint myId, byte index, bool ifLoading = false) { Send(60, myId, index); }
		public void FillEnergy4Running(uint myId, bool ifLoading = false) { Send(62, myId); }
		public void PayContinueFee(uint myId, byte titleExam, byte continueNum, uint cost, bool ifLoading = false) { Send(65, myId, titleExam, continueNum, cost); }
		public void GetAssetCardInfo(uint myId, bool ifLoading = false) { Send(69, myId); }
		public void TakeAssetCardBonus(uint myId, bool ifLoading = false) { Send(70, myId); }
		/// <summary>
		/// The default type 0 is still sent as a field.
		/// </summary>
		public void ReadSystemActivity(uint myId, int type = 0, bool ifLoading = false) { Send(74, myId, type); }
		public void TakeSystemActivityReward(uint myId, uint activityId, bool ifLoading = false) { Send(75, myId, activityId); }
		public void GetDragonFeedInfo(uint myId, bool ifLoading = false) { Send(76, myId); }
		public void FeedDragon(uint myId, byte dragon, bool ifLoading = false) { Send(77, myId, dragon); }
		public void GetDragonFeedReward(uint myId, byte dragon, bool ifLoading = false) { Send(78, myId, dragon); }
		public void GetMedalInfo(uint myId, bool ifLoading = false) { Send(79, myId); }
		public void GetServerInfo(byte appChannel, int platform, string deviceInfo, bool ifLoading = false) { Send(80, appChannel, platform, deviceInfo); }
		public void GetPlayerDomainRankStatus(bool ifLoading = false) { Send(87); }
		public void GetNinjaSkinInfo(uint myId, bool ifLoading = false) { Send(91, myId); }
		public void GetShopPackage(uint myId, bool ifLoading = false) { Send(94, myId); }
		public void OperateDragon(uint myId, byte dragon, bool ifLoading = false) { Send(96, myId, dragon); }
		public void OperateNinja(uint myId, byte ninja, bool ifLoading = false) { Send(63, myId, ninja); }
		public void UnlockNinja(uint myId, byte ninja, bool ifLoading = false) { Send(89, myId, ninja); }
		public void TakeUpgradeBenifit(uint myId, byte type, bool ifLoading = false) { Send(97, myId, type); }
		public void GetOnePvpWaitingInfo(uint myId, ulong matchId, bool ifLoading = false) { Send(99, myId, matchId); }
		public void GetReadyPvpInfo(uint myId, byte costMode, bool ifLoading = false) { Send(100, myId, costMode); }
		public void MakeBillOfPvp(uint myId, ulong matchId, bool ifLoading = false) { Send(101, myId, matchId); }
		public void StartGame2(uint myId, string deviceInfo, byte mode, byte weapon, byte fanTuan, byte battle, bool ifLoading = false) { Send(102, myId, deviceInfo, mode, weapon, fanTuan, battle); }
		public void GetGameItemList(uint myId, bool ifLoading = false) { Send(104, myId); }
		public void GetWeaponList(uint myId, bool ifLoading = false) { Send(105, myId); }
		public void StrengthenWeapon(uint myId, uint instId, byte use0, ulong id0, byte use1, ulong id1, byte use2, ulong id2, byte use3, ulong id3, byte use4, ulong id4, bool ifLoading = false) { Send(106, myId, instId, use0, id0, use1, id1, use2, id2, use3, id3, use4, id4); }
		public void EvolveWeapon(uint myId, ulong instId, ulong id0, ulong id1, ulong id2, bool ifLoading = false) { Send(107, myId, instId, id0, id1, id2); }
		public void SelectWeapon(uint myId, byte ninja, ulong prevInst, ulong newInst, bool ifLoading = false) { Send(108, myId, ninja, prevInst, newInst); }
		public void GetPlayerDetailInfo(uint playerId, bool ifLoading = false) { Send(109, playerId); }
		public void GoodLuckWithFish(uint myId, bool ifLoading = false) { Send(110, myId); }
		public void GoodLuckMultiplyTenWithFish(uint myId, bool ifLoading = false) { Send(111, myId); }
		public void GoodLuckWithCoin(uint myId, bool ifLoading = false) { Send(112, myId); }
		public void GoodLuckWithJade(uint myId, bool ifLoading = false) { Send(113, myId); }
		public void GoodLuckMultiplyTenWithJade(uint myId, bool ifLoading = false) { Send(114, myId); }
		public void BuyFish(uint myId, byte index, bool ifLoading = false) { Send(117, myId, index); }
		public void GetBuyJadeBonus(uint myId, bool ifLoading = false) { Send(118, myId); }
		public void TakeBuyJadeBonus(uint myId, bool ifLoading = false) { Send(119, myId); }
		public void GetGoodLuckStatus(uint myId, bool ifLoading = false) { Send(120, myId); }
		public void GetEnergyInfo(uint myId, bool ifLoading = false) { Send(122, myId); }
		public void InitBetaUser(uint myId, bool ifLoading = false) { Send(124, myId); }
		public void AddJade(uint myId, uint jade, bool ifLoading = false) { Send(501, myId, jade); }
		public void BuyResurrection(uint myId, uint count, bool ifLoading = false) { Send(502, myId, count); }
		public void CheckAccountExist(int snType, string snId, bool ifLoading = false) { Send(503, snType, snId); }
		public void FlagAccount(uint myId, int flag, string reason, byte snType, string snId, bool ifLoading = false) { Send(504, myId, flag, reason, snType, snId); }
		public void CT_GetExchangableItemList(uint myId, bool ifLoading = false) { Send(602, myId); }
		public void CT_ExchangeItemByFish(uint myId, byte slot, uint itemId, bool ifLoading = false) { Send(603, myId, slot, itemId); }
		public void ApplyForPvp(uint myId, byte costMode, byte speedMode, uint bestScore, bool ifLoading = false) { Send(10000, myId, costMode, speedMode, bestScore); }
		public void TryCancelPvp(uint myId, byte costMode, byte speedMode, bool ifLoading = false) { Send(10001, myId, costMode, speedMode); }
		/// <summary>
		/// The two SDKLogin overloads use different function ids: 20001 with six fields and 20000
		/// with eight. The overload chosen therefore decides how the server reads the record.
		/// </summary>
		public void SDKLogin(string appId, int version, string channelName, string platform, string refreshToken, byte appChannel, bool ifLoading = false) { Send(20001, appId, version, channelName, platform, refreshToken, appChannel); }
		public void SDKLogin(string appId, int version, string channelName, string platform, string ip, string userName, string token, int appChannel, bool ifLoading = false) { Send(20000, appId, version, channelName, platform, ip, userName, token, appChannel); }
		/// <summary>
		/// The field order is the order the server receives, including the item slots written as
		/// i1, i0, i4, i3, i2 and then upward. A changed parameter order therefore moves every
		/// later field.
		/// </summary>
		public void FinishGame4(uint myId, string deviceInfo, uint gameToken, uint missionId, uint score, uint coin, uint distance, uint gameTime, byte perform, byte fanTuan, byte weapon, byte i1, byte i0, int t0, byte i4, int t4, byte i3, int t3, byte i2, int t2, byte i5, int t5, byte i7, int t7, byte i8, int t8, byte i9, int t9, byte i10, int t10, byte i11, int t11, byte i12, int t12, byte i13, int t13, byte i14, int t14, byte i15, int t15, byte i16, int t16, byte i17, int t17, byte b1, byte b0, byte b4, byte b3, byte b2, byte g1, byte g4, byte g3, byte g2, byte g5, byte upgrade2, byte upgrade1, uint pauseCount, uint pauseTime, uint jumps, uint rolls, byte daily6, uint flyTime, byte continueTag, uint continueId, uint thirdTime, byte xNinja, byte xNinjaLv, uint xSword, byte xSwordLv, uint xDistance, byte yNinja, byte yNinjaLv, uint ySword, byte ySwordLv, uint yDistance, byte zNinja, byte zNinjaLv, uint zSword, byte zSwordLv, uint zDistance, byte speedMode, uint s0, uint s1, uint s2, uint s3, uint s4, uint s5, uint s6, uint s7, uint s8, uint s9, byte i18, int t18, ulong matchId, byte d0, byte d1, byte d2, byte d3, byte d4, byte d5, uint clearScreens, uint injuries, byte i6, int t6, byte b6, byte g6, uint weaponId, uint weaponLv, uint zeroCtnSword, uint friendSwordLv, bool ifLoading = false) { Send(90, myId, deviceInfo, gameToken, missionId, score, coin, distance, gameTime, perform, fanTuan, weapon, i1, i0, t0, i4, t4, i3, t3, i2, t2, i5, t5, i7, t7, i8, t8, i9, t9, i10, t10, i11, t11, i12, t12, i13, t13, i14, t14, i15, t15, i16, t16, i17, t17, b1, b0, b4, b3, b2, g1, g4, g3, g2, g5, upgrade2, upgrade1, pauseCount, pauseTime, jumps, rolls, daily6, flyTime, continueTag, continueId, thirdTime, xNinja, xNinjaLv, xSword, xSwordLv, xDistance, yNinja, yNinjaLv, ySword, ySwordLv, yDistance, zNinja, zNinjaLv, zSword, zSwordLv, zDistance, speedMode, s0, s1, s2, s3, s4, s5, s6, s7, s8, s9, i18, t18, matchId, d0, d1, d2, d3, d4, d5, clearScreens, injuries, i6, t6, b6, g6, weaponId, weaponLv, zeroCtnSword, friendSwordLv); }
	}
}
