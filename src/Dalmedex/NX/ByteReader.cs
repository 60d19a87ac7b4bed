/*
 * Reads values one after another from a byte array, moving a cursor forward by the width of each
 * value and leaving the byte conversions to ByteArrayHelper. Byte arrays and strings carry a
 * 2-byte length prefix, matching what ByteWriter writes. ReSet lets one reader be reused over a
 * new buffer, which is how SocketReceiveStream hands each message body to handlers. Only
 * ReadBoolean checks for the end of the data; the other reads pass the cursor straight to the
 * helper.
 */
using System.Text;
using LuaInterface;
using System;

namespace Dalmedex.NX
{
    public class ByteReader
    {
        public ByteReader (byte[] data)
        {
            // Delegates to ReSet so construction and reuse share one code path.
            ReSet (data);
        }

        /// <summary>
        /// Swaps in a new buffer and rewinds to 0, so anything left unread in the previous buffer
        /// is dropped.
        /// </summary>
        public void ReSet (byte[] data)
        {
            m_data = data;
            m_readIndex = 0;
        }

        public void Close ()
        {
        }

        /// <summary>
        /// The setter lets callers seek or skip bytes; no bounds check is made here, so a later
        /// read starts wherever this is set.
        /// </summary>
        public uint intReadIndex {
            get { return m_readIndex; }
            set { m_readIndex = value; }
        }

        [NoToLua]
        public int intByteLen {
            get { return m_data.Length; }
        }

        /// <summary>
        /// True once the cursor reaches or passes the buffer length; this is the length of the
        /// whole array, not of any message inside it.
        /// </summary>
        public bool isReadEnd {
            get { return m_readIndex >= m_data.Length; }
        }

        /// <summary>
        /// Reads a ushort count and then that many single bytes. For example, a prefix of 3
        /// followed by three bytes moves the cursor by 5. A count of 0 gives an empty array.
        /// </summary>
        public byte[] ReadByteArr ()
        {
            ushort tempNum = ReadUShort ();
            byte[] result = new byte[tempNum];
            for (int i = 0; i < tempNum; i++)
            {
                result [i] = ReadByte ();
            }
            return result;
        }

        public bool ReadBoolean ()
        {
            // At the end it returns false without moving, so a stored false and running out of
            // data look the same to the caller.
            if (isReadEnd)
            {
                return false;
            }
            bool result = ByteArrayHelper.toBool (m_data, m_readIndex);
            m_readIndex++;
            return result;
        }

        public byte ReadByte ()
        {
            byte result = ByteArrayHelper.toByte (m_data, m_readIndex);
            m_readIndex++;
            return result;
        }

        public sbyte ReadSByte ()
        {
            sbyte result = ByteArrayHelper.toSByte (m_data, m_readIndex);
            m_readIndex++;
            return result;
        }

        public short ReadShort ()
        {
            short result = ByteArrayHelper.toShort (m_data, m_readIndex);
            m_readIndex += 2;    
            return result;
        }

        public ushort ReadUShort ()
        {
            ushort result = ByteArrayHelper.toUShort (m_data, m_readIndex);
            m_readIndex += 2;
            return result;
        }

        public int ReadInt ()
        {
            int result = ByteArrayHelper.toInt (m_data, m_readIndex);
            m_readIndex += 4;
            return result;
        }

        public uint ReadUInt ()
        {
            uint result = ByteArrayHelper.toUInt (m_data, m_readIndex);
            m_readIndex += 4;
            return result;
        }

        public long ReadLong ()
        {
            long result = ByteArrayHelper.toLong (m_data, m_readIndex);
            m_readIndex += 8;
            return result;
        }

        public ulong ReadULong ()
        {
            ulong result = ByteArrayHelper.toULong (m_data, m_readIndex);
            m_readIndex += 8;
            return result;
        }

        public string ReadString ()
        {
            // The prefix is read as a short and the cursor always moves past its 2 bytes. For
            // example, a prefix of 5 copies 5 UTF-8 bytes and moves the cursor 7 in total. A
            // prefix of 0 or less yields string.Empty and consumes nothing more.
            int tempLen = ByteArrayHelper.toShort (m_data, m_readIndex);
            m_readIndex += 2;
            if (0 < tempLen)
            {
                byte[] stringBuffer = new byte[tempLen];
                Array.Copy (m_data, m_readIndex, stringBuffer, 0, tempLen);
                m_readIndex += (uint)tempLen;
                return Encoding.UTF8.GetString (stringBuffer);
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Holds the caller's array itself, so later changes to that array show through to the
        /// reader.
        /// </summary>
        private byte[] m_data;

        private uint m_readIndex;
    }
}
