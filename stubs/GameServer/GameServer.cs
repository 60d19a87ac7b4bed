// Stand-in for the game's TCP server: `GameServer.exe PORT` listens on 127.0.0.1:PORT, reads the client's frames
// ([ushort length incl. 4-byte header][ushort cmd][body], big-endian) and answers each with the same cmd and body
// in the client's receive format ([int length incl. 7-byte header][ushort cmd][byte zip][body]); bodies of 64
// bytes or more are sent zlib-compressed with zip=1.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Threading;

static class GameServer
{
    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("GameServer on 127.0.0.1:" + port);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static bool ReadFull(Stream s, byte[] buf)
    {
        for (int got = 0, n; got < buf.Length; got += n)
            if ((n = s.Read(buf, got, buf.Length - got)) <= 0) return false;
        return true;
    }

    static void Serve(TcpClient client)
    {
        string who = client.Client.RemoteEndPoint.ToString();
        Console.WriteLine(who + " connected");
        try
        {
            using (client)
            using (NetworkStream s = client.GetStream())
            {
                byte[] head = new byte[4];
                while (ReadFull(s, head))
                {
                    int length = head[0] << 8 | head[1];
                    ushort cmd = (ushort)(head[2] << 8 | head[3]);
                    byte[] body = new byte[length - 4];
                    if (!ReadFull(s, body)) break;
                    bool zip = body.Length >= 64;
                    byte[] payload = zip ? Compress(body) : body;
                    int total = payload.Length + 7;
                    byte[] frame = new byte[total];
                    frame[0] = (byte)(total >> 24); frame[1] = (byte)(total >> 16); frame[2] = (byte)(total >> 8); frame[3] = (byte)total;
                    frame[4] = (byte)(cmd >> 8); frame[5] = (byte)cmd; frame[6] = (byte)(zip ? 1 : 0);
                    Buffer.BlockCopy(payload, 0, frame, 7, payload.Length);
                    s.Write(frame, 0, frame.Length);
                    Console.WriteLine(who + " cmd " + cmd + " body " + body.Length + (zip ? " sent zipped " + payload.Length : " sent"));
                }
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException) { }
        Console.WriteLine(who + " disconnected");
    }

    // zlib format: header 78 9C, raw deflate, Adler-32 of the data (big-endian).
    static byte[] Compress(byte[] data)
    {
        var ms = new MemoryStream();
        ms.WriteByte(0x78); ms.WriteByte(0x9C);
        using (var d = new DeflateStream(ms, CompressionMode.Compress, true)) d.Write(data, 0, data.Length);
        uint a = 1, b = 0;
        foreach (byte x in data) { a = (a + x) % 65521; b = (b + a) % 65521; }
        uint adler = b << 16 | a;
        ms.WriteByte((byte)(adler >> 24)); ms.WriteByte((byte)(adler >> 16)); ms.WriteByte((byte)(adler >> 8)); ms.WriteByte((byte)adler);
        return ms.ToArray();
    }
}
