// Stand-in for the game server (not rebuilt): the requests of runs: start, finish, boosts, continue, results (issue 11).
using DataFormat;

namespace GameServer
{
	public partial class Server
	{
		// True when the request is one of these; rep is the reply, or null when the client expects none.
		bool HandleRun(int funcId, string[] a, out Table rep) {
			switch (funcId) {
				default: rep = null; return false;
			}
		}
	}
}
