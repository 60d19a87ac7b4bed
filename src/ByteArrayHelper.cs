/*
 * Converts primitive values to and from big-endian bytes. The write overloads always fill the
 * buffer from index 0, while the to* readers take a start index, so a value written and then read
 * at index 0 comes back unchanged. ByteToString renders bytes as spaced hex for logging.
 */
using System;

public class ByteArrayHelper
{
    public ByteArrayHelper()
    {

    }
    //写数据 
    public static void write(byte[] buffer, bool value)
    {
        buffer[0] = (byte)(value ? 1 : 0);
    }

    public static void write(byte[] buffer, byte value)
    {
        buffer[0] = value;
    }
    //写出两个字节 到buffer 
    public static void write(byte[] buffer, short value)
    {
        // The most significant byte goes first: 0x1234 writes buffer[0]=0x12 and buffer[1]=0x34.
        // The buffer must hold at least two bytes.
        buffer[1] = (byte)(value);
        buffer[0] = (byte)(value >> 8);
    }
    public static void write(byte[] buffer, ushort value)
    {
        buffer[1] = (byte)(value);
        buffer[0] = (byte)(value >> 8);
    }
    //写入4个字节 
    public static void write(byte[] buffer, int value)
    {
        // For example, 0x01020304 gives the bytes 01 02 03 04, so buffer needs at least four
        // bytes.
        buffer[3] = (byte)(value);
        buffer[2] = (byte)(value >> 8);
        buffer[1] = (byte)(value >> 16);
        buffer[0] = (byte)(value >> 24);
    }
    public static void write(byte[] buffer, uint value)
    {
        buffer[3] = (byte)(value);
        buffer[2] = (byte)(value >> 8);
        buffer[1] = (byte)(value >> 16);
        buffer[0] = (byte)(value >> 24);
    }
    //写入8字节 
    public static void write(byte[] buffer, long value)
    {
        // buffer[0] receives bits 56–63 and buffer[7] bits 0–7, so buffer needs at least eight
        // bytes.
        buffer[7] = (byte)(value);
        buffer[6] = (byte)(value >> 8);
        buffer[5] = (byte)(value >> 16);
        buffer[4] = (byte)(value >> 24);
        buffer[3] = (byte)(value >> 32);
        buffer[2] = (byte)(value >> 40);
        buffer[1] = (byte)(value >> 48);
        buffer[0] = (byte)(value >> 56);
    }

    public static bool toBool(byte[] buffer, uint index)
    {
        // Any nonzero byte reads as true, not only the 1 that write stores.
        return buffer[index] == 0 ? false : true;
    }
 
    public static byte toByte(byte[] buffer, uint index)
    {
        return buffer[index];
    }

    public static sbyte toSByte(byte[] buffer, uint index)
    {
        return (sbyte)buffer[index];
    }
    //读取两个字节 
    public static short toShort(byte[] buffer, uint index)
    {
        // Reverses write: buffer[index] is the high byte, so bytes 12 34 read as 0x1234. The short
        // cast makes FF FF read as -1.
        return (short)(buffer[index + 1] | buffer[index] << 8);
    }

    public static ushort toUShort(byte[] buffer, uint index)
    {
        return (ushort)(buffer[index + 1] | buffer[index] << 8);
    }

    //读取4字节 
    public static int toInt(byte[] buffer, uint index)
    {
        // Reads the four bytes index..index+3, with buffer[index] as the top byte.
        return buffer[index + 3] | buffer[index + 2] << 8 | buffer[index + 1] << 16 | buffer[index] << 24;
    }

    public static uint toUInt(byte[] buffer, uint index)
    {
        return ((uint)buffer[index + 3] | (uint)buffer[index + 2] << 8 | (uint)buffer[index + 1] << 16 | (uint)buffer[index] << 24);
    }
    //读取8字节 
    public static long toLong(byte[] buffer, uint index)
    {
        // Each 32-bit half is built as a uint so the low half is not sign-extended when the two
        // are combined. For example, bytes 00 00 00 01 00 00 00 02 give 0x0000000100000002.
        uint lowbuffer = buffer[index + 7] | (uint)buffer[index + 6] << 8 | (uint)buffer[index + 5] << 16 | (uint)buffer[index + 4] << 24;

        uint highbuffer = (buffer[index + 3] | (uint)buffer[index + 2] << 8 | (uint)buffer[index + 1] << 16 | (uint)buffer[index] << 24);

        return ((long)highbuffer) << 32 | lowbuffer;
    }

    public static ulong toULong(byte[] buffer, uint index)
    {
        uint lowbuffer = buffer[index + 7] | (uint)buffer[index + 6] << 8 | (uint)buffer[index + 5] << 16 | (uint)buffer[index + 4] << 24;

        uint highbuffer = (buffer[index + 3] | (uint)buffer[index + 2] << 8 | (uint)buffer[index + 1] << 16 | (uint)buffer[index] << 24);

        return ((ulong)highbuffer) << 32 | lowbuffer;
    }


    /// <summary>
    /// Each byte becomes two uppercase hex digits and a space, so {0x0A, 0xFF} gives "0A FF " with
    /// a trailing space. An empty array gives an empty string.
    /// </summary>
    public static string ByteToString(byte[] InBytes)
    {
        string StringOut = string.Empty;
        foreach (byte InByte in InBytes)
        {
            StringOut = StringOut + String.Format("{0:X2} ", InByte);
        }
        return StringOut;
    }
}
