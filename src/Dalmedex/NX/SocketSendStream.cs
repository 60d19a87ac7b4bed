/*
 * A MemoryStream that collects the bytes written since the last Flush and counts them. Flush sends
 * exactly the counted bytes over the socket in one Send call, then rewinds and zeroes the count so
 * the buffer is reused. SetSocket must come before the first Flush. WriteUShort writes the high
 * byte first, like ByteWriter.
 */
using System.Net.Sockets;
using System.IO;

namespace Dalmedex.NX
{
    public class SocketSendStream : MemoryStream
    {
        private Socket m_socket;
        private int m_intLength;

        public SocketSendStream ()
            : base ()
        {
        }

        public void SetSocket (Socket socket)
        {
            m_socket = socket;
            // Rewinds so writes for the new socket start at position 0.
            Seek (0, SeekOrigin.Begin);
        }

        protected override void Dispose (bool disposing)
        {
            base.Dispose (disposing);
            m_intLength = 0;
            m_socket = null;
        }

        public override void Flush ()
        {
            Seek (0, SeekOrigin.Begin);
            byte[] arr = new byte[m_intLength];
            Read (arr, 0, m_intLength);
            // If Send throws, Flush exits before the rewind and the count reset below, so the
            // counted bytes stay in place.
            m_socket.Send (arr);
            Seek (0, SeekOrigin.Begin);
            m_intLength = 0;
        }

        public override void WriteByte (byte value)
        {
            base.WriteByte (value);
            m_intLength++;
        }

        public override void Write (byte[] buffer, int offset, int count)
        {
            base.Write (buffer, offset, count);
            m_intLength += count;
        }

        public void WriteUShort (ushort value)
        {
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }
    }
}
