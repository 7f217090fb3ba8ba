using System.Runtime.InteropServices;

namespace MobileClient
{
    // Fixed-layout message headers; GlobalDefine takes their sizes with Marshal.SizeOf.
    [StructLayout(LayoutKind.Sequential)]
    public struct NetMsgHeader { }

    [StructLayout(LayoutKind.Sequential)]
    public struct STNode2GSMsgHeader { }
}
