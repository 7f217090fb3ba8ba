// Stand-in for the game server (not rebuilt): the requests of nickname, missions, rewards, codes, messages, friends, ranking, titles, tutorial and dojo (issue 14).
using DataFormat;

namespace GameServer
{
	public partial class Server
	{
		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleSocial(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				default: rep = null; return false;
			}
		}
	}
}
