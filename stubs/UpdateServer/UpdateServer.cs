// Stand-in for the game's update/CDN/PHP web servers: `UpdateServer.exe PORT FOLDER` serves FOLDER's files over
// HTTP/1.1 on 127.0.0.1:PORT (GET/HEAD, Range, absolute request URIs from proxied clients served by their path,
// query ignored) and answers a POST with its body, appending that body as a line to FOLDER/posted.log.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

static class UpdateServer
{
    static string root;
    static readonly object logLock = new object();

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        root = Path.GetFullPath(args[1]);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine("UpdateServer on 127.0.0.1:" + port + " serving " + root);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)) { IsBackground = true }.Start();
        }
    }

    static string ReadLine(Stream s)
    {
        var sb = new StringBuilder();
        int b;
        while ((b = s.ReadByte()) >= 0 && b != '\n')
            if (b != '\r') sb.Append((char)b);
        return b < 0 && sb.Length == 0 ? null : sb.ToString();
    }

    static void Serve(TcpClient client)
    {
        try
        {
            using (client)
            using (NetworkStream s = client.GetStream())
                while (Handle(s)) { }
        }
        catch (Exception e) when (e is IOException || e is SocketException) { }
    }

    // Handles one request; returns whether the connection stays open.
    static bool Handle(NetworkStream s)
    {
        string line = ReadLine(s);
        if (string.IsNullOrEmpty(line)) return false;
        string[] parts = line.Split(' ');
        string method = parts[0], target = parts.Length > 1 ? parts[1] : "/";
        long contentLength = 0;
        string range = null;
        bool close = parts.Length > 2 && parts[2] == "HTTP/1.0", expect = false;
        string h;
        while (!string.IsNullOrEmpty(h = ReadLine(s)))
        {
            int colon = h.IndexOf(':');
            if (colon < 0) continue;
            string name = h.Substring(0, colon).Trim().ToLowerInvariant(), value = h.Substring(colon + 1).Trim();
            if (name == "content-length") contentLength = long.Parse(value);
            else if (name == "range") range = value;
            else if (name == "connection" || name == "proxy-connection") close = value.ToLowerInvariant() == "close";
            else if (name == "expect") expect = value.ToLowerInvariant() == "100-continue";
        }
        if (expect) Send(s, "HTTP/1.1 100 Continue\r\n\r\n");
        byte[] body = new byte[contentLength];
        for (int got = 0, n; got < body.Length; got += n)
            if ((n = s.Read(body, got, body.Length - got)) <= 0) return false;

        string path = target;
        int scheme = path.IndexOf("://");
        if (scheme >= 0) { int slash = path.IndexOf('/', scheme + 3); path = slash < 0 ? "/" : path.Substring(slash); }
        int q = path.IndexOf('?');
        if (q >= 0) path = path.Substring(0, q);
        path = Uri.UnescapeDataString(path);

        string status;
        if (method == "POST")
        {
            lock (logLock) File.AppendAllText(Path.Combine(root, "posted.log"), Encoding.UTF8.GetString(body) + "\n");
            status = "200 OK";
            Send(s, Head(status, body.Length, null, close));
            s.Write(body, 0, body.Length);
        }
        else
        {
            string file = Path.Combine(root, path.TrimStart('/'));
            if (!File.Exists(file))
            {
                status = "404 Not Found";
                Send(s, Head(status, 0, null, close));
            }
            else
            {
                long len = new FileInfo(file).Length, from = 0, to = len - 1;
                string contentRange = null;
                status = "200 OK";
                if (range != null && range.StartsWith("bytes="))
                {
                    string[] r = range.Substring(6).Split(',')[0].Split('-');
                    from = long.Parse(r[0]);
                    if (r.Length > 1 && r[1].Trim() != "") to = Math.Min(long.Parse(r[1]), len - 1);
                    if (from >= len || from > to)
                    {
                        status = "416 Range Not Satisfiable";
                        Send(s, Head(status, 0, "bytes */" + len, close));
                        Console.WriteLine(method + " " + target + " " + status);
                        return !close;
                    }
                    status = "206 Partial Content";
                    contentRange = "bytes " + from + "-" + to + "/" + len;
                }
                long count = to - from + 1;
                Send(s, Head(status, count, contentRange, close));
                if (method != "HEAD")
                    using (var f = File.OpenRead(file))
                    {
                        f.Seek(from, SeekOrigin.Begin);
                        byte[] buf = new byte[65536];
                        for (int n; count > 0 && (n = f.Read(buf, 0, (int)Math.Min(buf.Length, count))) > 0; count -= n)
                            s.Write(buf, 0, n);
                    }
            }
        }
        Console.WriteLine(method + " " + target + " " + status);
        return !close;
    }

    static string Head(string status, long length, string contentRange, bool close)
    {
        return "HTTP/1.1 " + status + "\r\nContent-Type: application/octet-stream\r\nAccept-Ranges: bytes\r\nContent-Length: " + length + "\r\n"
            + (contentRange != null ? "Content-Range: " + contentRange + "\r\n" : "") + (close ? "Connection: close\r\n" : "") + "\r\n";
    }

    static void Send(Stream s, string text)
    {
        byte[] b = Encoding.ASCII.GetBytes(text);
        s.Write(b, 0, b.Length);
    }
}
