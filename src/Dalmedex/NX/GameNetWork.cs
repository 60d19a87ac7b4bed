/*
 * A singleton that owns the game TCP connection. It creates a TcpSocketClient on the first connect
 * and reconnects it only from an offline, failed or disconnected state. It forwards per-frame
 * Update ticks to the client and sends commands through it. Every message the client receives goes
 * to the onSocketMessage delegate. Clear tears down the socket and empties the lists, the handler
 * table and the delegate, so the next ConnectGame starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Dalmedex.NX
{
    public class GameNetWork : Singleton<GameNetWork>
    {
        /// <summary>
        /// Pairs a received command number with the reader over its body.
        /// </summary>
        private class SocketData
        {
            public SocketData(ushort cmd, ByteReader buffer)
            {
                this.cmd = cmd;
                this.buffer = buffer;
            }

            public ushort cmd;
            public ByteReader buffer;
        }

        /// <summary>
        /// Pairs a command number with raw payload bytes.
        /// </summary>
        private class CProtoCacheData
        {
            public CProtoCacheData(ushort cmd, byte[] bytes)
            {
                this.cmd = cmd;
                this.bytes = bytes;
            }

            public ushort cmd;
            public byte[] bytes;
        }

        /// <summary>
        /// Shared zero-length payload used by SendMessage(cmd), so a bodyless send allocates
        /// nothing.
        /// </summary>
        public static byte[] emptyBytes = new byte[0];
        private TcpSocketClient m_gameSocket;
        private Dictionary<ushort, SocketProtoHandlerData> m_protoHandlers;
        private List<SocketData> m_listMeassge;
        private List<CProtoCacheData> m_listGameCProtoCache = new List<CProtoCacheData> ();

        public bool bConnected {
            // Reports false while no socket has been created yet.
            get { return m_gameSocket == null ? false : m_gameSocket.bConnected; }
        }

        public TcpSocketClient gameSocket { get { return m_gameSocket; } }
        public OnLuaSocketMessage onSocketMessage;

        public GameNetWork()
        {
            m_listMeassge = new List<SocketData>();
            m_protoHandlers = new Dictionary<ushort, SocketProtoHandlerData>();
        }

        [LuaInterface.NoToLuaAttribute]
        public void Clear()
        {
            if (m_gameSocket != null)
            {
                // Disconnects before dropping the reference, so the old client is shut down rather
                // than just forgotten.
                m_gameSocket.DoDisconnect();
                m_gameSocket = null;
            }
            m_listMeassge.Clear();
            m_protoHandlers.Clear();
            m_listGameCProtoCache.Clear();
            // Drops the handler so messages from a later socket are not delivered to it until it
            // is assigned again.
            onSocketMessage = null;
        }

        /// <summary>
        /// The first call creates, tags and connects the client. Later calls reconnect only in the
        /// three listed states; in any other state the call does nothing and ip and port are
        /// ignored.
        /// </summary>
        public void ConnectGame(string ip, int port)
        {
            if (m_gameSocket == null)
            {
                m_gameSocket = new TcpSocketClient();
                m_gameSocket.strSocketName = SocketGroup.Game;
                m_gameSocket.onMessage = OnMessage;
                m_gameSocket.SendConnect(ip, port);
            }
            else if (m_gameSocket.connectState == TcpSocketClient.ConnectState.OffLine
                || m_gameSocket.connectState == TcpSocketClient.ConnectState.ConnectFail
                || m_gameSocket.connectState == TcpSocketClient.ConnectState.Disconnect)
            {
                // Resets the client before connecting it again.
                m_gameSocket.DoDisconnect();
                m_gameSocket.SendConnect(ip, port);
            }
        }

        public void Disconnect()
        {
            if (m_gameSocket != null)
            {
                m_gameSocket.DoDisconnect();
            }
        }

        //要检测有没注册
        public void RemoveLuaProto(ushort cmd, OnLuaSocketMessage handler)
        {
            // An unknown command is ignored. Removing a handler leaves the command's entry in the
            // table even when its list becomes empty.
            if (m_protoHandlers.ContainsKey(cmd))
            {
                m_protoHandlers[cmd].m_onLuaMessage.Remove(handler);
            }
        }

        /// <summary>
        /// Has to be called every frame once connected; before ConnectGame it does nothing.
        /// </summary>
        public void Update(float curTime, float tick)
        {
            if (m_gameSocket != null)
            {
                m_gameSocket.Update(curTime, tick);
            }
        }

        public void SendMessage(ushort cmd)
        {
            SendMessage(cmd, emptyBytes);
        }

        /// <summary>
        /// Without a socket the message is dropped and only a log line records it.
        /// </summary>
        public void SendMessage(ushort cmd, byte[] bytes)
        {
            if (m_gameSocket != null)
            {
                m_gameSocket.SendMessage(cmd, bytes);
            }
            else
            {
                UnityEngine.Debug.Log("socket is null : " + cmd);
            }
        }

        /// <summary>
        /// Installed as the client's onMessage in ConnectGame; a message is dropped when no
        /// delegate is assigned.
        /// </summary>
        private void OnMessage(ushort cmd, ByteReader buffer)
        {
            if (onSocketMessage != null)
            {
                onSocketMessage(cmd, buffer);
            }
        }
    }
}
