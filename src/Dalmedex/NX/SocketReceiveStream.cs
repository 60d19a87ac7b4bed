/*
 * A background thread receives up to 1024 bytes at a time into a shared byte queue. Update, run on
 * the caller's thread, parses framed messages out of that queue under the same lock. Each frame is
 * a 7-byte header (4-byte total length including the header, 2-byte command, 1-byte zip flag)
 * followed by the body. The body is zlib-decompressed when flagged and passed to onMessage through
 * one reused ByteReader. SetSocket starts the thread and Dispose stops it; onError is raised on
 * the receive thread when the connection is lost.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using ComponentAce.Compression.Libs.zlib;
using System.Collections.Generic;

namespace Dalmedex.NX
{
    public class SocketReceiveStream
    {
        public delegate void OnMessage (ushort cmd, ByteReader buffer);

        public Action onError;
        public OnMessage onMessage;

        /// <summary>
        /// Shared by the receive thread and Update; each access to it is made under a lock on this
        /// queue.
        /// </summary>
        private Queue<byte> m_cacheBytes = new Queue<byte>();
        private Socket m_client;
        private Thread m_receiveThread;
        /// <summary>
        /// Grows to the largest body seen so far, and is replaced by the decompressed array when a
        /// body is zipped.
        /// </summary>
        private byte[] m_receiveBody;
        private byte[] m_receiveHead;
        private byte[] m_receiveBytes;

        private ByteReader m_byteReader;

        /// <summary>
        /// Parser state: true once a header has been consumed and its body is awaited.
        /// m_intBodyLen, m_intCmd and m_isZip carry that header across Update calls until enough
        /// bytes arrive.
        /// </summary>
        private bool m_isReadingBody;
        private bool m_isZip;
        private int m_intBodyLen;

        private int m_intCurMaxReceiveSize;
        private ushort m_intCmd;

        private bool m_hasHeartProto;
        private const int m_intMaxReceiveSize = 1024;
        private const int m_intHeadLength = 7;

        /// <summary>
        /// Cleared by Dispose to end the receive loop.
        /// </summary>
        private bool m_isThreadWork = true;

        public SocketReceiveStream ()
        {
            m_intCurMaxReceiveSize = m_intMaxReceiveSize;
            m_receiveHead = new byte[m_intHeadLength];
            m_receiveBody = new byte[m_intCurMaxReceiveSize];
            m_receiveBytes = new byte[m_intCurMaxReceiveSize];
            // One reader reused for every message; AnalyzeBytes points it at the current body with
            // ReSet.
            m_byteReader = new ByteReader (m_receiveBody);
        }

        public void Dispose ()
        {
            if (m_receiveThread != null)
            {
                // The flag is cleared first so an exception caused by the abort ends the loop
                // quietly. Abort is skipped when Dispose runs on the receive thread itself, for
                // example from inside onError; the loop then exits through its own break.
                m_isThreadWork = false;
                if (m_receiveThread != Thread.CurrentThread) m_receiveThread.Abort ();
                m_receiveThread = null;
            }
            m_client = null;
        }

        public void Close ()
        {
        }

        public void SetSocket (Socket client)
        {
            // Each call starts a new receive thread, so the socket must already be connected and
            // this should be called once per socket.
            m_client = client;

            ThreadStart threadStart = ReceiveSorket;
            m_receiveThread = new Thread (threadStart);
            m_receiveThread.IsBackground = true;
            m_receiveThread.Start ();
        }

        /// <summary>
        /// Dequeue throws on an empty queue, so the caller must hold the lock and have checked that
        /// at least intSize bytes are queued.
        /// </summary>
        public void Read (byte[] bytes, int intSize)
        {
            for (int i = 0; i < intSize; i++)
            {
                bytes[i] = m_cacheBytes.Dequeue ();
            }
        }

        public void Update ()
        {
            // The lock keeps the receiver from enqueuing mid-parse. onMessage runs while the lock
            // is held, so the receive thread waits while handlers run.
            lock (m_cacheBytes)
            {
                AnalyzeBytes ();
            }
        }

        /// <summary>
        /// A two-state parser that calls itself after each header or body to drain every complete
        /// frame that is queued. For example, a queue holding a header with length 12 plus 5 body
        /// bytes reads a 5-byte body, dispatches it, then stops once fewer than 7 bytes remain.
        /// </summary>
        private void AnalyzeBytes ()
        {
            if (m_isReadingBody)
            {
                if (m_intBodyLen <= m_cacheBytes.Count)
                {
                    //读完一定长度(body)
                    m_isReadingBody = false;

                    // The buffer only grows. A smaller body reuses it after it is zeroed, so bytes
                    // past that body read as 0, and the reader spans the whole buffer rather than
                    // just the body.
                    if (m_intCurMaxReceiveSize < m_intBodyLen)
                    {
                        m_receiveBody = new byte[m_intBodyLen];
                        m_intCurMaxReceiveSize = m_intBodyLen;
                    }
                    else
                    {
                        System.Array.Clear (m_receiveBody, 0, m_receiveBody.Length);
                    }

                    Read (m_receiveBody, m_intBodyLen);
                    //处理接收完整消息
                    if (m_isZip)
                    {
                        // The decompressed array becomes the buffer, and its length becomes the
                        // size limit for the next body.
                        m_receiveBody = DeComPress(m_receiveBody);
                        m_intCurMaxReceiveSize = m_receiveBody.Length;
                    }

                    m_byteReader.ReSet (m_receiveBody);
                    onMessage (m_intCmd, m_byteReader);
                    AnalyzeBytes ();
                }
            }
            else if (m_intHeadLength <= m_cacheBytes.Count)
            {
                //读协议头，逆序
                System.Array.Clear (m_receiveHead, 0, m_receiveHead.Length);
                Read (m_receiveHead, m_intHeadLength);

                // The length field counts the 7 header bytes, so a value of 20 means a 13-byte
                // body. A value of exactly 7 dispatches an empty body over the zeroed buffer.
                m_intBodyLen = ByteArrayHelper.toInt (m_receiveHead, 0) - m_intHeadLength;

                m_intCmd = ByteArrayHelper.toUShort (m_receiveHead, 4);
                m_isZip = ByteArrayHelper.toBool (m_receiveHead, 6);

                m_isReadingBody = true;
                AnalyzeBytes ();
            }
        }

        private byte[] DeComPress (byte[] bytes)
        {
            return ZlibCompress.DecompressBytes (bytes);
        }

        private void ReceiveSorket ()
        {
            //这里使用循环是为了处理分包粘包的情况，下同
            while (m_isThreadWork)
            {
                // Yields for 1 ms between receives so the loop does not spin.
                Thread.Sleep(1);

                if (m_client.Connected)
                {
                    System.Array.Clear (m_receiveBytes, 0, m_receiveBytes.Length);
                    int intLen = 0;
                    try
                    {
                        // Blocks until data arrives and takes at most 1024 bytes per call; a
                        // larger frame is rebuilt from several reads through the queue.
                        intLen = m_client.Receive (m_receiveBytes, m_intMaxReceiveSize, SocketFlags.None);
                    }
                    catch (Exception)
                    {
                        // A reset, a timeout or a closed socket is a lost connection like a
                        // zero-length read, unless Dispose is stopping this thread.
                        if (!m_isThreadWork) break;
                    }
                    // intLen stays 0 after a caught exception too, so both paths raise onError
                    // here and end the thread.
                    if (intLen == 0)
                    {
                        //断开连接
                        onError ();
                        break;
                    }
                    // The whole chunk is enqueued under the lock, so Update never parses half of
                    // one receive.
                    lock (m_cacheBytes)
                    {
                        for (int i = 0, iMax = intLen; i < iMax; i++)
                        {
                            m_cacheBytes.Enqueue (m_receiveBytes[i]);
                        }
                    }
                }
                else
                {
                    //断开连接
                    onError ();
                    break;
                }
            }
        }
    }
}
