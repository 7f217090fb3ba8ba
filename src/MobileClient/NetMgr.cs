using System;
using System.Net.Sockets;
using UnityEngine;

namespace MobileClient
{
    /// <summary>
    /// Link to the login platform: Connect opens the TCP connection in the background and logs a failure.
    /// </summary>
    public class NetMgr
    {
        private TcpClient m_client;

        public bool Init()
        {
            m_client = new TcpClient();
            return true;
        }

        public void Connect(string host, ushort port)
        {
            m_client.ConnectAsync(host, port).ContinueWith(t => { if (t.IsFaulted) Debug.Log("login platform " + host + ":" + port + " unreachable: " + t.Exception.GetBaseException().Message); });
        }
    }
}
