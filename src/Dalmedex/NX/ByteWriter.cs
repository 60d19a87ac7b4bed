/*
 * A MemoryStream that writes numbers big-endian, most significant byte first, and counts every
 * byte written in m_intLength. ToArray returns exactly the counted bytes from the start, then
 * rewinds and zeroes the count so the same writer can build the next message. Byte arrays and
 * strings get a 2-byte length prefix that ByteReader.ReadByteArr and ReadString read back.
 */
using System.Text;
using System.IO;

namespace Dalmedex.NX
{
    public class ByteWriter : MemoryStream
    {
        /// <summary>
        /// Bytes written since the last ToArray. Both overrides below add to it, and every Write*
        /// helper ends in one of them.
        /// </summary>
        private int m_intLength;

        public ByteWriter ()
            : base ()
        {
        }

        protected override void Dispose (bool disposing)
        {
            base.Dispose (disposing);
            // Resets the count after the base stream is released.
            m_intLength = 0;
        }

        public override void WriteByte (byte value)
        {
            base.WriteByte (value);
            m_intLength++;
        }

        /// <summary>
        /// A null array writes a 0 prefix and no data. Only the low 16 bits of the length are kept,
        /// and just that many bytes are written.
        /// </summary>
        public void WriteByteArr (byte[] value)
        {
            if (null == value)
            {
                WriteUShort (0);
                return;
            }
            ushort tempLen = (ushort)value.Length;
            WriteUShort (tempLen);
            Write (value, 0, (int)tempLen);
        }

        public override void Write (byte[] buffer, int offset, int count)
        {
            base.Write (buffer, offset, count);
            m_intLength += count;
        }

        /// <summary>
        /// The stream is never truncated: after the rewind, new writes overwrite from position 0.
        /// Older bytes past the new count stay in the stream but are not returned, because only
        /// m_intLength bytes are read back.
        /// </summary>
        public override byte[] ToArray ()
        {
            Seek (0, SeekOrigin.Begin);
            byte[] arr = new byte[m_intLength];
            Read (arr, 0, m_intLength);
            Seek (0, SeekOrigin.Begin);
            m_intLength = 0;
            return arr;
        }

        public void WriteBoolean (bool value)
        {
            // true is stored as 1 and false as 0.
            WriteByte ((byte)(value ? 1 : 0));
        }

        public void WriteSByte (sbyte value)
        {
            WriteByte ((byte)value);
        }

        public void WriteShort (short value)
        {
            // High byte first, so 0x1234 is written as 0x12 then 0x34.
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        public void WriteUShort (ushort value)
        {
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        public void WriteInt (int value)
        {
            // For example, 0x01020304 is written as 01 02 03 04.
            WriteByte ((byte)(value >> 24));
            WriteByte ((byte)(value >> 16));
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        public void WriteUInt (uint value)
        {
            WriteByte ((byte)(value >> 24));
            WriteByte ((byte)(value >> 16));
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        public void WriteLong (long value)
        {
            WriteByte ((byte)(value >> 56));
            WriteByte ((byte)(value >> 48));
            WriteByte ((byte)(value >> 40));
            WriteByte ((byte)(value >> 32));
            WriteByte ((byte)(value >> 24));
            WriteByte ((byte)(value >> 16));
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        public void WriteULong (ulong value)
        {
            WriteByte ((byte)(value >> 56));
            WriteByte ((byte)(value >> 48));
            WriteByte ((byte)(value >> 40));
            WriteByte ((byte)(value >> 32));
            WriteByte ((byte)(value >> 24));
            WriteByte ((byte)(value >> 16));
            WriteByte ((byte)(value >> 8));
            WriteByte ((byte)(value));
        }

        /// <summary>
        /// Both null and "" write a 0 prefix, which ReadString turns back into string.Empty. The
        /// prefix is the UTF-8 byte count, not the character count, cast to short.
        /// </summary>
        public void WriteString (string value)
        {
            if (!string.IsNullOrEmpty (value))
            {
                var tempBytes = Encoding.UTF8.GetBytes (value);
                WriteShort ((short)tempBytes.Length);
                Write (tempBytes, 0, tempBytes.Length);
            }
            else
            {
                WriteShort (0);
            }
        }
    }
}
