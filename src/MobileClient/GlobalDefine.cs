/*
 * Shared client constants: the streaming-assets folder name, an 81920-byte packet limit, header
 * lengths taken from marshaled struct sizes, and a text box refresh interval.
 */
using System;
using System.Runtime.InteropServices;

using MobileClient;

namespace MobileClient {
    public class GlobalDefine{
        public static readonly string ASSET_BUNDLE_LOCAL_DIR_NAME = "StreamingAssets";
        public static readonly UInt32 MAX_PACKET_LEN = 1024 * 80;
        public static readonly int NET_MSG_HEADER_LEN = Marshal.SizeOf(typeof(NetMsgHeader)) + Marshal.SizeOf(typeof(STNode2GSMsgHeader));
        public static readonly int NET_NET_MSG_HEADER_LEN = Marshal.SizeOf(typeof(NetMsgHeader));

        public static readonly float TEXT_BOX_POS_UPDATE_INTERVAL = 0.25f;
    }
}
