// Stand-in for ComponentAce.Compression.Libs.zlib.ZlibCompress (the game's zlib helper): inflates zlib data
// (2-byte header, deflate stream, Adler-32 trailer) with System.IO.Compression.DeflateStream; null for data
// that is not zlib data, as its caller (UpdateManager's "update error4" log) expects.
using System.IO;
using System.IO.Compression;

namespace ComponentAce.Compression.Libs.zlib
{
    public class ZlibCompress
    {
        // Bytes after the end of the deflate stream (the trailer, any padding) are ignored.
        public static byte[] DecompressBytes(byte[] data)
        {
            if (data.Length < 2 || (data[0] & 0x0F) != 8 || ((data[0] << 8) | data[1]) % 31 != 0)
                return null;
            try
            {
                using (var input = new MemoryStream(data, 2, data.Length - 2))
                using (var inflate = new DeflateStream(input, CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    inflate.CopyTo(output);
                    return output.ToArray();
                }
            }
            catch (InvalidDataException) { return null; }
        }
    }
}
