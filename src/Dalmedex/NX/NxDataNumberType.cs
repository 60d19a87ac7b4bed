/*
 * Byte tags for the kinds of a data value, numbered 1 to 11: boolean, signed and unsigned integers
 * from 8 to 64 bits, string and array.
 */
namespace Dalmedex.NX
{
    public class NxDataNumberType
    {
        public const byte Data_Boolean = 1;
        public const byte Data_Byte = 2;
        public const byte Data_SByte = 3;
        public const byte Data_Int16 = 4;
        public const byte Data_UInt16 = 5;
        public const byte Data_Int32 = 6;
        public const byte Data_UInt32 = 7;
        public const byte Data_Int64 = 8;
        public const byte Data_UInt64 = 9;
        public const byte Data_String = 10;
        public const byte Data_Array = 11;
    }
}
