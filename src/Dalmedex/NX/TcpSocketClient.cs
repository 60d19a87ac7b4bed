/*
 * Manages one TCP connection. It connects asynchronously with a three-second timeout, frames
 * outgoing messages with a length and command header, and turns connection events into messages
 * with their own command codes. Connect callbacks can run on another thread, so events are queued
 * in a locked list and handed to onMessage from Update, which must be called regularly. Update
 * also pumps incoming data through the receive stream. onMessage must be set before SendConnect,
 * because a successful connect copies it into the receive stream.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;

namespace Dalmedex.NX
{
    public class TcpSocketClient
    {
        public static byte[] emptyBytes = new byte[0];
        /// <summary>
        /// One queued event: its command code and a reader over its body.
        /// </summary>
        struct SocketData
        {
            public ushort cmd;
            public ByteReader buffer;
            public SocketData(ushort cmd, ByteReader buffer)
            {
                this.cmd = cmd;
                this.buffer = buffer;
            }
        }

        /// <summary>
        /// Header size included in each frame's length field: a ushort length plus a ushort
        /// command.
        /// </summary>
        public const int intHeadLen = 4;
        public const int intHeadSLen = 7;

        public enum ConnectState
        {
            None = 0,       //无连接
            Connnecting,    //连接中
            Connected,      //已经连接上
            ConnectFail,    //连接失败
            OffLine,        //连接断开
            Disconnect      //主动断开
        }

        /// <summary>
        /// Written both from the caller's thread and from the connect callback.
        /// </summary>
        private ConnectState m_connectState = ConnectState.None;

        public string strSocketName;

        SocketReceiveStream.OnMessage m_onMessage;
        private TcpClient m_client;
        private SocketSendStream m_sendStream;
        private SocketReceiveStream m_receiveStream;
        private List<SocketData> m_listThreadMsg = new List<SocketData>();
        private int m_intPort;
        private string m_strIp;
        private float m_fltConnectingTime;

        public string strIp
        {
            get
            {
                return m_strIp;
            }
        }
        public int intPort
        {
            get
            {
                return m_intPort;
            }
        }

        public bool bConnected
        {
            get
            {
                // True only when the state is Connected and the socket still reports being
                // connected. The state alone can lag behind a dropped socket.
                return m_connectState == ConnectState.Connected && m_client != null && m_client.Connected;
            }
        }

        public ConnectState connectState
        {
            get
            {
                return m_connectState;
            }
        }

        public SocketReceiveStream.OnMessage onMessage
        {
            set
            {
                m_onMessage = value;
            }
        }

        public void SendConnect(string ip, int port)
        {
            ConnectServer(ip, port);
        }

        /// <summary>
        /// Reports a close requested by the caller as Protocal.Disconnect.
        /// </summary>
        public void DoDisconnect()
        {
            m_connectState = ConnectState.Disconnect;
            OnDisconnected(DisType.Disconnect, string.Empty);
        }

        public void Update(float curTime, float tick)
        {
            if (bConnected)
            {
                m_receiveStream.Update();
            }
            else
            {
                // While connecting, the timer advances by tick and is checked before it is
                // incremented. With tick 1.0, the fourth Update sees 3 and reports the timeout.
                // The timeout clears the client and sets ConnectFail, so it fires only once.
                if (m_connectState == ConnectState.Connnecting)
                {
                    if (3f <= m_fltConnectingTime)
                    {
                        OnConnectTimeout();

                    }
                    m_fltConnectingTime += tick;
                }
            }

            // The count is read without the lock as a quick check, and the lock then guards
            // delivery against the connect thread adding events. Every queued event goes to
            // m_onMessage, which must be set, and then the list is emptied.
            if (0 < m_listThreadMsg.Count)
            {
                lock (m_listThreadMsg)
                {
                    for (int i = 0; i < m_listThreadMsg.Count; i++)
                    {
                        m_onMessage(m_listThreadMsg[i].cmd, m_listThreadMsg[i].buffer); ;
                    }
                    m_listThreadMsg.Clear();
                }
            }



        }

        /// <summary>
        /// Each frame is a ushort length covering header and body, then a ushort cmd, then the
        /// body; a 10-byte body sends length 14. Sending while not connected marks the client
        /// offline and reports an exception instead of throwing.
        /// </summary>
        public void SendMessage(ushort cmd, byte[] bytes)
        {
            if (bConnected)
            {
                m_sendStream.WriteUShort((ushort)(bytes.Length + intHeadLen));

                m_sendStream.WriteUShort(cmd);
                if (0 < bytes.Length)
                {
                    m_sendStream.Write(bytes, 0, bytes.Length);
                }

                try
                {
                    // The socket write happens in Flush, so a failed send is caught here and tears
                    // the connection down.
                    m_sendStream.Flush();
                }
                catch (Exception ex)
                {
                    m_connectState = ConnectState.OffLine;
                    OnDisconnected(DisType.Exception, ex.ToString());
                }
            }
            else
            {
                m_connectState = ConnectState.OffLine;
                OnDisconnected(DisType.Exception, "error");                
            }
        }

        private void ConnectServer(string host, int port)
        {
            m_intPort = port;
            m_strIp = host;
            string strServerIp = string.Empty;
            AddressFamily addrType = AddressFamily.InterNetwork;

            //ipV4 和ipV6 兼容
            IPv6SupportMidleware.getIPType(host, port.ToString(), out strServerIp, out addrType);
            UnityEngine.Debug.Log(strSocketName + " Socket AddressFamily :" + addrType.ToString() + "ServerIp:" + host + ",ServerIp2:" + strServerIp + ",port:" + port);
            // The socket is created for the address family reported by IPv6SupportMidleware, and
            // BeginConnect uses its resolved address rather than host.
            m_client = new TcpClient(addrType);

            // Sets 3-second send and receive timeouts, turns off send batching (NoDelay) and sizes
            // the buffers at 10 KB for sending and 20 KB for receiving.
            m_client.SendTimeout = 3000;
            m_client.ReceiveTimeout = 3000;
            m_client.NoDelay = true;
            m_client.SendBufferSize = 1024 * 10;
            m_client.ReceiveBufferSize = 1024 * 20;

            m_client.Client.Blocking = true;
            // The Connecting state and a zeroed timer start the timeout count in Update.
            m_connectState = ConnectState.Connnecting;
            m_fltConnectingTime = 0;

            try
            {
                m_client.BeginConnect(strServerIp, port, new AsyncCallback(OnConnect), m_client);
            }
            catch (Exception e)
            {
                // A synchronous failure from BeginConnect is reported the same way as a timeout.
                OnConnectTimeout();
                UnityEngine.Debug.Log(e.Message);
            }

        }

        private void OnConnectTimeout()
        {
            // Does nothing once the client has been torn down, so a timeout is never reported
            // after an earlier disconnect.
            if (m_client != null)
            {
                m_connectState = ConnectState.ConnectFail;
                OnDisconnected(DisType.ConnectTimeOut, "Timeout");
            }
        }

        /// <summary>
        /// Runs as the BeginConnect callback. On success it builds the send and receive streams on
        /// the connected socket and queues Protocal.Connect with "Sus" as its message.
        /// </summary>
        private void OnConnect(IAsyncResult asr)
        {

            try
            {
                TcpClient client = asr.AsyncState as TcpClient;
                client.EndConnect(asr);
                if (client.Connected)
                {
                    client.Client.SetSocketOption(SocketOptionLevel.Tcp, SocketOptionName.NoDelay, true);
                    m_sendStream = new SocketSendStream();
                    m_sendStream.SetSocket(client.Client);
                    m_receiveStream = new SocketReceiveStream();
                    m_receiveStream.SetSocket(client.Client);
                    m_receiveStream.onError = OnReceiveError;
                    m_receiveStream.onMessage = m_onMessage;

                    // Connected before 101 is queued, so a handler may send as soon as it gets it.
                    m_connectState = ConnectState.Connected;
                    SendSelfReceiveMessage(Protocal.Connect, "Sus");

                    UnityEngine.Debug.Log(string.Format("@net Connected ip={0},prot={1}", m_strIp, m_intPort));
                }
                else
                {
                    //timeout
                    m_connectState = ConnectState.ConnectFail;
                    OnDisconnected(DisType.ConnectTimeOut, string.Empty);
                }
            }
            catch (Exception e)
            {
                // Errors that arrive after the client was already closed, for example by a
                // timeout, are ignored, so no second disconnect is reported.
                if (m_client != null)
                {
                    UnityEngine.Debug.Log(strSocketName + ":connect error" + e.Message);
                    m_connectState = ConnectState.ConnectFail;
                    OnDisconnected(DisType.Exception, e.ToString());
                }

            }


        }

        /// <summary>
        /// Disposes and closes both streams and the client, then queues one event. Exception,
        /// Disconnect and ConnectTimeOut map to the matching Protocal codes, and any other value
        /// maps to Disconnect.
        /// </summary>
        private void OnDisconnected(DisType dis, string msg)
        {

            if (m_sendStream != null)
            {
                m_sendStream.Dispose();
                m_sendStream.Close();
                m_sendStream = null;
            }

            if (m_receiveStream != null)
            {
                m_receiveStream.Dispose();
                m_receiveStream.Close();
                m_receiveStream = null;
            }

            if (m_client != null)
            {
                m_client.Close();
                m_client = null;
            }

            ushort cmd = 0;
            switch (dis)
            {
                case DisType.Exception:
                    cmd = Protocal.Exception;
                    break;
                case DisType.Disconnect:
                    cmd = Protocal.Disconnect;
                    break;
                case DisType.ConnectTimeOut:
                    cmd = Protocal.ConnectTimeOut;
                    break;
                default:
                    cmd = Protocal.Disconnect;
                    break;
            }

            SendSelfReceiveMessage(cmd, msg);

            if (dis == DisType.Disconnect)
            {
                UnityEngine.Debug.Log("@net Connection was closed:>");
            }
            else if (dis == DisType.Exception)
            {
                UnityEngine.Debug.Log(strSocketName + "：Connection was closed by the server:>" + msg + " Distype:>" + dis);
            }
        }

        private void SendSelfReceiveMessage(ushort cmd, string msg)
        {
            // The body is two strings, the socket name and then the message, so handlers can tell
            // which client raised the event.
            ByteWriter buffer = new ByteWriter();
            buffer.WriteString(strSocketName);
            buffer.WriteString(msg);
            lock (m_listThreadMsg)
            {
                m_listThreadMsg.Add(new SocketData(cmd, new ByteReader(buffer.ToArray())));
            }
            buffer.Close();
        }

        private void OnReceiveError()
        {
            // Hooked onto the receive stream: a receive failure marks the client offline and
            // reports an exception.
            m_connectState = ConnectState.OffLine;
            OnDisconnected(DisType.Exception, "receive error!");
        }


    }
}
