/*
 * Packs a one-record reply with FuncId 1, reads it back from Pack's output past its first three
 * bytes, and hands it to CSNetWorkCallBack. The login event is not raised inside
 * CallbackFromServer but on the next engine step, carrying the same FuncId and record.
 */
using System.Linq;
using DataFormat;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class NetworkReplyTests {
	[Fact]
	public void PackedReplyIsReadBackAndDispatchedToItsEventOnTheNextFrame() {
		Headless.Reset();
		Table reply = new Table().QuickSet(DataSignal.Normal, 1);
		reply.InitTable(2, false);
		reply.AddRecord(new[] { "100001", "0" });
		byte[] framed = reply.Pack();

		Table read = Table.CreateTable(framed.Skip(3).ToArray());
		CSNetWorkCallBack callback = new GameObject("PublicHolder").AddComponent<CSNetWorkCallBack>();
		bool? success = null;
		Table got = null;
		callback.Callback_PlayerLogin_Event += (ok, tab) => { success = ok; got = tab; };
		callback.CallbackFromServer(read);
		Assert.Null(success);
		Headless.Step(0.1f);

		Assert.True(success);
		Assert.Equal(1, got.FuncId);
		Assert.Equal(new[] { "100001", "0" }, got.Value[0]);
	}
}
